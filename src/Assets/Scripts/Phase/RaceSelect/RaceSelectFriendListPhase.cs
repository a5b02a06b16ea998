/*
 * Shows the supporters the player can bring into the current race and lets the player pick one,
 * sort the list or go back. startPhase asks the server for supporters and waits until
 * requestRaceGetSupporterListSuccess stores them. It then clones a hidden template row for each
 * supporter and calls sortFriendList, which renames each row with a zero-padded key built for the
 * chosen sort type and lays out the grid again. receiver dispatches button events by their string
 * value, and in the tutorial Update walks tutorial dialogs through mStep, with the play-in/out
 * coroutines holding DIALOG_ANIM while they run. The sort type is read from local data on start
 * and saved on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cymemex.Server.Response;

/// <summary>
/// レースフレンド選択フェイズ
/// </summary>
public class RaceSelectFriendListPhase : BasePhase
{	
    public const string PHASE_NAME = "RaceSelectFriendListPhase";

	/// <summary>
	/// Small state machine: REQUEST_FRIEND and CREATE_FRIEND_LIST gate the server wait in
	/// startPhase, while TUTORIAL_NEXT, DIALOG_INPUT and DIALOG_ANIM drive tutorial dialogs in
	/// Update and receiver.
	/// </summary>
	enum STEP : int {
		IDLE = 0,
		REQUEST_FRIEND,
		CREATE_FRIEND_LIST,
		REQUEST,
		NONE,
		TUTORIAL_NEXT,
		DIALOG_INPUT,
		DIALOG_ANIM,
	}

    GameObject mFriendListObj;
    GameObject mRaceInfoObj;
    /// <summary>
    /// Handle of the open sort dialog, -1 when none is registered.
    /// </summary>
    int mSortDialogId;
	const string LOCAL_DATA_KEY_SORT_TYPE = "RaceSelectFriendListPhase_sort_type";
    STEP mStep;
	SortDialog.SORT_TYPE mFriendSortType;
	/// <summary>
	/// Server data behind the list rows; each row finds its entry here by user_id.
	/// </summary>
	List<PlayerSupport> mSupporterList;

    GameObject mListPanelObj;
    GameObject mListGridObj;
    /// <summary>
    /// Kept outside the grid and inactive; every list row is a clone of it.
    /// </summary>
    GameObject mListTemplateItemObj;
	List<GameObject> mListItemList;
	/// <summary>
	/// Handle of the current tutorial dialog, -1 when none is shown.
	/// </summary>
	int mDialogIdx;

    
    // Use this for initialization
    override public IEnumerator initPhase()
    {
		mFriendSortType = SortDialog.SORT_TYPE.FAVORITE;
        mRaceInfoObj = Util.findChildRecursion(gameObject.transform, "RaceInfo");

        mFriendListObj = Util.findChildRecursion(gameObject.transform, "FriendList");

		WidgetCollectionCtrl wctrl = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		wctrl.scanWidgets(mRaceInfoObj);
        
        // 一覧構築
        mListPanelObj = Util.findChildRecursion(mFriendListObj.transform, "ListPanel");
        mListGridObj = Util.findChildRecursion(mListPanelObj.transform, "Grid");
        mListTemplateItemObj = Util.findChildRecursion(mListGridObj.transform, "Item");
		mListItemList = new List<GameObject> ();
        // Moving the template under the phase root takes it out of the grid, so only the clones
        // are children of the grid.
        mListTemplateItemObj.transform.parent = gameObject.transform;
        NGUITools.SetActive(mListTemplateItemObj, false);


		
        mSortDialogId = -1;

		mSupporterList = new List<PlayerSupport> ();
		mStep = STEP.CREATE_FRIEND_LIST;

        isFinishInit = true;
        yield break;
    }

    // Use this for initialization
    override public IEnumerator startPhase()
    {
		// The stored sort type is read as an int and cast back; 4 is used when nothing is stored.
		mFriendSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int> (LOCAL_DATA_KEY_SORT_TYPE, 4);

		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM01, false);
		} else {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM04, false);
		}

		// The tutorial uses the plain frame header with back disabled; outside it, the sort header
		// routes its back and sort buttons to receiver with the string values that receiver
		// checks.
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
			// ヘッダー
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow (
				CommonUiHeaderCtrl.HEADER_TYPE.FRAME,
				CommonUiHeaderCtrl.CAPTION_TYPE.RACE_FRIEND_SELECT);
			HeaderFrame header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow (CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame;
			header.setEnableBtBack(false);
			// Update treats -1 as no earlier dialog to play out.
			mDialogIdx = -1;
		} else {
			// ヘッダー
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow (
				CommonUiHeaderCtrl.HEADER_TYPE.SORT,
				CommonUiHeaderCtrl.CAPTION_TYPE.RACE_FRIEND_SELECT);
			HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow (CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
			header.setSpriteBtSort(mFriendSortType);
			header.backButtonFunctionName = "receiver";
			header.backButtonStrValue = "HeaderFrame_EventButtonBack";
			header.sortButtonFunctionName = "receiver";
			header.sortButtonStrValue = "OpenSortDialog";
			header.setSpriteBtSort (mFriendSortType);
		}

		if (!isBackPhase) {
			// initPhase leaves mStep at CREATE_FRIEND_LIST, so it must change here or the wait
			// below would pass before the response arrives; the callback sets it back.
			mStep = STEP.REQUEST_FRIEND;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestGetFriendList ();
			SingletonMonoBehaviour<NetworkCtrl>.Instance.race_get_supporter_list (requestRaceGetSupporterListSuccess);
			// Waits for the supporter callback and also for isRequestApi to turn false before
			// building rows.
			while (mStep != STEP.CREATE_FRIEND_LIST || SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi ()) {
				yield return null;
			}
			// Rows from a previous visit are destroyed before rebuilding, so a supporter never
			// appears twice.
			foreach (GameObject item in mListItemList) {
				NGUITools.Destroy (item);
			}
			mListItemList.Clear ();
			// 作成
			foreach (var supporter in mSupporterList) {
				// Both master lookups use the ace card's item_id: racer type from the card table,
				// icon file from the item table.
				MstItemCard mstItemCard = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData (supporter.ace_card.item_id);
				bool isFriend = SingletonMonoBehaviour<DataFrameCtrl>.Instance.isFriend (supporter.user_id);
				// フレンド一覧の作成
				GameObject itemObj = NGUITools.AddChild (mListGridObj, mListTemplateItemObj);
				NGUITools.SetActive (itemObj, true);
				RaceSelectFriendItem item = itemObj.GetComponent<RaceSelectFriendItem> ();
				item.update (supporter, mstItemCard.racer_type, supporter.ace_card.stamina, isFriend);
				MstItem mstItemCard2 = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData (supporter.ace_card.item_id);
				item.setIcon (mstItemCard2.filename_card_s);
				mListItemList.Add (itemObj);
			}
			// New rows keep the template's name until sortFriendList renames them.
			sortFriendList ();

		}
        NGUITools.SetActive(mRaceInfoObj, true);

		MstRace race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData (SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId);
		WidgetCollectionCtrl wctrl = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		TweenPosition tp = wctrl.getLabel ("label_race_info").GetComponent<TweenPosition>();
		tp.Reset ();
		// An empty name is shown when no race record exists for currentRaceId.
		wctrl.setLabel ("label_race_name", race ? race.race_name : String.Empty);
		wctrl.setLabel ("label_race_info", SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceInfoText (SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId));

		mStep = STEP.IDLE;
		while (mStep != STEP.IDLE) {
			yield return null;
		}

		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
			// In the tutorial, Update starts showing tutorial dialogs while the entry animation
			// below plays.
			mStep = STEP.TUTORIAL_NEXT;
		}

        UiSlideIn friendListSlideIn = mFriendListObj.GetComponent<UiSlideIn>();
        friendListSlideIn.playIn();
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
        // The footer is hidden on this screen; the wait below also covers any dialog still
        // animating.
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();

		// アニメーションの終了待ち
		while (friendListSlideIn.isPlay ||
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay||
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
			yield return null;
		}

        isFinishEntryAnime = true;
        yield break;
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    override public IEnumerator exitPhase()
    {
		// Saved under the same key that startPhase reads, so the sort choice carries over to later
		// visits.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int> (LOCAL_DATA_KEY_SORT_TYPE, (int)mFriendSortType);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save ();

        NGUITools.SetActive(mRaceInfoObj, false);

        UiSlideIn friendListSlideIn = mFriendListObj.GetComponent<UiSlideIn>();
        friendListSlideIn.playOut();

        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		// Both dialogs are played out, released only after the animations finish, and their ids
		// reset to -1.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog (mSortDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog (mDialogIdx);
		// アニメーションの終了待ち
		while (friendListSlideIn.isPlay || 
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ||
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay){
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog (mSortDialogId);
		mSortDialogId = -1;
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog (mDialogIdx);
		mDialogIdx = -1;

        isFinishEntryAnime = true;
        yield break;
    }

	/// <summary>
	/// Only TUTORIAL_NEXT does work, once: every branch moves mStep away from it in the same frame,
	/// because the coroutines set DIALOG_ANIM before their first yield.
	/// </summary>
	void Update() {
		switch (mStep) {
		case STEP.TUTORIAL_NEXT: {
				int old_dialog_idx = mDialogIdx;
				// A result of -1 is handled as no dialog to show. Example: old 3, new -1 plays out
				// 3 and ends at NONE; old -1, new 5 plays in 5 and waits in DIALOG_INPUT.
				mDialogIdx = SingletonMonoBehaviour<TutorialCtrl> .Instance.createDialog ();
				STEP next_step = STEP.DIALOG_INPUT;
				if (mDialogIdx == -1) {
					if (old_dialog_idx != -1) {
						StartCoroutine (playOutDialog (old_dialog_idx, STEP.NONE));
					} else {
						mStep = STEP.NONE;
					}
				} else if (old_dialog_idx != -1) {
					StartCoroutine (changeDialog (old_dialog_idx, mDialogIdx, next_step));
				} else {
					StartCoroutine (playInDialog (mDialogIdx, next_step));
				}
				// The tutorial index advances after each dialog request, so the next TUTORIAL_NEXT
				// asks for the following step.
				SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx ();
			}
			break;
		}
	}

	/// <summary>
	/// DIALOG_ANIM blocks dlg_bt_ok and keeps Update idle until the dialog stops playing; then
	/// mStep becomes next_step.
	/// </summary>
	IEnumerator playInDialog(int dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine (playInOutDialog (dialog_idx, false));
		mStep = next_step;
	}

	IEnumerator playOutDialog(int dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine (playInOutDialog (dialog_idx, true));
		// The dialog is released here, so callers must not reuse dialog_idx afterwards.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog (dialog_idx);
		mStep = next_step;
	}

	/// <summary>
	/// The inner calls pass DIALOG_ANIM as their next step, so mStep stays blocked across both
	/// animations; header animation is awaited between them and after.
	/// </summary>
	IEnumerator changeDialog(int out_dialog_idx, int in_dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine (playOutDialog (out_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl> .Instance.isPlay) {
			yield return null;
		}

		yield return StartCoroutine (playInDialog (in_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl> .Instance.isPlay) {
			yield return null;
		}
		mStep = next_step;
	}

	IEnumerator playInOutDialog(int dialog_idx, bool is_out) {
		if (is_out) {
			// The second argument is true only outside the tutorial.
			SingletonMonoBehaviour<CommonUiDialogCtrl> .Instance.playOutDialog (dialog_idx,
				!SingletonMonoBehaviour<DataFrameCtrl> .Instance.isTutorial);
		} else {
			SingletonMonoBehaviour<CommonUiDialogCtrl> .Instance.playInDialog (dialog_idx,
				!SingletonMonoBehaviour<DataFrameCtrl> .Instance.isTutorial);
		}

		while (SingletonMonoBehaviour<CommonUiDialogCtrl> .Instance.isPlayDialog (dialog_idx)) {
			yield return null;
		}
	}

    /// <summary>
    /// ボタンイベント
    /// </summary>
	override public void receiver(GameObject obj)
    {
		base.receiver (obj);

		CtrlObject ctrlObj = obj.GetComponent<CtrlObject> ();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// A hold on a row opens card detail (outside the tutorial); a tap records the supporter
		// and moves on.
		if ("FriendItem".Equals (ctrlObj.strVal)) {
			RaceSelectFriendItem item = obj.GetComponent<RaceSelectFriendItem> ();
			PlayerSupport supporter = mSupporterList.Find (x => x.user_id.Equals (item.user_id));
			if (ctrlObj.isHold) {
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				} else {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(supporter.ace_card);
					manager.changePhase("CardDetailPhase");
				}
			}
			else {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceSupporter (supporter);
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
					// チュートリアル
					if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 24 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 44) {
						// レース開始
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut ();
						SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene ("Race");
					}
					else if( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 61) {
						// 設定に移行
						manager.changePhase ("RaceSelectTeamEditPhase");
					}
					else {
						mStep = STEP.TUTORIAL_NEXT;
					}
				} else {
					// チーム編成
					manager.changePhase ("RaceSelectTeamEditPhase");
				}
			}
		}
		else if ("OpenSortDialog".Equals(ctrlObj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// Repeated taps while the dialog is open don't register a second one.
			if (mSortDialogId == -1) {
				mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog ("Prefabs/Home/Dialog/SortDialog");
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog (mSortDialogId);
			}
		}
		else if ("Sort".Equals(ctrlObj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// Ignored while the sort dialog is animating; the list is sorted again only when the
			// type changes, but the dialog closes either way.
			if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mSortDialogId)) {
				SortDialog.SORT_TYPE sort_type = (SortDialog.SORT_TYPE)ctrlObj.intVal;
				if(sort_type != mFriendSortType)
				{
					mFriendSortType = sort_type;
					HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow (CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
					header.setSpriteBtSort (mFriendSortType);
					sortFriendList();
				}
				StartCoroutine(playOutSortDialog ());
			}
		}
		else if ("SortDialogClose".Equals(ctrlObj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mSortDialogId)) {
				StartCoroutine(playOutSortDialog ());
			}
		}
		else if ("HeaderFrame_EventButtonBack".Equals(ctrlObj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			// Returns to the list phase for the race type the player came from; any other type
			// leaves the phase unchanged.
			switch(RaceSelectRaceListBasePhase.currentRaceType) {
			case MstRace.RACE_TYPE.NOMAL:
				manager.changePhase (RaceSelectNormalRaceListPhase.PHASE_NAME);
				break;
			case MstRace.RACE_TYPE.WEEK:
				manager.changePhase ("RaceSelectWeekRaceListPhase");
				break;
			case MstRace.RACE_TYPE.EVENT:
				manager.changePhase ("RaceSelectEventRaceListPhase");
				break;
			}
		}
		else if ("dlg_bt_ok".Equals(ctrlObj.strVal))
		{
			// Accepted only once a dialog has finished playing in; during DIALOG_ANIM the tap is
			// ignored.
			if (mStep == STEP.DIALOG_INPUT) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// At step 24 the dialog closes and mStep returns to IDLE so the player can pick a
				// supporter, whose tap then starts the race; other steps advance to the next
				// dialog.
				if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 24) {
					StartCoroutine (playOutDialog (mDialogIdx, STEP.IDLE));
				} else {
					mStep = STEP.TUTORIAL_NEXT;
				}
			}
		}
    }

	/// <summary>
	/// ソートダイアログを閉じる処理
	/// </summary>
	IEnumerator playOutSortDialog()
	{
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog (mSortDialogId);
		while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mSortDialogId)) {
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog (mSortDialogId);
		// Resetting to -1 lets OpenSortDialog register a new dialog.
		mSortDialogId = -1;
	}

	/// <summary>
	/// 一覧をソートする処理
	/// </summary>
	void sortFriendList()
	{
		// Rows are only renamed here; Reposition then lays out the grid again, and the panel is
		// scrolled back to the first page.
		foreach (GameObject item in mListItemList) {
			RaceSelectFriendItem info = item.GetComponent<RaceSelectFriendItem> ();
			PlayerSupport supporter = mSupporterList.Find(x => x.user_id.Equals(info.user_id));
			item.name = getFriendItemObjName(supporter);
		}
        UIGrid_Ex grid_ex = mListGridObj.GetComponent<UIGrid_Ex>();
        grid_ex.Reposition();
        UIDraggablePanel_Ex panel_ex = mListPanelObj.GetComponent<UIDraggablePanel_Ex>();
        panel_ex.setPageForcus(0, false);
	}

	/// <summary>
	/// フレンドオブジェクトの名前を返す処理
	/// </summary>
	string getFriendItemObjName(PlayerSupport supporter) {
		// Friends get 0 and others 1; favorite can only be 0 for a friend. Values meant to rank
		// highest first are written as int.MaxValue minus the value: attack 200 gives 2147483447
		// and attack 100 gives 2147483547, so the stronger card gets the smaller number of the
		// same width.
		bool is_friend = SingletonMonoBehaviour<DataFrameCtrl>.Instance.isFriend (supporter.user_id);
		bool is_favorite = false;
		if (is_friend) {
			PlayerFriend friend = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getFriend (supporter.user_id);
			is_favorite = friend.is_favorite;
		}
		// This default key (friend, favorite, attack, level) stays for any sort type without a
		// case below.
		string name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D8}",
			(is_friend ? 0 : 1),
			(is_favorite ? 0 : 1),
			int.MaxValue - supporter.ace_card.attack,
			int.MaxValue - supporter.level);
		switch (mFriendSortType) {
		case SortDialog.SORT_TYPE.FAVORITE:
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D3}",
				(is_friend ? 0 : 1),
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				int.MaxValue - supporter.level);
			break;
		// Here racer_type and level are written as they are, not inverted, and racer_type comes
		// before the favorite flag.
		case SortDialog.SORT_TYPE.TYPE_LOW:
			MstItemCard mstItemCard2 = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData (supporter.ace_card.item_id);
			name = string.Format ("item_{0:D2}_{1}_{2}_{3:D8}_{4:D3}",
				(is_friend ? 0 : 1),
				(int)mstItemCard2.racer_type,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				supporter.level);
			break;
		case SortDialog.SORT_TYPE.ATTACK_HIGH:
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D8}",
				(is_friend ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.level);
			break;
		case SortDialog.SORT_TYPE.RARITY_HIGH:
			MstItemCard mstItemCard3 = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData (supporter.ace_card.item_id);
			// Rarity is inverted like attack, while level is written as it is.
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D8}_{4:D8}",
				(is_friend ? 0 : 1),
				int.MaxValue - (int)mstItemCard3.rarity,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				supporter.level);
			break;
		case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:
			// Level leads after the friend flag, then favorite, then attack.
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D3}",
				(is_friend ? 0 : 1),
				int.MaxValue - supporter.level,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack);
			break;
		case SortDialog.SORT_TYPE.COST_HIGH:
			MstItemCard mstItemCard4 = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData (supporter.ace_card.item_id);
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D8}_{4:D8}",
				(is_friend ? 0 : 1),
				int.MaxValue - mstItemCard4.cost,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				int.MaxValue - supporter.level);
			break;
		case SortDialog.SORT_TYPE.SCHOOL_HIGH:
			MstItemCard mstItemCard5 = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData (supporter.ace_card.item_id);
			// team_type and level are written as they are; only attack is inverted.
			name = string.Format ("item_{0:D8}_{1:D8}_{2:D8}_{3:D8}_{4:D8}",
				(is_friend ? 0 : 1),
				(int)mstItemCard5.team_type,
				(is_favorite ? 0 : 1),
				int.MaxValue - supporter.ace_card.attack,
				supporter.level);
			break;
		}
		return name;
	}

	void requestRaceGetSupporterListSuccess(RequestBase nobj)
	{
		// Replaces the list with the response's supporter_list; setting CREATE_FRIEND_LIST
		// releases the wait in startPhase.
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		IList supporters = request.response["supporter_list"] as IList;
		mSupporterList = Cymemex.Server.Response.Data.createResponseDataList<PlayerSupport>(supporters);
		mStep = STEP.CREATE_FRIEND_LIST;
	}
}
