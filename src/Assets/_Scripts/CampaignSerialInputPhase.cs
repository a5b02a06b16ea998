/*
 * Runs the campaign serial-code screen as one phase of the home manager. initPhase collects the
 * slide tweens. startPhase fetches the banner file list from the server and waits for that request
 * before it builds the banner list and slides the UI in. exitPhase slides everything out, saves
 * local data and releases the banners. Button presses arrive in receiver as string keys. Sending a
 * code calls the server, whose callback either opens a completion dialog leading to
 * PresentListPhase or passes the error to requestFailure, and mIsSerialDisable carries a 'serial
 * nothing' result to the next error-dialog OK press.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignSerialInputPhase : BaseHomePhase {
	public const string PHASE_NAME = "CampaignSerialInputPhase";
	
	private List<BaseUiTween> mUiSlideList;

    private CampaignSerialBannerListCtrl mCampaignSerialBannerListCtrl;
    private CampaignSerialInputPanelCtrl mCampaignSerialInputPanelCtrl;
    private List<string> mBannerFileList;
    /// <summary>
    /// Event key bound to the OK button of the completion dialog; receiver matches it to close that
    /// dialog and move to PresentListPhase.
    /// </summary>
    private const string EVENT_BT_SERIAL_COMPLETE_OK = "CampaignSerialInputPhase_DialogSerialInputOk";
    /// <summary>
    /// Id of the currently registered completion dialog; it is -1 until the first successful send
    /// and is replaced each time a new dialog is registered.
    /// </summary>
    private int mSerialInputCompleteDialogId = -1;
    /// <summary>
    /// Event key swapped onto the error dialog's OK button when fetching serial data reports
    /// SERIAL_SERIAL_NOTHING, so that press leads to HomePhase.
    /// </summary>
    private const string DLG_BT_CODE_NOTHING_ERROR_OK = "code_nothing_error";
    /// <summary>
    /// Set when sending a code returns SERIAL_SERIAL_NOTHING; the next common-error OK press backs
    /// out of the phase and clears it.
    /// </summary>
    private bool mIsSerialDisable;

    private List<BaseUiTween> mBannerTweenList;

    /// <summary>
    /// 初期化。
    /// </summary>
    public override IEnumerator initPhase() {
        mUiSlideList = new List<BaseUiTween>();
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());
        // Drops every tween whose GameObject also carries a UiFade, including the UiFade itself,
        // so faded parts are not driven by the slide in and out below.
        mUiSlideList.RemoveAll(x => x.GetComponent<UiFade>());

        mCampaignSerialBannerListCtrl = this.gameObject.GetComponentInChildren<CampaignSerialBannerListCtrl>();
        mCampaignSerialInputPanelCtrl = this.gameObject.GetComponentInChildren<CampaignSerialInputPanelCtrl>();
        mBannerFileList = new List<string>();
        mBannerTweenList = new List<BaseUiTween>();

        yield return StartCoroutine(base.initPhase());
    }
	
    /// <summary>
    /// フェーズ開始。
    /// </summary>
	public override IEnumerator startPhase() {
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.SERIAL);
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();				// フッターは画面から見えないように移動。

        // CampaignSerialInputPhaseには元々CampaignSerialBannerCtrlを付属させていたけど、
        // 適正モノじゃなかったので差し替え、不要となったものを削除。
        var ctrlList = new List<CampaignSerialBannerCtrl>(this.gameObject.GetComponentsInChildren<CampaignSerialBannerCtrl>());
        foreach (var ctrl in ctrlList) {
            NGUITools.Destroy(ctrl.gameObject);
        }

        // The callback fills mBannerFileList; polling isRequestApi keeps the banner list from
        // being built before the request has finished.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.event_get_serial_data(requestEventGetSerialDataSuccess);
        while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
            yield return null;
        }
           
        mCampaignSerialInputPanelCtrl.init();

        // バナーリストコントローラ作成。
        yield return StartCoroutine(mCampaignSerialBannerListCtrl.init(mBannerFileList));

        // Tweens collected in initPhase may sit on objects destroyed above, and destroyed Unity
        // objects compare equal to null, so they are removed before playIn is called on them.
        mUiSlideList.RemoveAll(x => x == null);
        mUiSlideList.ForEach(x => x.playIn());
        // Waits until no tween in the list still reports isPlay, so every slide-in has finished
        // before the base startPhase runs.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0) {
            yield return null;
        }

        yield return StartCoroutine(base.startPhase());
	}
	
	/// <summary>
	/// フェーズ終了。
	/// </summary>
	public override IEnumerator exitPhase() {
        mUiSlideList.ForEach(x => x.playOut());
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();				// フッター出現。
        // Waits for both the slide-out and the footer's return before saving and releasing, so
        // nothing is torn down mid-animation.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
            yield return null;
        }

        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

        // バナーは全部除去。
        mCampaignSerialBannerListCtrl.release();

        yield return StartCoroutine(base.exitPhase());
	}

    /// <summary>
    /// 各受信ターン。
    /// </summary>
    public override IEnumerator receiver(GameObject obj) {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // ctrl.strVal is the event key of the pressed control; keys not listed here go to the base
        // receiver.
        switch (ctrl.strVal) {
            // ヘッダーフレーム戻る。
            case "HeaderFrame_EventButtonBack":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                manager.backPhase();
                break;

            // シリアル送信ボタン
            case "CampaignSerialInputPanelCtrl_EventButtonSend":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                SingletonMonoBehaviour<NetworkCtrl>.Instance.event_input_serial(requestEventInputSerialSuccess,
                    mCampaignSerialInputPanelCtrl.getInputSerial());

                break;

            // シリアル入力確認ダイアログOK
            case EVENT_BT_SERIAL_COMPLETE_OK:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSerialInputCompleteDialogId);
                while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
                    yield return null;
                }
                // The dialog is fully played out and released before the phase changes.
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSerialInputCompleteDialogId);
                
                manager.changePhase("PresentListPhase");

                break;

            // 通信エラーダイアログOK
            case DLG_BT_COMMON_ERROR_OK:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mCommonErrorDialogId);
                while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mCommonErrorDialogId)) {
                    yield return null;
                }
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mCommonErrorDialogId);

                // Only a send that came back as SERIAL_SERIAL_NOTHING leaves the phase here; other
                // errors keep the user on the input screen.
                if (mIsSerialDisable) {
                    manager.backPhase();
                    mIsSerialDisable = false;
                }
                break;
                
            // 通信エラーダイアログOK
            case DLG_BT_CODE_NOTHING_ERROR_OK:
                // Rewrites the key so the base receiver handles the press as a common-error OK,
                // then the phase moves to HomePhase.
                ctrl.strVal = DLG_BT_COMMON_ERROR_OK;
                yield return StartCoroutine(base.receiver(obj));
                manager.changePhase("HomePhase");
                break;


            default:
                yield return StartCoroutine(base.receiver(obj));
                break;
        }
    }

    /// <summary>
    /// Callback for sending a serial code. On success, the server's result_caption and
    /// result_message fill a fresh completion dialog. Any error goes to requestFailure, and
    /// SERIAL_SERIAL_NOTHING also marks the phase to back out once the error dialog is
    /// acknowledged.
    /// </summary>
    private void requestEventInputSerialSuccess(RequestBase nobj) {
        switch (nobj.head.err_code) {
            case Head.ERROR_CODE.NONE:
                RequestAPItoMSGP aObj = (RequestAPItoMSGP)nobj;
                string resultCaption = aObj.response["result_caption"].ToString();
                string resultMessage = aObj.response["result_message"].ToString();

                // The earlier completion dialog is released before a new one is registered, so the
                // stored id always names the dialog just shown.
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSerialInputCompleteDialogId);
                mSerialInputCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/SerialInputCompleteDialog");
                SerialInputCompleteDialog dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<SerialInputCompleteDialog>(mSerialInputCompleteDialogId);
                dlg.setLabelCaption(resultCaption);
                dlg.setLabelBody(resultMessage);
                // Button 0 sends EVENT_BT_SERIAL_COMPLETE_OK back to receiver.
                dlg.setCtrlTypeOkBt(0, EVENT_BT_SERIAL_COMPLETE_OK);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSerialInputCompleteDialogId);
                    
                break;

            case Head.ERROR_CODE.SERIAL_SERIAL_NOTHING:
                mIsSerialDisable = true;
                requestFailure(nobj);
                break;

            default:
                requestFailure(nobj);
                break;
        }
    }

    /// <summary>
    /// Callback for the banner request made in startPhase; on success it replaces mBannerFileList
    /// with the server's filename_list.
    /// </summary>
    private void requestEventGetSerialDataSuccess(RequestBase nobj) {
        switch (nobj.head.err_code) {
            case Head.ERROR_CODE.NONE:
                RequestAPItoMSGP aObj = (RequestAPItoMSGP)nobj;
                // The response must hold filename_list as a list whose items are strings, because
                // the loop casts each item to string. Clear keeps a repeated call from appending
                // to older names.
                IList list = aObj.response["filename_list"] as IList;
                mBannerFileList.Clear();

                foreach (string bannerFilename in list) {
                    mBannerFileList.Add(bannerFilename);
                }

                break;

            case Head.ERROR_CODE.SERIAL_SERIAL_NOTHING:

                requestFailure(nobj);

                // Reads the dialog under mCommonErrorDialogId right after requestFailure, relying
                // on it being an OkDialog. It rebinds that dialog's button 0 so the OK press
                // reaches the DLG_BT_CODE_NOTHING_ERROR_OK case.
                OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mCommonErrorDialogId);
                okDialog.setCtrlTypeOkBt(0, DLG_BT_CODE_NOTHING_ERROR_OK);
                break;

            default:
                requestFailure(nobj);
                break;
        }
    }
}
