/*
 * Drives the album screen, which switches between a card tab and a race tab. initPhase caches the
 * list controllers, the reward panel and the slide tweens. On a fresh entry, startPhase fills the
 * card grid with an empty list, sends the album request and three race-list requests, and waits
 * until no request is pending. The success callbacks replace mDictionaryCardList and the slots of
 * mUserRaceList, which the tab handlers and receiver read later. receiver maps each UI event's
 * strVal to a sound, a network call or a phase change, and isFinishEntryAnime keeps a tab switch
 * from starting while another animation runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cymemex.NET;
using Cymemex.Server;

/// <summary>
/// 図鑑カードリストシーン制御.
/// </summary>
public class DictionaryListPhase : BasePhase {
	public const string PHASE_NAME = "DictionaryListPhase";
	/// <summary>
	/// Key under which the chosen sort type is kept in local data between visits.
	/// </summary>
	private const string LOCAL_DATA_KEY_SORT_TYPE = PHASE_NAME + "_sort_type";

    private const string DLG_BT_RECIEVE_RESULT_OK      = "DialogRecieveResultOk";

    /// <summary>
    /// Static, so the last chosen race type survives leaving and re-entering this phase. It also
    /// picks which list in mUserRaceList the race tab shows.
    /// </summary>
    public static MstRace.RACE_TYPE currentRaceType = MstRace.RACE_TYPE.NOMAL;

	private List<BaseUiTween> mUiSlideList;

	private GameObject mDictionaryCardPanelListObject;
    private GameObject mDictionaryRacePanelListObject;
	private DictionaryCardPanelListCtrl mDictionaryCardPanelListCtrl;
    private RaceListCtrl mDictionaryRacePanelListCtrl;

    private DictionaryRewardPanelCtrl mDictionaryRewardPanelCtrl;

	private List<ItemBase> mDictionaryCardList;
    /// <summary>
    /// One list per race type, indexed by the RACE_TYPE value cast to int. initPhase creates three
    /// empty slots so lookups work before any response arrives.
    /// </summary>
    private List<List<UserRace>> mUserRaceList;

	// ソート種別.
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.ITEM_ID_LOW;

    // ダイアログID.
    private int mRecieveResultDialogId = 0;
	private int mRecieveErrorDialogId = 0;

    public GameObject mTabObjectCard;
    public GameObject mTabObjectRace;
		
	// ---------------------------------------------------------------------
	/// フェーズ初期化.
	public override IEnumerator initPhase()
    {
		mUiSlideList = new List<BaseUiTween>();
		// Header tweens are included so the header slides together with this screen.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        mDictionaryCardList = new List<ItemBase>();
        mUserRaceList = new List<List<UserRace>>();
        mUserRaceList.Add(new List<UserRace>());
        mUserRaceList.Add(new List<UserRace>());
        mUserRaceList.Add(new List<UserRace>());

		mDictionaryCardPanelListObject = Util.findChildRecursion(this.transform, "DictionaryCardPanelList");
        mDictionaryRacePanelListObject = Util.findChildRecursion(this.transform, "DictionaryRacePanelList");
		mDictionaryCardPanelListCtrl = mDictionaryCardPanelListObject.GetComponent<DictionaryCardPanelListCtrl>();
        mDictionaryRacePanelListCtrl = mDictionaryRacePanelListObject.GetComponent<RaceListCtrl>();
        
        mDictionaryRewardPanelCtrl = this.transform.GetComponentInChildren<DictionaryRewardPanelCtrl>();

		isFinishInit = true;
        yield break;
	}

	//--------------------------------------------------------
	/// <summary>
	/// フェーズ開始.
	/// </summary>
	public override IEnumerator startPhase() {
    	// Restores the saved sort type, falling back to ITEM_ID_LOW when none is stored.
    	mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)SortDialog.SORT_TYPE.ITEM_ID_LOW);

        // Headerの設定.
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.DICTIONARY_CARD_LIST);

        // 初回起動時
        if (! isBackPhase) {
            // Runs only on a fresh entry. Returning from another phase keeps the loaded lists and
            // the current tab.
            NGUITools.SetActive(mDictionaryCardPanelListObject, true);
            NGUITools.SetActive(mDictionaryRacePanelListObject, false);
            // Builds the grid with the still-empty list, so every panel starts unowned. The album
            // callback rebuilds the grid once the data arrives.
            mDictionaryCardPanelListCtrl.init(this.mDictionaryCardList);

            SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_album_list(requestPlayerGetAlbumListSuccess);
            SingletonMonoBehaviour<NetworkCtrl>.Instance.race_get_list(MstRace.RACE_TYPE.NOMAL, true, requestNormalRaceGetListSuccess);
            SingletonMonoBehaviour<NetworkCtrl>.Instance.race_get_list(MstRace.RACE_TYPE.WEEK, true, requestWeekRaceGetListSuccess);
            SingletonMonoBehaviour<NetworkCtrl>.Instance.race_get_list(MstRace.RACE_TYPE.EVENT, true, requestEventRaceGetListSuccess);
            // Waits for all four requests, so the callbacks have filled the lists before the tabs
            // are set up.
            while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
                yield return null;
            }

            setCardTabButton(true);
            setRaceTabButton(false);
            // The active tab's UIButtonMessage is disabled, so tapping that tab again sends
            // nothing.
            mTabObjectCard.GetComponent<UIButtonMessage>().enabled = false;
            mTabObjectRace.GetComponent<UIButtonMessage>().enabled = true;
        }

        // フッター表示.
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
        // スライドイン.
        mUiSlideList.ForEach(x => {
            x.playIn();
        });

        // The slide-in above also covers the reward panel, so it is slid back out when the race
        // list was showing.
        if (isBackPhase && mDictionaryRacePanelListObject.activeInHierarchy) {
            mDictionaryRewardPanelCtrl.playOut();
        }

		// Waits for every slide tween and for the footer. Setting isFinishEntryAnime afterwards
		// unlocks the tab handlers.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
			yield return null;
		}
		isFinishEntryAnime = true;
		yield break;
	}
	
	//--------------------------------------------------------
	/// <summary>
	/// フェーズ終了.
	/// </summary>
	public override IEnumerator exitPhase() {
    	// Saves the sort type before leaving so that startPhase can restore it.
    	SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(this.mRecieveResultDialogId);

        // スライドアウト.
        mUiSlideList.ForEach(x => {
            x.playOut();
        });
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0) {
			yield return null;
		}
		isFinishEntryAnime = true;
	}

	// ---------------------------------------------------------------------
	/// <summary>
	/// シーンレシーバー.
	/// </summary>
	/// <param name="obj">通知オブジェクト.</param>
	public IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// Dispatches on the event string that the tapped control carries in strVal.
		switch (ctrl.strVal)
		{
		// 戻る.
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		 // カードパネルを選択した
        case "FriendCardPanelCtrl_EventCardPanel":
			{
				// intVal is the panel index, used to find the panel in the card grid.
				CardPanelCtrl panel_ctrl = mDictionaryCardPanelListCtrl.getCardPanelCtrl(ctrl.intVal);
				// Only owned cards open the detail phase; any other card just plays SE_03.
				if (panel_ctrl.isGetCard) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(panel_ctrl.itemBase);
					manager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
			}			
			break;
		// 図鑑報酬を受け取る.
		case DictionaryRewardPanelCtrl.EVENT_BT_REWARD_RECEIVE:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The result dialog is opened later by requestPlayerReceiveAlbumAchievementSuccess.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_receive_album_achievement(requestPlayerReceiveAlbumAchievementSuccess);
			break;
		// 図鑑報酬結果ダイアログ-OK
		case DLG_BT_RECIEVE_RESULT_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			// Refetches the album so the reward counts update. The card grid is rebuilt only if
			// the card list is still empty.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_album_list(requestPlayerGetAlbumListSuccess);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mRecieveResultDialogId);

			// The phase change waits until the album request has finished.
			while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
				yield return null;
            }
            manager.changePhase(PresentListPhase.PHASE_NAME);
			break;
        // カードタブ、レースタブ.
        case "bt_com_race_left": case "bt_com_race_right":
            HeaderButton button = obj.GetComponent<HeaderButton>();
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            // The main and event buttons each pick their own race type, and all seven weekday
            // buttons share WEEK. The list for the chosen type is then redrawn.
            switch (button.buttonType) {
            case HeaderButton.BUTTON_TYPE.MAIN_RACE:
                currentRaceType = MstRace.RACE_TYPE.NOMAL;
                this.mDictionaryRacePanelListCtrl.createList(this.mUserRaceList[(int)currentRaceType]);
                break;
            case HeaderButton.BUTTON_TYPE.EVENT_RACE:
                currentRaceType = MstRace.RACE_TYPE.EVENT;
                this.mDictionaryRacePanelListCtrl.createList(this.mUserRaceList[(int)currentRaceType]);
                break;
            case HeaderButton.BUTTON_TYPE.SUNDAY_RACE:
            case HeaderButton.BUTTON_TYPE.MONDAY_RACE:
            case HeaderButton.BUTTON_TYPE.TUESDAY_RACE:
            case HeaderButton.BUTTON_TYPE.WEDNESDAY_RACE:
            case HeaderButton.BUTTON_TYPE.THURSDAY_RACE:
            case HeaderButton.BUTTON_TYPE.FRIDAY_RACE:
            case HeaderButton.BUTTON_TYPE.SATURDAY_RACE:
                currentRaceType = MstRace.RACE_TYPE.WEEK;
                this.mDictionaryRacePanelListCtrl.createList(this.mUserRaceList[(int)currentRaceType]);
                break;
            }
            break;
        case "RaceItem":
            // intVal carries the race_id of the tapped item.
            int race_id = ctrl.intVal;

            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
            // Find searches only the list for the current race type and yields null when no
            // race_id matches.
            RaceSelectRaceInfoPhase.userRace = this.mUserRaceList[(int)currentRaceType].Find(x => x.race_id == race_id);
            manager.changePhase(RaceSelectRaceInfoPhase.PHASE_NAME);
            break;
        default :
            // Card panels named with ITEM_PREFIX that reach this branch only play a sound.
            if (ctrl.gameObject.name.IndexOf(DictionaryCardPanelListCtrl.ITEM_PREFIX) == 0) {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            }
			break;
		}

		yield break;
	}

    //----------------------------------------------------------------
    /// <summary>
    /// カードタブが押された時
    /// </summary>
    private IEnumerator OnChangeCheckboxCard() {
        // Ignores taps while another entry or tab animation is running. The flag stays cleared
        // until this switch finishes.
        if (this.isFinishEntryAnime == true) {
            isFinishEntryAnime = false;

            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            this.setCardTabButton(true);
            this.setRaceTabButton(false);

            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
            // The caption is swapped only after the header has slid fully out.
            while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
                yield return null;
            }
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.DICTIONARY_CARD_LIST);
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();

            NGUITools.SetActive(this.mDictionaryCardPanelListObject, true);
            NGUITools.SetActive(this.mDictionaryRacePanelListObject, false);

            // The reward panel is shown on the card tab only.
            mDictionaryRewardPanelCtrl.playIn();

            isFinishEntryAnime = true;
            mTabObjectCard.GetComponent<UIButtonMessage>().enabled = false;
            mTabObjectRace.GetComponent<UIButtonMessage>().enabled = true;
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// レースタブが押された時
    /// </summary>
    private IEnumerator OnChangeCheckboxRace() {
        if (this.isFinishEntryAnime == true) {
            isFinishEntryAnime = false;

            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            this.setCardTabButton(false);
            this.setRaceTabButton(true);

            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
            while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
                yield return null;
            }
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.DICTIONARY_RACE_LIST);
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();

            NGUITools.SetActive(this.mDictionaryCardPanelListObject, false);
            NGUITools.SetActive(this.mDictionaryRacePanelListObject, true);
            
            mDictionaryRewardPanelCtrl.playOut();
            // Redraws the race list for the last chosen race type.
            this.mDictionaryRacePanelListCtrl.createList(this.mUserRaceList[(int)currentRaceType]);

            isFinishEntryAnime = true;
            mTabObjectCard.GetComponent<UIButtonMessage>().enabled = true;
            mTabObjectRace.GetComponent<UIButtonMessage>().enabled = false;
        }
    }

    /// <summary>
    /// true shows Background and hides Foreground; false does the reverse.
    /// </summary>
    private void setCardTabButton(bool is_enable) {
        NGUITools.SetActive(mTabObjectCard.transform.FindChild("Foreground").gameObject, !is_enable);
        NGUITools.SetActive(mTabObjectCard.transform.FindChild("Background").gameObject, is_enable);
    }

    private void setRaceTabButton(bool is_enable) {
        NGUITools.SetActive(mTabObjectRace.transform.FindChild("Foreground").gameObject, !is_enable);
        NGUITools.SetActive(mTabObjectRace.transform.FindChild("Background").gameObject, is_enable);
    }

    //--------------------------------
    // Request Call Back.

	// 図鑑取得時.
	private void requestPlayerGetAlbumListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		// The card grid is built only while the card list is empty. Later refetches, such as the
		// one after receiving a reward, leave the list and grid alone and update only the
		// counters.
		if (this.mDictionaryCardList.Count == 0) {
			mDictionaryCardList = Cymemex.Server.Response.Data.createResponseDataList<ItemBase>(request.response["card_album_list"] as IList);
			this.mDictionaryCardPanelListCtrl.init(mDictionaryCardList);
			this.mDictionaryCardPanelListCtrl.sort(mSortType);
		}

		// 報酬部分のUI作成
		int get_now_cnt   = int.Parse(request.response["collection_num"].ToString());
		int get_max_cnt   = int.Parse(request.response["collection_num_max"].ToString());
		int reward_now_cnt = int.Parse(request.response["achievement_collection_num"].ToString());
		mDictionaryRewardPanelCtrl.init(get_now_cnt, get_max_cnt, reward_now_cnt);
	}

	/// 図鑑達成報酬を取得時
	private void requestPlayerReceiveAlbumAchievementSuccess(RequestBase nobj) {
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		string caption = request.response["result_caption"].ToString();
		string msg     = request.response["result_message"].ToString();

		// Registers the OK dialog once and reuses it for later rewards.
		if (! SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mRecieveResultDialogId)) {
			mRecieveResultDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		}

		OkDialog ok_dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(this.mRecieveResultDialogId);
		ok_dialog.setLabelCaption(caption);
		ok_dialog.setLabelBody(msg);
		// Its OK button sends DLG_BT_RECIEVE_RESULT_OK, which receiver handles.
		ok_dialog.setCtrlTypeOkBt(0, DLG_BT_RECIEVE_RESULT_OK);

		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(this.mRecieveResultDialogId);
	}

    private void requestNormalRaceGetListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		IList list = request.response["race_list"] as IList;
		this.mUserRaceList[(int)MstRace.RACE_TYPE.NOMAL] = Cymemex.Server.Response.Data.createResponseDataList<UserRace>(list);
        // Uncleared races come before cleared ones, and within each group the higher race_id comes
        // first. Uncleared 7 and 3 with cleared 5 are ordered 7, 3, 5.
        this.mUserRaceList[(int)MstRace.RACE_TYPE.NOMAL].Sort((x, y) => {
            return (x.is_clear && !y.is_clear ? 1 : !x.is_clear && y.is_clear ? -1 : y.race_id - x.race_id);
        });
    }

    private void requestWeekRaceGetListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		IList list = request.response["race_list"] as IList;
		this.mUserRaceList[(int)MstRace.RACE_TYPE.WEEK] = Cymemex.Server.Response.Data.createResponseDataList<UserRace>(list);
        this.mUserRaceList[(int)MstRace.RACE_TYPE.WEEK].Sort((x, y) => {
            // Weekly races are ordered only by ascending race_id.
            return x.race_id - y.race_id;
        });
    }

    private void requestEventRaceGetListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		IList list = request.response["race_list"] as IList;
		this.mUserRaceList[(int)MstRace.RACE_TYPE.EVENT] = Cymemex.Server.Response.Data.createResponseDataList<UserRace>(list);
        // Same order as the normal list: uncleared races first, then the higher race_id first
        // within each group.
        this.mUserRaceList[(int)MstRace.RACE_TYPE.EVENT].Sort((x, y) => {
            return (x.is_clear && !y.is_clear ? 1 : !x.is_clear && y.is_clear ? -1 : y.race_id - x.race_id);
        });
 }
}
