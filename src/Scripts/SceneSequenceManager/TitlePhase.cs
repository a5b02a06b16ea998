/*
 * Runs the title screen as a per-frame step machine that logs the player in and prepares data
 * before leaving for the home scene or the tutorial. The phase methods set up widgets and dialogs,
 * and startPhase waits for the NoahCtrl connection before accepting a tap. A tap starts the chain:
 * server host lookup, device-id account check with optional data move or account creation, login,
 * master data hash check, download and read, asset pre-download, dialog DB and player data
 * loading, then GUID, goods list and tutorial setup. Network callbacks and button events in
 * receiver only change mStep, and Update acts on it the next frame. Every dialog goes through
 * playSlideDialog, which parks the machine in PLAY_ANIME_DIALOG until the animations end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitlePhase : BasePhase
{
	public const string PHASE_NAME = "TitlePhase";

	/// <summary>
	/// Most stages come in pairs: the *_INI step starts work once and moves to the plain step,
	/// which polls or waits for a callback or button event. The *_FAILED and *_SUCCESS steps are
	/// states where an OK dialog waits for its button.
	/// </summary>
	private enum STEP
	{
		WAIT = 0,
		TAP_WAIT,

		HOST_GET_INI,
		HOST_GET,
		HOST_GET_FAILED,

		ACCOUNT_EXISTS_INI,
		ACCOUNT_EXISTS,
		ACCOUNT_EXISTS_FAILED,

		ACCOUNT_MOVE_CONFIRM_DIALOG_INI,
		ACCOUNT_MOVE_CONFIRM_DIALOG,
		ACCOUNT_MOVE_SUCCESS_INI,
		ACCOUNT_MOVE_SUCCESS,
		ACCOUNT_MOVE_FAILED_INI,
		ACCOUNT_MOVE_FAILED,
		ACCOUNT_MOVE_INPUT_INI,
		ACCOUNT_MOVE_INPUT,

		ACCOUNT_CREATE_INI,
		ACCOUNT_CREATE,
		ACCOUNT_CREATE_SUCCESS_INI,
		ACCOUNT_CREATE_SUCCESS,
		ACCOUNT_CREATE_FAILED_INI,
		ACCOUNT_CREATE_FAILED,

		ACCOUNT_LOGIN_INI,
		ACCOUNT_LOGIN,

		MASTER_DATA_ALL_CHECK_INI,
		MASTER_DATA_ALL_CHECK,

		MASTER_DATA_CHECK_INI,
		MASTER_DATA_CHECK,

		MASTER_DATA_DOWNLOAD_INI,
		MASTER_DATA_DOWNLOAD,

		MASTER_DATA_READ_INI,
		MASTER_DATA_READ,
		MASTER_DATA_READ_FAILED,

		ASSET_DOWNLOAD_INI,
		ASSET_DOWNLOAD,

		DIALOG_DB_LOAD_INI,
		DIALOG_DB_LOAD,

		DATA_DOWNLOAD_INI,
		DATA_DOWNLOAD,

		REQUEST_USER_DATA_INI,
		REQUEST_USER_DATA,

		NOAH_GUID_INI,
		NOAH_GUID,

		PAYMENT_GET_LIST_INI,
		PAYMENT_GET_LIST,

		TUTORIAL_START_INI,
		TUTORIAL_START,

		CONFIRM_DOWNLOAD_WAIT,

		PLAY_ANIME_DIALOG,

		FINISH,
	}

	private STEP mStep = STEP.WAIT;
	/// <summary>
	/// Step to enter once the dialog animations started by playSlideDialog have finished.
	/// </summary>
	private STEP mDialogNextStep = STEP.WAIT;
	/// <summary>
	/// Index of a FrameWindow to show before moving on to mDialogNextStep, with mDialogNextCaption
	/// and mDialogNextBody as its text. -1 means none is queued.
	/// </summary>
	private int mDialogNextDialogIdx = -1;
	private string mDialogNextCaption = string.Empty;
	private string mDialogNextBody = string.Empty;
	/// <summary>
	/// Number of master data updates found by the check. It is the 100% mark for the master data
	/// progress bar.
	/// </summary>
	private int mMasterDataDownloadCnt = 0;
	/// <summary>
	/// BGM handle, or -1 while no BGM has been started. The `&lt; 0` checks use it so BGM01 is
	/// started once, whichever of three places gets there first.
	/// </summary>
	private int mBgmIdx = -1;

	private int mFrameDialogIdx = -1;
	private int mOkDialogIdx = -1;
	private int mYesNoDialogIdx = -1;
	private int mAccountMoveDialogIdx = -1;
	/// <summary>
	/// Indices returned by CommonUiDialogCtrl.registDialog in startPhase. They are used for every
	/// setDialog, playSlideDialog and getDialog call.
	/// </summary>
	private int mQuitConfitmDialogIdx = -1;

	/// <summary>
	/// Assets to fetch before leaving the title. mPreAssetDownloadCount counts entries finished,
	/// whether cached or downloaded, and mPreAssetDownloadRequestCount counts bundle loads still
	/// outstanding.
	/// </summary>
	private List<MstAssetVersion> mPreAssetVersionList = null;
	private int mPreAssetDownloadCount = 0;
	private int mPreAssetDownloadRequestCount = 0;

	private WidgetCollectionCtrl mWidgetCtrl = null;
	/// <summary>
	/// Error texts kept from a failed move or create response, so that the matching *_FAILED_INI
	/// step can show them in the OK dialog.
	/// </summary>
	private string mResponseErrTitle;
	private string mResponseErrMsg;

	/// <summary>
	/// Base status text. Update appends the animated dots to it every frame, and an empty value
	/// clears the label.
	/// </summary>
	private string mMessage;

	/// <summary>
	/// Resets all state so that entering the phase again starts clean. It hides the progress
	/// slider, the cover sprite and the warning label, then waits for the fade effect to finish
	/// before reporting init done.
	/// </summary>
	public override IEnumerator initPhase()
	{
		//Partytrack計測開始
		Partytrack.start (0, "PARTYTRACK_APP_KEY");

		mStep = STEP.WAIT;
		mDialogNextStep = STEP.WAIT;
		mDialogNextDialogIdx = -1;
		mDialogNextCaption = string.Empty;
		mDialogNextBody = string.Empty;
		mMasterDataDownloadCnt = 0;
		mBgmIdx = -1;

		mFrameDialogIdx = -1;
		mOkDialogIdx = -1;
		mYesNoDialogIdx = -1;
		mAccountMoveDialogIdx = -1;
		mQuitConfitmDialogIdx = -1;

		mPreAssetVersionList = null;
		mPreAssetDownloadCount = 0;
		mPreAssetDownloadRequestCount = 0;

		mWidgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		mWidgetCtrl.scanWidgets (gameObject);

		NGUITools.SetActive(mWidgetCtrl.getSlider("slider_download").gameObject, false);

		UISprite sprite_cover = mWidgetCtrl.getSprite("sprite_cover");
		// Moving the cover two screen widths to the right puts it off screen. It is brought back
		// at localPosition zero when the screen is tapped.
		sprite_cover.transform.localPosition = Vector3.right * AspectUtility.screenWidth * 2;

		GameObject label_warning = Util.findChildRecursion(transform, "label_warning");
		NGUITools.SetActive(label_warning, false);

		mMessage = string.Empty;


		while (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFadeOut) {
			yield return null;
		}

		isFinishInit = true;

		yield break;
	}

	/// <summary>
	/// Resets the title widgets and registers the dialogs used by the flow. It then waits for the
	/// NoahCtrl connection to succeed or fail, and only after that enters TAP_WAIT, so taps before
	/// then are ignored.
	/// </summary>
	public override IEnumerator startPhase()
	{
		UISlider slider_download = mWidgetCtrl.getSlider("slider_download");
		slider_download.sliderValue = 0.0f;
		NGUITools.SetActive(slider_download.gameObject, false);

		UISprite sprite_cover = mWidgetCtrl.getSprite("sprite_cover");
		sprite_cover.transform.localPosition = Vector3.right * AspectUtility.screenWidth * 2;

		UISprite sprite_start = mWidgetCtrl.getSprite("sprite_start");
		NGUITools.SetActive(sprite_start.gameObject, true);

		setMessage (string.Empty);

		mFrameDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(FrameWindow.PREFAB_PATH);
		mYesNoDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");
		mOkDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		mAccountMoveDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Title/Dialog/AccountMoveDialog");
		mQuitConfitmDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");

		// Turns off the network loading animation while on this screen. exitPhase turns it back
		// on.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.isViewLoadAnime = false;

		yield return StartCoroutine(connectNoah());

		isFinishEntryAnime = true;

		SingletonMonoBehaviour<SoundCtrl>.Instance.stopBgm();


		// BGM starts here only when DataFrameCtrl is busy and master data reading has not failed.
		// Otherwise it starts later, in ASSET_DOWNLOAD_INI or when the BGM bundle arrives.
		if ((SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec == true) &&
		    (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isMstDataReadFailed == false)) {
			mBgmIdx = SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm (SoundDefine.SOUND_ID.BGM01, true);
		}

		mStep = STEP.TAP_WAIT;

		yield break;
	}

	/// <summary>
	/// Hides the banner if connected, and plays out the four flow dialogs. It waits until no dialog
	/// is animating before releasing them, because releasing during the animation would pull the
	/// dialog from under it.
	/// </summary>
	public override IEnumerator exitPhase()
	{
		if (SingletonMonoBehaviour<NoahCtrl>.Instance.isConnected == true) {
			SingletonMonoBehaviour<NoahCtrl>.Instance.setShowBanner(false);
		}

		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mFrameDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOkDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mAccountMoveDialogIdx);

		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
			yield return null;
		}

		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mFrameDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mYesNoDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOkDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mAccountMoveDialogIdx);

		SingletonMonoBehaviour<NetworkCtrl>.Instance.isViewLoadAnime = true;

		isFinishEntryAnime = true;

		yield break;
	}

	// Update is called once per frame
	private void Update()
	{
		// Adds four dot characters to any non-empty message. The visible count cycles 0 to 3 every
		// 40 frames, and the rest are drawn in black markup, so the label width stays fixed.
		// Example: frameCount 57 gives 57 % 40 = 17, then 17 / 10 = 1, so one plain dot and three
		// black ones.
		string message = mMessage;
		if (string.IsNullOrEmpty(mMessage) == false) {
			int dotCnt =  (Time.frameCount % 40) / 10;
			for (int i = 0; i < dotCnt; ++i) {
				message = string.Format ("{0}.", message);
			}

			for (int i = dotCnt; i < 4; ++i) {
				message = string.Format ("{0}[000000].[-]", message);
			}
		}

		setMessage (message);

		// Each *_INI case sets mStep before it sends its request. A callback that sets a later
		// step therefore overwrites it, and a request is never sent twice.
		switch (mStep) {

		case STEP.HOST_GET_INI:
			mStep = STEP.HOST_GET;
			requestHostGetUrl ();             // サーバー情報要求
			break;

		case STEP.ACCOUNT_EXISTS_INI:
			mStep = STEP.ACCOUNT_EXISTS;

			// A saved device id means the account already exists, so the id is set and login
			// starts directly. Without one, a new id is requested from the server, and the player
			// is then asked about moving old data.
			bool isLocalDataLoadSuccess = SingletonMonoBehaviour<DataFrameCtrl>.Instance.loadLocalData ();
			if (isLocalDataLoadSuccess == true &&
			    string.IsNullOrEmpty(SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.deviceId) == false) {
				mStep = STEP.ACCOUNT_LOGIN_INI;
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setDeviceId (SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.deviceId);
				mMessage = "ログイン中";
			} else {
				requestAccountGetUniqueId ();             // アカウント情報要求
			}
			break;

		case STEP.ACCOUNT_MOVE_CONFIRM_DIALOG_INI:
			setDialog (mYesNoDialogIdx, "データのお引越し", "プレイデータが見つかりませんでした\n以前のプレイデータを引き継ぎますか？");
			// The yes/no dialog waits in ACCOUNT_MOVE_CONFIRM_DIALOG. From there receiver sends
			// "yes" to code input and "no" to account creation.
			playSlideDialog (mYesNoDialogIdx, false, STEP.ACCOUNT_MOVE_CONFIRM_DIALOG);
			break;

		case STEP.ACCOUNT_MOVE_INPUT_INI:
			AccountMoveDialog accountMoveDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<AccountMoveDialog> (mAccountMoveDialogIdx);
			// The move dialog is re-initialised each time it opens, including after a failed move
			// sends the player back here.
			accountMoveDialog.init ();

			playSlideDialog (mAccountMoveDialogIdx, false, STEP.ACCOUNT_MOVE_INPUT);
			break;

		case STEP.ACCOUNT_MOVE_SUCCESS_INI:
			setDialog (mOkDialogIdx, "データのお引越し", "プレイデータの引き継ぎが完了しました");
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_MOVE_SUCCESS);
			break;

		case STEP.ACCOUNT_MOVE_FAILED_INI:
			setDialog (mOkDialogIdx, mResponseErrTitle, mResponseErrMsg);
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_MOVE_FAILED);
			break;

		case STEP.ACCOUNT_CREATE_INI:
			mStep = STEP.ACCOUNT_CREATE;
			requestAccountCreate ();
			break;

		case STEP.ACCOUNT_CREATE_SUCCESS_INI:
			setDialog (mOkDialogIdx, "アカウント", "新規プレイデータを作成しました");
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_CREATE_SUCCESS);
			break;

		case STEP.ACCOUNT_CREATE_FAILED_INI:
			setDialog (mOkDialogIdx, mResponseErrTitle, mResponseErrMsg);
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_CREATE_FAILED);
			break;

		case STEP.ACCOUNT_LOGIN_INI:
			mStep = STEP.ACCOUNT_LOGIN;
			requestAccountLogin ();             // アカウントログイン
			break;

		case STEP.MASTER_DATA_ALL_CHECK_INI:
			mStep = STEP.MASTER_DATA_ALL_CHECK;
			requestMasterDataAllHashGet ();             // マスターデータハッシュ取得
			break;

		case STEP.MASTER_DATA_CHECK_INI:
			mStep = STEP.MASTER_DATA_CHECK;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startCheckMstData();
			break;

		case STEP.MASTER_DATA_CHECK:
			// Waits for DataFrameCtrl to finish the check. A positive update count, for example 8,
			// is stored as the bar maximum and a download starts. Zero skips straight to reading
			// the local master data.
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec == false)
			{
				int prog_count = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getUpdateCount();
				if (0 < prog_count) {
					mMasterDataDownloadCnt = prog_count;
					mMessage = "ロード中";
					mStep = STEP.MASTER_DATA_DOWNLOAD_INI;
				} else {
					mStep = STEP.MASTER_DATA_READ_INI;
				}
			}
			break;

		case STEP.MASTER_DATA_DOWNLOAD_INI:
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startDownloadMstData ();
			NGUITools.SetActive(mWidgetCtrl.getSlider("slider_download").gameObject, true);
			// The bar starts at 0 of 1 because the remaining count is not yet known to be
			// decreasing.
			setDownloadProgress (0, 1);

			mStep = STEP.MASTER_DATA_DOWNLOAD;
			break;

		case STEP.MASTER_DATA_DOWNLOAD:
			// Progress is the finished share of the starting count. Example: max 8 with 3 still to
			// update gives now 5, and 5/8 shows as about 63%. When DataFrameCtrl goes idle the bar
			// is set full and reading starts.
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isMstDataRequesting == true &&
			    0 < SingletonMonoBehaviour<DataFrameCtrl>.Instance.getUpdateCount()) {
				int max = mMasterDataDownloadCnt;
				int now = max - SingletonMonoBehaviour<DataFrameCtrl>.Instance.getUpdateCount();
				setDownloadProgress (now, max);
			}

			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec == false) {
				setDownloadProgress (1, 1);
				mStep = STEP.MASTER_DATA_READ_INI;
			}
			break;

		case STEP.MASTER_DATA_READ_INI:
			mStep = STEP.MASTER_DATA_READ;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startReadMstData();
			break;

		case STEP.MASTER_DATA_READ:
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec == false)
			{
				// On a read failure the OK dialog ends in MASTER_DATA_READ_FAILED, and its OK
				// button restarts from the hash request in MASTER_DATA_ALL_CHECK_INI.
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isMstDataReadFailed == true) {
					setDialog (mOkDialogIdx, "ゲームデータ", "ゲームデータの読み込みに失敗しました");
					playSlideDialog (mOkDialogIdx, false, STEP.MASTER_DATA_READ_FAILED);
				} else {
					mStep = STEP.ASSET_DOWNLOAD_INI;
				}
			}
			break;

		case STEP.ASSET_DOWNLOAD_INI:
			mPreAssetVersionList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstAssetVersionAll.getPreDownloadAssetVersion();
			mPreAssetDownloadCount = 0;
			mPreAssetDownloadRequestCount = 0;


			bool isNeedDownload = false;
			// Scans for the first asset whose version is not in the cache. If every entry is
			// cached, the download step and the progress bar are skipped.
			for (int idx = 0, cnt = mPreAssetVersionList.Count; idx < cnt; ++idx) {
				MstAssetVersion mstAssetVersion = mPreAssetVersionList [idx];
				string assetPath = NetworkCtrl.getAssetUrl (mstAssetVersion.filename);
				if (Caching.IsVersionCached (assetPath, mstAssetVersion.version) == false) {
					isNeedDownload = true;
					break;
				}
			}

			if (isNeedDownload == true) {
				NGUITools.SetActive(mWidgetCtrl.getSlider("slider_download").gameObject, true);
				mMessage = "ダウンロード中";
				mStep = STEP.ASSET_DOWNLOAD;
			} else {
				mStep = STEP.DIALOG_DB_LOAD_INI;
			}
			if(mBgmIdx < 0)
			{
				mBgmIdx = SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM01, true);
			}
			break;

		case STEP.ASSET_DOWNLOAD:

			// Downloads in batches of up to three. A new batch starts only when no request is
			// outstanding, so mPreAssetDownloadCount is then the index of the first unhandled
			// entry. Example with 5 entries: entries 0 to 2 are checked, cached entry 0 adds 1 to
			// the count, entries 1 and 2 are requested; after their callbacks the count is 3 and
			// the next batch checks 3 and 4.
			bool isSetDownloadProgressNow = false;
			if (mPreAssetDownloadCount < mPreAssetVersionList.Count &&
			    mPreAssetDownloadRequestCount == 0) {

				// loadIdx is fixed before the loop because cached entries raise
				// mPreAssetDownloadCount inside it, and the window must not shift.
				int loadIdx = mPreAssetDownloadCount;
				for (int idx = 0; idx < 3; ++idx) {
					if (loadIdx + idx >= mPreAssetVersionList.Count) {
						break;
					}

					int mstAssetIdx = loadIdx + idx;
					MstAssetVersion mstAssetVersion = mPreAssetVersionList [mstAssetIdx];
					string assetPath = NetworkCtrl.getAssetUrl (mstAssetVersion.filename);

					if (Caching.IsVersionCached (assetPath, mstAssetVersion.version) == false) {
						SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle (requestAssetBundleSuccess,
						                                                            mstAssetVersion.filename,
						                                                            true, true);
						mPreAssetDownloadRequestCount++;
					} else {
						mPreAssetDownloadCount++;
					}
				}

				isSetDownloadProgressNow = true;

			} else if (mPreAssetDownloadRequestCount == 0) {
				setDownloadProgress (1, 1);
				mStep = STEP.DIALOG_DB_LOAD_INI;

			} else {
				isSetDownloadProgressNow = true;
			}

			// max is the list size, which is at least 1 here because this step is entered only
			// when some entry needs downloading.
			if (isSetDownloadProgressNow == true) {
				int now = mPreAssetDownloadCount;
				int max = mPreAssetVersionList.Count;
				setDownloadProgress (now, max);
			}
			break;

		case STEP.DIALOG_DB_LOAD_INI:
			NGUITools.SetActive(mWidgetCtrl.getSlider("slider_download").gameObject, false);
			mMessage = "ロード中";

			// Saves local data before going on, so that it is stored whichever account path led
			// here.
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save ();

			SingletonMonoBehaviour<DataFrameCtrl>.Instance.loadDialogDb ();
			mStep = STEP.DIALOG_DB_LOAD;
			break;

		case STEP.DIALOG_DB_LOAD:
			// The dialog DB load is done once AssetCtrl reports no asset loading.
			if (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == false) {
				mStep = STEP.REQUEST_USER_DATA_INI;
			}
			break;

		case STEP.REQUEST_USER_DATA_INI:
			// The player, card list, deck and friend requests are all started together. The next
			// step waits until DataFrameCtrl is idle and no asset is loading.
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestPlayerData ();

			// カード一覧情報取得
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestGetCardList ();

			// デッキ情報取得
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestDeckData ();

			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestGetFriendList ();

			mStep = STEP.REQUEST_USER_DATA;
			break;

		case STEP.REQUEST_USER_DATA:
			if ((SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec == false) &&
			    (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset () == false)){
				mStep = STEP.NOAH_GUID_INI;
			}
			break;

		case STEP.NOAH_GUID_INI:
			// When the connection made in startPhase failed, the GUID step is skipped and the flow
			// goes straight on to the goods list.
			if (SingletonMonoBehaviour<NoahCtrl>.Instance.isConnectFailed == true) {
				mStep = STEP.PAYMENT_GET_LIST_INI;
			} else {
				mStep = STEP.NOAH_GUID;
				SingletonMonoBehaviour<NoahCtrl>.Instance.setGUID(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.user_id);
			}
			break;

		case STEP.NOAH_GUID:
			if (SingletonMonoBehaviour<NoahCtrl>.Instance.isSetupGUID == true) {
				mStep = STEP.PAYMENT_GET_LIST_INI;
			}
			break;

		case STEP.PAYMENT_GET_LIST_INI:
			SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.getGoodsList();
			mStep = STEP.PAYMENT_GET_LIST;
			break;

		case STEP.PAYMENT_GET_LIST:
			if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misProccessing == false) {
				mStep = STEP.TUTORIAL_START_INI;
			}
			break;

		case STEP.TUTORIAL_START_INI:
			// A player who has finished the tutorial goes straight to FINISH. Otherwise the
			// tutorial data is initialised, and FINISH waits for TutorialCtrl.isInit.
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.is_tutorial_finish == true) {
				// チュートリアル完了済み
				mStep = STEP.FINISH;
			} else {
				// チュートリアル未完了
				mStep = STEP.TUTORIAL_START;

				// チュートリアルデータ初期化
				SingletonMonoBehaviour<TutorialCtrl>.Instance.initTutorial();
			}
			break;

		case STEP.TUTORIAL_START:
			if (SingletonMonoBehaviour<TutorialCtrl>.Instance.isInit == true) {
				mStep = STEP.FINISH;
			}
			break;

		case STEP.PLAY_ANIME_DIALOG:
			{
				FrameWindow frameWindow = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mFrameDialogIdx);
				YesNoDialog yesNoDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoDialog>(mYesNoDialogIdx);
				OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mOkDialogIdx);
				AccountMoveDialog accountMoveDlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<AccountMoveDialog>(mAccountMoveDialogIdx);
				// Waits until none of the four dialogs is animating. A queued FrameWindow is then
				// shown first and the check runs again on a later frame. Otherwise the machine
				// moves to the step stored by playSlideDialog.
				if (yesNoDialog.isPlay == false && okDialog.isPlay == false && accountMoveDlg.isPlay == false && frameWindow.isPlay == false) {
					if (mDialogNextDialogIdx != -1)
					{
						FrameWindow nextFrame = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mDialogNextDialogIdx);
						nextFrame.caption = mDialogNextCaption;
						nextFrame.body = mDialogNextBody;
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogNextDialogIdx, true);
						mDialogNextDialogIdx = -1;
					} else {
						mStep = mDialogNextStep;
					}
				}
			}
			break;

		case STEP.FINISH:
			// Fades out and leaves: to the home scene if the tutorial is done, otherwise into the
			// tutorial at the saved index with the tutorial deck. Setting WAIT afterwards makes
			// this run only once.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut ();

			// HOMEシーンへ
			if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.is_tutorial_finish){
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene (HomeManager.SCENE_NAME);
			}else{
				// チュートリアル情報セット
				SingletonMonoBehaviour<TutorialCtrl>.Instance.startTutorial ();

				// チュートリアルindex
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.tutorial_idx;

				// 適用デッキ設定
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx(SingletonMonoBehaviour<TutorialCtrl>.Instance.userDeckIdx);

				SingletonMonoBehaviour<TutorialCtrl>.Instance.changeNextPhase();
			}

			mStep = STEP.WAIT;
			break;

		}
	}

	/// <summary>
	/// Maps a button's string value to a step change, but only in the step where that button is
	/// expected, so stray or repeated presses do nothing. Every event is then passed on to the base
	/// class.
	/// </summary>
	public override void receiver (GameObject obj)
	{
		CtrlObject ctrlObj = obj.GetComponent<CtrlObject>();

		if ("tapScreen".Equals (ctrlObj.strVal) == true) {
			{
				if (mStep == STEP.TAP_WAIT) {
					UISprite sprite_cover = mWidgetCtrl.getSprite ("sprite_cover");
					// The tap brings the cover back on screen, hides the start prompt, shows the
					// warning and starts the host lookup.
					sprite_cover.transform.localPosition = Vector3.zero;

					UISprite sprite_start = mWidgetCtrl.getSprite("sprite_start");
					NGUITools.SetActive(sprite_start.gameObject, false);

					GameObject label_warning = Util.findChildRecursion(transform, "label_warning");
					NGUITools.SetActive(label_warning, true);

					mStep = STEP.HOST_GET_INI;
				}
			}
		} else if ("dlg_bt_yes".Equals (ctrlObj.strVal) == true) {
			if (mStep == STEP.ACCOUNT_MOVE_CONFIRM_DIALOG) {
				playSlideDialog (mYesNoDialogIdx, true, STEP.ACCOUNT_MOVE_INPUT_INI);
			}
		} else if ("dlg_bt_no".Equals (ctrlObj.strVal) == true) {
			if (mStep == STEP.ACCOUNT_MOVE_CONFIRM_DIALOG) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_CREATE_INI);
			} else if (mStep == STEP.ACCOUNT_MOVE_INPUT) {
				playSlideDialog (mAccountMoveDialogIdx, true, STEP.ACCOUNT_MOVE_CONFIRM_DIALOG_INI);
			}
		} else if ("dlg_bt_ok".Equals (ctrlObj.strVal) == true) {
			// OK on an error or result dialog plays it out, then moves on. Host and account
			// failures retry their request, create and move success go to login, move failure
			// reopens code input, create failure goes back to the move question, and master data
			// failure retries the hash request.
			if (mStep == STEP.HOST_GET_FAILED) {
				playSlideDialog (mOkDialogIdx, true, STEP.HOST_GET_INI);
			} else if (mStep == STEP.ACCOUNT_EXISTS_FAILED) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_EXISTS_INI);
			} else if (mStep == STEP.ACCOUNT_CREATE) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_LOGIN_INI);
			} else if (mStep == STEP.CONFIRM_DOWNLOAD_WAIT) {
				playSlideDialog (mOkDialogIdx, true, STEP.MASTER_DATA_DOWNLOAD_INI);
			} else if (mStep == STEP.ACCOUNT_CREATE_SUCCESS) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_LOGIN_INI);
			} else if (mStep == STEP.ACCOUNT_MOVE_SUCCESS) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_LOGIN_INI);
			} else if (mStep == STEP.ACCOUNT_MOVE_FAILED) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_MOVE_INPUT_INI);
			} else if (mStep == STEP.ACCOUNT_CREATE_FAILED) {
				playSlideDialog (mOkDialogIdx, true, STEP.ACCOUNT_MOVE_CONFIRM_DIALOG_INI);
			} else if (mStep == STEP.MASTER_DATA_READ_FAILED) {
				playSlideDialog (mOkDialogIdx, true, STEP.MASTER_DATA_ALL_CHECK_INI);
			}
		} else if ("TakeoverCodeInputPanelCtrl_EventButtonOk".Equals (ctrlObj.strVal) == true) {
			// The code input's OK sends the move request only while the input dialog is waiting,
			// so the request is not sent from any other step.
			if (mStep == STEP.ACCOUNT_MOVE_INPUT) {
				requestAccountMove ();
			}
		}
		base.receiver(obj);
	}

	/// <summary>
	/// Sets the caption and body of a dialog. It must be called before playSlideDialog opens the
	/// dialog.
	/// </summary>
	private void setDialog(int dialog_idx, string caption, string body)
	{
		FrameWindow frameWindow = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(dialog_idx);
		frameWindow.caption = caption;
		frameWindow.body = body;
	}

	/// <summary>
	/// Starts the dialog's in or out animation and parks the machine in PLAY_ANIME_DIALOG. The next
	/// step only takes effect once all animations end. The dialog buttons in receiver are keyed to
	/// the step passed here.
	/// </summary>
	private void playSlideDialog(int dialog_idx, bool is_out, STEP next_step)
	{
		if (is_out == true) {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog (dialog_idx);
		} else {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog (dialog_idx, true);
		}

		mDialogNextStep = next_step;
		mStep = STEP.PLAY_ANIME_DIALOG;
	}

	private void setMessage(string message)
	{
		mWidgetCtrl.setLabel("label_message", message);
	}

	/// <summary>
	/// Clamps now/max to 0..1 for the slider and shows it as a whole percent in the label. Example:
	/// 2 of 3 gives 0.667, shown as about 67%.
	/// </summary>
	private void setDownloadProgress(int now, int max)
	{
		float progress = Mathf.Clamp01 (((float) now) / ((float) max));
		mWidgetCtrl.setSlider ("slider_download", progress);
		mWidgetCtrl.setLabel ("label_download_progress", progress.ToString ("P0"));
	}

	/// <summary>
	/// Polls once per frame after connect until NoahCtrl reports success or failure. The banner is
	/// shown only on success.
	/// </summary>
	private IEnumerator connectNoah()
	{
		SingletonMonoBehaviour<NoahCtrl>.Instance.connect ();

		while (true) {
			if (SingletonMonoBehaviour<NoahCtrl>.Instance.isConnected == true) {
				SingletonMonoBehaviour<NoahCtrl>.Instance.setShowBanner(true);
				break;
			} else if (SingletonMonoBehaviour<NoahCtrl>.Instance.isConnectFailed == true) {
				break;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Copies the in-memory device id into local data and saves it. It is called only after a
	/// create or move succeeds, so a device id from the server is not saved unless it was
	/// registered.
	/// </summary>
	private bool saveDeviceId()
	{
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.deviceId = SingletonMonoBehaviour<DataFrameCtrl>.Instance.deviceId;
		bool result = SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save ();
		return result;
	}

	//
	// サーバー情報要求
	//
	private void requestHostGetUrl()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.host_get_url (requestHostGetUrlSuccess);
	}

	//
	// アカウント情報要求
	//
	private void requestAccountGetUniqueId()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.account_get_unique_id (requestAccountGetUniqueIdSuccess);
	}
	
	//
	// アカウント作成
	//
	private void requestAccountCreate()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.account_create(SingletonMonoBehaviour<DataFrameCtrl>.Instance.deviceId, requestAccountCreateSuccess);
	}
	
	//
	// アカウントログイン
	//
	private void requestAccountLogin()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.account_login (SingletonMonoBehaviour<DataFrameCtrl>.Instance.deviceId, requestAccountLoginSuccess);
	}
	
	//
	// アカウント引継ぎ
	//
	private void requestAccountMove()
	{
		AccountMoveDialog accountMoveDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<AccountMoveDialog>(mAccountMoveDialogIdx);
		// Sends the user id and password typed into the move dialog, together with this device's
		// id.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.account_move (accountMoveDialog.userId, accountMoveDialog.password, 
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.deviceId, requestAccountMoveSuccess);
	}
	
	//
	// マスターデータハッシュ取得
	//
	private void requestMasterDataAllHashGet()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.master_data_all_hash_get (requestMasterDataAllHashGetSuccess);
	}
	//
	// サーバー情報要求完了
	//
	void requestHostGetUrlSuccess( RequestBase nobj )
	{
		// On success, stores the web and asset server URLs from the response before the account
		// check, since later requests depend on them. On failure, shows the server's error in an
		// OK dialog whose OK button retries.
		if( nobj.head.err_code == Head.ERROR_CODE.NONE )
		{
			RequestAPItoMSGP msgp = (RequestAPItoMSGP)nobj;

			Config.setHostUrl(msgp.response["web_server_url"].ToString(), msgp.response["asset_server_url"].ToString());

			// DeviceIdチェックへ進む
			mStep = STEP.ACCOUNT_EXISTS_INI;
		}
		else
		{
			setDialog (mOkDialogIdx, nobj.head.err_title, nobj.head.err_msg);
			playSlideDialog (mOkDialogIdx, false, STEP.HOST_GET_FAILED);
		}
	}

	//
	// アカウント情報要求完了
	//
	void requestAccountGetUniqueIdSuccess( RequestBase nobj )
	{
		if( nobj.head.err_code == Head.ERROR_CODE.NONE )
		{
			RequestAPItoMSGP msgp = (RequestAPItoMSGP)nobj;

			// The id from the server becomes the current device id in memory only. The player is
			// then asked whether to move existing data before an account is created with it.
			string deviceId = string.Format("{0}", msgp.response["device_id"]);
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.setDeviceId(deviceId);

			mStep = STEP.ACCOUNT_MOVE_CONFIRM_DIALOG_INI;
		}
		else
		{
			setDialog (mOkDialogIdx, nobj.head.err_title, nobj.head.err_msg);
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_EXISTS_FAILED);
		}
	}

	//
	// アカウント引継ぎ情報要求
	//
	void requestAccountMoveSuccess( RequestBase nobj )
	{
		if( nobj.head.err_code == Head.ERROR_CODE.NONE )
		{
			// A move from this device succeeded, so the device id is saved for later logins. On
			// error the texts are kept, and ACCOUNT_MOVE_FAILED_INI shows them after the move
			// dialog has closed.
			saveDeviceId();
			playSlideDialog (mAccountMoveDialogIdx, true, STEP.ACCOUNT_MOVE_SUCCESS_INI);
		}
		else
		{
			mResponseErrTitle = nobj.head.err_title;
			mResponseErrMsg = nobj.head.err_msg;
			playSlideDialog (mAccountMoveDialogIdx, true, STEP.ACCOUNT_MOVE_FAILED_INI);
		}
	}

	//
	// アカウント作成情報要求
	//
	void requestAccountCreateSuccess( RequestBase nobj )
	{
		if( nobj.head.err_code == Head.ERROR_CODE.NONE )
		{
			saveDeviceId();
			// On success the yes/no dialog is played out before the success message. On failure
			// the step is set directly, and the error dialog built in ACCOUNT_CREATE_FAILED_INI
			// leads back to the move question.
			playSlideDialog (mYesNoDialogIdx, true, STEP.ACCOUNT_CREATE_SUCCESS_INI);
		}
		else
		{
			mResponseErrTitle = nobj.head.err_title;
			mResponseErrMsg = nobj.head.err_msg;
			mStep = STEP.ACCOUNT_CREATE_FAILED_INI;
		}
	}


	//
	// アカウントログイン完了
	//
	void requestAccountLoginSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP msgp = (RequestAPItoMSGP)nobj;

		// If the server does not know the saved account, the stored id is cleared and saved.
		// ACCOUNT_EXISTS_INI then finds no id and asks the server for a new one.
		if (msgp.head.err_code == Head.ERROR_CODE.ACCOUNT_NOT_EXSITS) {
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.deviceId = string.Empty;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

			playSlideDialog(mFrameDialogIdx, true, STEP.ACCOUNT_EXISTS_INI);
		} else if (msgp.head.err_code != Head.ERROR_CODE.NONE) {
			setDialog (mOkDialogIdx, msgp.head.err_title, msgp.head.err_msg);
			playSlideDialog (mOkDialogIdx, false, STEP.ACCOUNT_EXISTS_FAILED);
		} else {

			// The session id from the login response is stored in NetworkCtrl.sessionId.
			NetworkCtrl.sessionId = string.Format ("{0}", msgp.response ["session_id"]);

			// マスターデータチェックへ進む
			mMessage = "初期化中";

			mStep = STEP.MASTER_DATA_ALL_CHECK_INI;
		}
	}

	//
	// マスターデータハッシュ取得完了
	//
	void requestMasterDataAllHashGetSuccess( RequestBase nobj )
	{
		if (nobj.head.err_code != Head.ERROR_CODE.NONE) {
			setDialog (mOkDialogIdx, nobj.head.err_title, nobj.head.err_msg);
			playSlideDialog (mOkDialogIdx, false, STEP.MASTER_DATA_READ_FAILED);
			return;
		}

		RequestAPItoMSGP msgp = (RequestAPItoMSGP)nobj;

		// The server hash is stored in local data before MASTER_DATA_CHECK_INI starts the check in
		// DataFrameCtrl.
		string hash = string.Format ("{0}", msgp.response ["hash"]);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.masterDataManageHash = hash;

		mStep = STEP.MASTER_DATA_CHECK_INI;
	}

	/// <summary>
	/// Called once per requested bundle. It removes itself from the asset's callbacks so the same
	/// load is not counted twice. It starts BGM early if the BGM bundle arrives before BGM has been
	/// started, and unloads the bundle, since this step only fills the cache.
	/// </summary>
	private void requestAssetBundleSuccess(AssetData asset)
	{
		// リクエスト通知先を外す
		asset.callbackSuccess -= requestAssetBundleSuccess;

		if (asset.fileName.Equals(SoundDefine.getSoundName(SoundDefine.SOUND_ID.BGM01)) == true && mBgmIdx < 0) {
			mBgmIdx = SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM01, true);
		}

		// アンロードして問題ないようにメモリから参照を無くす
		SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle(asset);

		// Moves one request from outstanding to finished. When the outstanding count reaches zero,
		// ASSET_DOWNLOAD can start the next batch.
		mPreAssetDownloadCount++;
		mPreAssetDownloadRequestCount--;
	}
}
