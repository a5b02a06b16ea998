/*
 * Base for the race list phases. raceType, raceListCtrlPath and isBannerView are never assigned
 * here, so without overrides they keep their defaults. initPhase swaps in the list prefab.
 * startPhase records the race type in the static currentRaceType, requests the user's races, and
 * waits on mStep while the network callback fills mUserRaceList or reports an error. It then
 * builds the list and slides in. receiver handles header tabs, race item taps and holds, shortage
 * dialogs with point recovery, the web info view, and error exits. mStep and mDialogIdx are shared
 * by startPhase, receiver, the dialog coroutines and the network callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Request;
using Cymemex.Server.Response;

/// <summary>
/// レース選択レースリストフェーズ（基底クラス）.
/// </summary>
public class RaceSelectRaceListBasePhase : BasePhase
{
	/// <summary>
	/// レース通信エラー時のボタンオブジェクト名.
	/// </summary>
	private const string RACE_ERROR_BT_NAME = "bt_race_error";

	/// <summary>
	/// レース種別.
	/// </summary>
	public static MstRace.RACE_TYPE currentRaceType = MstRace.RACE_TYPE.NOMAL;
	
	/// <summary>
	/// レース種別.
	/// </summary>
	public virtual MstRace.RACE_TYPE raceType { get; private set; }

	/// <summary>
	/// レースリストプレハブパス.
	/// </summary>
	public virtual string raceListCtrlPath { get; private set; }

	/// <summary>
	/// バナー表示タイプかどうかのフラグ.
	/// </summary>
	public virtual bool isBannerView { get; private set; }

	BaseUiSlide mMainSlide; /// メインスライド.
	/// <summary>
	/// This step is written by the network callbacks, the dialog coroutines and receiver.
	/// startPhase polls it to learn when the list is ready or the request failed.
	/// </summary>
	RACE_STEP mStep; /// ステップ.
	/// <summary>
	/// This list is null until requestRaceGetListSuccess succeeds. It is sorted there and, for the
	/// tutorial, filtered in startPhase.
	/// </summary>
	List<UserRace> mUserRaceList; /// ユーザレース一覧.
	RaceListCtrl mRaceListCtrl; /// レースリスト.
	GameObject mBannerThumbObj; /// バナーサムネオブジェクト.
	/// <summary>
	/// This holds the index of the most recently registered dialog. Each new dialog overwrites it,
	/// exitPhase plays out and releases the index held, and it is -1 after exit.
	/// </summary>
	int mDialogIdx; /// ダイアログインデックス.

	/// <summary>
	/// イベントレースにエントリーしているかどうか.
	/// </summary>
	protected bool isEventEntry;

	/// <summary>
	/// イベント総合力.
	/// </summary>
	protected int totalScore;
	
	/// <summary>
	/// 次の報酬テキスト.
	/// </summary>
	protected string nextRewardText;

	/// <summary>
	/// WEBページURL.
	/// </summary>
	protected string infoTagetUrl;

	/// <summary>
	/// フェーズ初期化.
	/// </summary>
	public override IEnumerator initPhase()
	{
		// UI構築
		mMainSlide = Util.findChildRecursion(gameObject.transform, "MainSlide").GetComponent<BaseUiSlide>();

		// Any list controller already under the root is destroyed, so only the instance created
		// next is used.
		GameObject raceListRootObj = Util.findChildRecursion(mMainSlide.transform, "RaceListRoot");

		// Awake等でrace_point関連を書いてくるため
		{
			RaceListCtrl deleteObj = raceListRootObj.GetComponentInChildren<RaceListCtrl>();
			if(deleteObj)
			{
				NGUITools.Destroy(deleteObj.gameObject);
			}
		}

		// The prefab path comes from raceListCtrlPath. The instance is renamed, and its
		// RaceListCtrl is kept for createList and setRaceInfo.
		GameObject raceListObj = NGUITools.AddChild(raceListRootObj, Resources.Load(raceListCtrlPath) as GameObject);
		raceListObj.name = "RaceListCtrl";
		mRaceListCtrl = raceListObj.GetComponent<RaceListCtrl>();

		if(isBannerView)
		{
			GameObject bannerRootObj = Util.findChildRecursion(mMainSlide.transform, "BannerRoot");
			mBannerThumbObj = Util.findChildRecursion(bannerRootObj.transform, "BannerThumb");
		}

		// mDialogIdx starts at 1 before any dialog is registered. isEventEntry stays true unless a
		// response's race_info carries is_entry.
		mDialogIdx = 1;
		isEventEntry = true;

		mStep = RACE_STEP.REQUEST_USER_RACE;
		isFinishInit = true;
		yield break;
	}

	/// <summary>
	/// フェーズ開始.
	/// </summary>
	public override IEnumerator startPhase()
	{
		// Storing the type statically lets getCurrentRaceSelectPhaseName and the error button
		// handler know which list was last shown.
		currentRaceType = raceType;

		// フェードクローズ時はオープンする（チュートリアル開始直後に選択する可能性があるため）.
		if(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			// The phase waits until the fade has fully opened before continuing.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
			{
				yield return null;
			}
		}
		if(raceType == MstRace.RACE_TYPE.TUTORIAL)
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM01); // BGM　再生
		}
		else
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM04); // BGM　再生
		}
		
		// ユーザレース一覧リクエスト.
		mStep = RACE_STEP.REQUEST_USER_RACE;
		
		// ヘッダ作成
		CommonUiHeaderCtrl.HEADER_TYPE headerType = CommonUiHeaderCtrl.HEADER_TYPE.RACE_SELECT;
		// The tutorial uses its own header type, and its back button is disabled instead of being
		// wired to receiver.
		if(raceType == MstRace.RACE_TYPE.TUTORIAL) headerType = CommonUiHeaderCtrl.HEADER_TYPE.RACE_SELECT_TUTORIAL;
		
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(headerType, CommonUiHeaderCtrl.CAPTION_TYPE.RACE_SELECT);
		HeaderFrame header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(headerType) as HeaderFrame;
		if(raceType == MstRace.RACE_TYPE.TUTORIAL)
		{
			header.setEnableBtBack(false);
		}
		else
		{
			header.backButtonFunctionName = "receiver";
			header.backButtonStrValue = "HeaderFrame_EventButtonBack";
		}
		// The event list shows 0 and "-" until the response arrives; the values are replaced after
		// createList.
		if("Prefabs/Home/Ctrl/RaceListEventCtrl".Equals(raceListCtrlPath))
		{
			mRaceListCtrl.setRaceInfo(0, "-");
		}
		// The callback sets mStep to CREATE_RACE_LIST on success or RACE_ERROR on failure. The
		// loop below waits for one of these.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.race_get_list(raceType, false, requestRaceGetListSuccess);

		while(mStep != RACE_STEP.CREATE_RACE_LIST)
		{
			// On error the phase ends without sliding in. The error dialog's button later leaves
			// through the RACE_ERROR_BT_NAME branch of receiver.
			if(mStep == RACE_STEP.RACE_ERROR)
			{
				isFinishEntryAnime = true;
				yield break;
			}
			yield return null;
		}

		if(isBannerView)
		{
			// The banner shows the image of the first race in sorted order, or is hidden when the
			// list is empty. This happens before the tutorial filter below.
			if(mUserRaceList.Count > 0)
			{
				NGUITools.SetActive(mBannerThumbObj, true);
				AssetImage.attachAndLoad(mBannerThumbObj, mUserRaceList[0].filename, AssetImage.LOAD_ANIME_SIZE.M_SIZE);
			}
			else
			{
				NGUITools.SetActive(mBannerThumbObj, false);
			}
		}

		if(raceType == MstRace.RACE_TYPE.TUTORIAL)
		{
			// The tutorial keeps only the race whose id matches the tutorial controller's raceId.
			mUserRaceList.RemoveAll(x => x.race_id != SingletonMonoBehaviour<TutorialCtrl>.Instance.raceId);
		}
		mRaceListCtrl.createList(mUserRaceList);

		if("Prefabs/Home/Ctrl/RaceListEventCtrl".Equals(raceListCtrlPath))
		{
			mRaceListCtrl.setRaceInfo(totalScore, nextRewardText);
		}

		// The list is scrolled to page 0 only on a fresh entry, not when returning with back.
		if(!isBackPhase)
		{
			mRaceListCtrl.setDraggablePageForcus(0, false);
		}

		mStep = RACE_STEP.IDLE;

		// API の通信待ち.
		while(mStep != RACE_STEP.IDLE)
		{
			yield return null;
		}

		// The main slide and header animate in, the footer animates out, and the footer banner is
		// enabled. The loop then waits for all of these and any fade.
		mMainSlide.playIn();
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(true);
	
		while(mMainSlide.isPlay || 
		      SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
		      SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
		      SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFading)
		{
			yield return null;
		}
		
		isFinishEntryAnime = true;
	}
	
	/// <summary>
	/// フェーズ終了.
	/// </summary>
	public override IEnumerator exitPhase()
	{
		mMainSlide.playOut();
		// Whatever dialog mDialogIdx holds is played out with the panel and header. After the
		// animations it is released and the index is cleared to -1.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		while(mMainSlide.isPlay || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mDialogIdx);
		mDialogIdx = -1;
		
		isFinishEntryAnime = true;
	}
	
	/// <summary>
	/// 外部コールバック.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void receiver(GameObject obj)
	{
		base.receiver(obj);

		// Input is ignored while an API request is in flight or a dialog is animating, so a tap
		// can't start a second request or transition.
		if(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			return;
		}

		CtrlObject ctrl = obj.GetComponent<CtrlObject>();

		HomeManager manager = (HomeManager)SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// Both arrow buttons carry a HeaderButton type that picks the target list. All seven
		// weekday types lead to the weekly list.
		if("bt_com_race_left".Equals(ctrl.strVal) || "bt_com_race_right".Equals(ctrl.strVal))
		{
			HeaderButton hdButton = obj.GetComponent<HeaderButton>();
			switch(hdButton.buttonType)
			{
			case HeaderButton.BUTTON_TYPE.MAIN_RACE:
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectNormalRaceListPhase"); // レース選択(通常)へ
				break;
			case HeaderButton.BUTTON_TYPE.EVENT_RACE:
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectEventRaceListPhase"); // レース選択(イベント)へ
				break;
			case HeaderButton.BUTTON_TYPE.SUNDAY_RACE:
			case HeaderButton.BUTTON_TYPE.MONDAY_RACE:
			case HeaderButton.BUTTON_TYPE.TUESDAY_RACE:
			case HeaderButton.BUTTON_TYPE.WEDNESDAY_RACE:
			case HeaderButton.BUTTON_TYPE.THURSDAY_RACE:
			case HeaderButton.BUTTON_TYPE.FRIDAY_RACE:
			case HeaderButton.BUTTON_TYPE.SATURDAY_RACE:
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectWeekRaceListPhase"); // レース選択(週替わり)へ
				break;
			}
		}
		else if("RaceItem".Equals(ctrl.strVal))
		{
			// A race item's intVal holds its race id.
			int race_id = ctrl.intVal;

			// 長押しタイプはステージ情報画面へ遷移する.
			if(ctrl.isHold)
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02); // サウンド

				// A hold passes the matching UserRace to the info phase through its static field.
				// List.Find gives null when no race has this id.
				RaceSelectRaceInfoPhase.userRace = mUserRaceList.Find(x => x.race_id == race_id);
				manager.changePhase("RaceSelectRaceInfoPhase");
			}
			else
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
				// The id is stored before branching because openLackRacePpointDialog reads it back
				// through currentRaceId.
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setCurrentRaceId(race_id); // 現在のレースIDを設定しておく

				if(raceType == MstRace.RACE_TYPE.TUTORIAL)
				{
					// At tutorial step 9 the race scene opens directly after a fade out; other
					// tutorial steps go to the friend list.
					if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 9)
					{
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
						SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene("Race");
					}
					else
					{
						manager.changePhase("RaceSelectFriendListPhase"); // フレンドリストへ
					}
				}
				else
				{
					MstRace mst_race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(race_id);
					Player player = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player;
					// Maximum capacity is checked before current points. Example: requiring 12
					// with a maximum of 10 shows the OK dialog. With a maximum of 20 and 5 points,
					// 5 - 12 = -7 opens the charge dialog. With 15 points the friend list opens.
					if(player.race_point_max < mst_race.race_point)
					{
						// レース開始に必要なポイント数が足りないダイアログを呼び出す.
						mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
						OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mDialogIdx);
						okDialog.setDialogData(DB_DIALOG.RACE_POINT_MAX_LOW_ERROR);
						okDialog.setCtrlTypeOkBt(0, "bt_close_response_error");
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogIdx);
					}
					else if((player.race_point - mst_race.race_point) < 0)
					{
						// レース開始に必要なポイント数が足りないダイアログを呼び出す.
						openLackRacePpointDialog();
					}
					else
					{
						manager.changePhase("RaceSelectFriendListPhase"); // フレンドリストへ
					}
				}
			}
		}
		else if("bt_close_response_error".Equals(ctrl.strVal))
		{
			// Closing an error dialog returns the step to IDLE once the dialog has played out.
			StartCoroutine(playOutDialog(mDialogIdx, RACE_STEP.IDLE));
		}
		else if("LifeChangeDialog_EventButtonClose".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03); // サウンド
			// The step is set to IDLE at once and again when the play-out coroutine finishes.
			mStep = RACE_STEP.IDLE;
			StartCoroutine(playOutDialog(mDialogIdx, RACE_STEP.IDLE));
		}
		else if("LifeChangeDialog_EventButtonUseItemTicket".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
			// The dialog closes without touching the step. The recovery request passes true here
			// and false in the charged-point branch. Its callback moves to the friend list on
			// success.
			StartCoroutine(playOutDialog(mDialogIdx));
			mStep = RACE_STEP.REQUEST;
			SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, true);
		}
		else if("LifeChangeDialog_EventButtonUseLifeCredit".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
			// Charged points are used only when some remain; otherwise the player is sent to the
			// shop phase.
			if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point > 0)
			{
				StartCoroutine(playOutDialog(mDialogIdx));
				mStep = RACE_STEP.REQUEST;
				SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, false);
			}
			else
			{
				manager.changePhase("ShopPhase");
			}
		}
		else if("bt_race_info".Equals(ctrl.strVal))
		{
			// Without a URL from race_info, only the cancel sound plays.
			if(!string.IsNullOrEmpty(infoTagetUrl))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
				openWebRaceInfo();
			}
			else
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03); // サウンド
			}
		}
		else if("web_close".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01); // サウンド
			SingletonMonoBehaviour<WebViewCtrl>.Instance.setVisibilityWebView(false);
		}
		else if(RACE_ERROR_BT_NAME.Equals(ctrl.strVal))
		{
			// A failed list request returns home from the normal list and falls back to the normal
			// list from any other type.
			if(currentRaceType == MstRace.RACE_TYPE.NOMAL)
			{
				manager.changePhase("HomePhase"); // ホームへ
			}
			else
			{
				manager.changePhase("RaceSelectNormalRaceListPhase"); // レース選択(通常)へ
			}
		}
		else if("HeaderFrame_EventButtonBack".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03); // サウンド
			manager.changePhase("HomePhase"); // ホームへ
		}
	}

	/// <summary>
	/// WEBレース情報を開く.
	/// </summary>
	protected void openWebRaceInfo()
	{
		if(!string.IsNullOrEmpty(infoTagetUrl))
		{
			// This gameObject is set as the web view's callback target before the page opens.
			SingletonMonoBehaviour<WebViewCtrl>.Instance.callbackTarget = gameObject;
			SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView(infoTagetUrl);
		}
	}

	/// <summary>
	/// レース開始に必要なポイント数が足りないダイアログを呼び出す.
	/// </summary>
	void openLackRacePpointDialog()
	{
		// The race looked up here is the one receiver stored with setCurrentRaceId just before
		// calling this.
		MstRace mst_race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId);

		mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/LifeChargeDialog");
		LifeChargeDialog lifeDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<LifeChargeDialog>(mDialogIdx);
		// The dialog gets the current and required points, ticket and charged-point counts, and
		// the item ids of both recovery items.
		lifeDialog.init(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.race_point
		                ,mst_race.race_point
		                ,SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_num
		                ,SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point
		                ,SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_item.item_id
		                ,SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point_item.item_id);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogIdx);

		// The step is reset to IDLE while the charge dialog is shown.
		mStep = RACE_STEP.IDLE;
	}

	/// <summary>
	/// ダイアログのアウト演出と項目のリリース.
	/// </summary>
	/// <param name="dialog_idx">ダイアログインデックス.</param>
	IEnumerator playOutDialog(int dialog_idx, RACE_STEP next_step)
	{
		// This overload sets mStep to next_step only after the dialog has finished and been
		// released.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx);
		while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);
		mStep = next_step;
		yield break;
	}
	
	/// <summary>
	/// ダイアログのアウト演出と項目のリリース.
	/// </summary>
	/// <param name="dialog_idx">ダイアログインデックス.</param>
	IEnumerator playOutDialog(int dialog_idx)
	{
		// This overload releases the dialog but leaves mStep as the caller set it.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx);
		while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);
		yield break;
	}

	/// <summary>
	/// 現在のレースを種別からUiスライドフェーズ名を返す.
	/// </summary>
	public static string getCurrentRaceSelectPhaseName()
	{
		// NOMAL, and any type not listed, maps to the normal list phase name.
		string phaseName = "RaceSelectNormalRaceListPhase";
		switch(currentRaceType)
		{
		case MstRace.RACE_TYPE.WEEK: phaseName = "RaceSelectWeekRaceListPhase"; break;
		case MstRace.RACE_TYPE.EVENT: phaseName = "RaceSelectEventRaceListPhase"; break;
		case MstRace.RACE_TYPE.TUTORIAL: phaseName = "RaceSelectTutorialRaceListPhase"; break;
		}
		return phaseName;
	}

	// Response取得後の処理
	#region Callback

	/// <summary>
	/// ユーザレース一覧API成功.
	/// </summary>
	void requestRaceGetListSuccess(RequestBase nobj)
	{
		// An err_code of 0 means success; any other value shows the server's error title and
		// message.
		if(nobj.head.err_code == 0)
		{
			// レース情報取得.
			RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;
			IList raceList = obj.response["race_list"] as IList;
			// week_type is read as text, parsed to an int, and cast to WEEK_TYPE for the header.
			WEEK_TYPE weekType = (WEEK_TYPE)(int.Parse(obj.response["week_type"].ToString()));
			// The weekly list is sorted by ascending race id. Other types are ordered by the
			// comparator below.
			mUserRaceList = Data.createResponseDataList<UserRace>(raceList);
			
			// リストを並び変える.
			if(raceType == MstRace.RACE_TYPE.WEEK)
			{
				// 週替わりはレースID順.
				mUserRaceList.Sort((x, y) => x.race_id - y.race_id);
			}
			else
			{
				// 開催順.
				mUserRaceList.Sort((x, y) =>
				                   {
									// Uncleared races come before cleared ones, and within each
									// group higher race ids come first. Example: 3 (cleared), 4
									// and 5 become 5, 4, 3.
									if(x.is_clear && !y.is_clear) return 1;
									else if(!x.is_clear && y.is_clear) return -1;
									else return y.race_id - x.race_id;
				                   });
			}

			if(raceType != MstRace.RACE_TYPE.TUTORIAL)
			{
				// The header fetched here must match the type startPhase set, RACE_SELECT or
				// RACE_SELECT_TUTORIAL.
				HeaderRaceSelect header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.RACE_SELECT) as HeaderRaceSelect;
				header.setRaceType(raceType, weekType);
			}
			else
			{
				HeaderRaceSelectTutorial header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.RACE_SELECT_TUTORIAL) as HeaderRaceSelectTutorial;
				header.init();
			}
			
			// ユーザレース情報（一部の情報のみ）を内部変数に保存.
			if(obj.response.ContainsKey("race_info"))
			{
				// Only these four keys are read, and any other key is ignored. Values are parsed
				// from their string form.
				IDictionary raceInfo = obj.response["race_info"] as IDictionary;
				foreach(string raceInfoKey in raceInfo.Keys)
				{
					object raceInfoValue = raceInfo[raceInfoKey];
					switch(raceInfoKey)
					{
					case "is_entry": isEventEntry = bool.Parse(raceInfoValue.ToString()); break;
					case "score": totalScore = int.Parse(raceInfoValue.ToString()); break;
					case "next_reward_text": nextRewardText = raceInfoValue.ToString(); break;
					case "info_target": infoTagetUrl = raceInfoValue.ToString(); break;
					}
				}
				
				// The event score is pushed to DataFrameCtrl only when the response has race_info.
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceTotalEventScore(totalScore); // 現在保持しているイベント総合力を更新しておく
			}
			
			// This releases the wait loop in startPhase.
			mStep = RACE_STEP.CREATE_RACE_LIST; // リスト作成へ.
		}
		else
		{
			// 通信エラー.
			mStep = RACE_STEP.RACE_ERROR;
			
			// The RACE_ERROR step already set ends startPhase early, and this dialog's button
			// leads to the RACE_ERROR_BT_NAME branch.
			mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
			OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mDialogIdx);
			okDialog.caption = nobj.head.err_title;
			okDialog.body = nobj.head.err_msg;
			
			okDialog.setCtrlTypeOkBt(0, RACE_ERROR_BT_NAME);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogIdx);
		}
	}

	/// <summary>
	/// レース開始に必要なポイント数を回復する処理API成功.
	/// </summary>
	void requestRaceRecoverRacePointSuccess(RequestBase nobj)
	{
		if(nobj.head.err_code == 0)
		{
			RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer(obj.response["player"] as IDictionary); // ユーザ情報更新（フレンド情報の初期化でレース時プレイヤー以外の情報はリセットされてしまうため）.
			// On success the phase changes straight to the friend list without resetting mStep.
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectFriendListPhase"); // フレンドリストへ.
		}
		else
		{
			// On failure the step returns to IDLE and an error dialog opens, closed through
			// bt_close_response_error.
			mStep = RACE_STEP.IDLE;
			mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
			OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mDialogIdx);
			okDialog.caption = nobj.head.err_title;
			okDialog.body = nobj.head.err_msg;
			okDialog.setCtrlTypeOkBt(0, "bt_close_response_error");
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogIdx);
		}
	}
	#endregion

	/// <summary>
	/// ステップ.
	/// </summary>
	enum RACE_STEP
	{
		IDLE = 0,
		REQUEST_USER_RACE,
		CREATE_RACE_LIST,
		/// <summary>
		/// RACE_ERROR makes startPhase stop waiting and finish without building the list.
		/// </summary>
		RACE_ERROR, // レースが無い、レース開催期間外、エントリーリクエストエラーなど
		REQUEST,
	}
}
