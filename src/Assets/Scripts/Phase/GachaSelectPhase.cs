/*
 * Runs the gacha selection screen as a phase. It fetches the gacha list from the server, shows it
 * as banner pages with an info panel and a pager, and carries a play request through to the effect
 * phase. receiver reacts to button events by name: free and friend-point gachas are requested at
 * once, while ticket and purchase gachas show a confirm dialog first. A store purchase passes
 * through a server purchase check, the store purchase, a paid play request and item consumption
 * before the phase changes. mPlayingGacha holds the gacha in progress, and a new play starts only
 * while it is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ：ガチャ選択フェーズ
/// </summary>
public class GachaSelectPhase : BaseHomePhase {
    /// <summary>
    /// フェーズ名
    /// </summary>
    public const string PHASE_NAME = "GachaSelectPhase";

    /// <summary>
    /// 支払い方法
    /// </summary>
    public enum EXCHANGE_ITEM {
        /// <summary>
        /// NO_USE is sent for free, friend-point and store-paid plays, and USE only when the
        /// confirm dialog's ticket button is pressed.
        /// </summary>
        NO_USE,
        USE, // チケット
    }

    /// <summary>
    /// These tweens slide in on start and out on exit. Tweens inside the info panel are removed in
    /// initPhase and are driven instead by the panel's own playInBottomPanel and playOutAll calls.
    /// </summary>
    List<BaseUiTween> mUiSlideList;
	PagerPanelCtrl mPagerPanelCtrl;

    /// <summary>
    /// Static fields, replaced on every successful list or play response.
    /// </summary>
    static public List<Gacha> gachaList;
    static public GachaGroup gachaGroup=null;
    GachaBannerPanelListCtrl mGachaBannerPanelListCtrl;
    GachaSelectInfoPanelCtrl mGachaSelectInfoPanelCtrl;

    /// <summary>
    /// Page last shown. -1 makes the first Update after the entry animation refresh the bottom
    /// panel and pager, unless pageIdx is also -1.
    /// </summary>
    int mPageIdx = -1;

    int mGachaPlayConfirmDialogId;
    int mPaymentDialogId;
    int mPaymentNotSupportDialogId;
    int mPaymentRetryDialogId;

    /// <summary>
    /// Gacha currently being played. While it is non-null, the play button does nothing.
    /// </summary>
    Gacha mPlayingGacha;
    /// <summary>
    /// Set true only by the ticket buttons and set false by a successful purchase check.
    /// requestPlayGachaSuccess reads it to decide whether a purchase gacha still needs its item
    /// consumed.
    /// </summary>
    bool isUseTicket;

    /// <summary>
    /// Set when the purchase check reports the gacha as disabled. Closing the resulting common
    /// error dialog then re-enters this phase.
    /// </summary>
    bool mIsGachaDisable;

    public override IEnumerator initPhase() {
        mUiSlideList = new List<BaseUiTween>();
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
        mGachaBannerPanelListCtrl = transform.GetComponentInChildren<GachaBannerPanelListCtrl>();

        mGachaSelectInfoPanelCtrl = transform.GetComponentInChildren<GachaSelectInfoPanelCtrl>();
        List<BaseUiTween> tween_list = new List<BaseUiTween>(mGachaSelectInfoPanelCtrl.GetComponentsInChildren<BaseUiTween>());
        // Drops every tween that also appears in the info panel's own tween list.
        mUiSlideList.RemoveAll(x => tween_list.FindIndex(y => y.Equals(x)) >= 0);

        mPagerPanelCtrl = transform.GetComponentInChildren<PagerPanelCtrl>();
		 
        // ガチャグループを作る
        gachaGroup = new GachaGroup();

        // The group object is made before the base init runs. After that, every list or play
        // response refills it through init rather than replacing it.
        yield return StartCoroutine(base.initPhase());
    }

    public override IEnumerator startPhase() {
        mPlayingGacha = null;
        // Clears the panel until the list response arrives.
        mGachaSelectInfoPanelCtrl.init(null);
        // The callback fills gachaList and gachaGroup, and the loop waits until no API request is
        // pending.
        NetworkCtrl.Instance.gacha_get_list(requestGetGachaListSuccess);
        while (NetworkCtrl.Instance.isRequestApi()) {
            yield return null;
        }

        // Fades in only when the screen is fully closed, then waits until it is open.
        if (FadeEffectCtrl.Instance.isClose) {
            FadeEffectCtrl.Instance.fadeIn();
            while (FadeEffectCtrl.Instance.isOpen == false) {
                yield return null;
            }
        }

        // The panels are built after the list wait so they read the filled gachaGroup.
        mGachaBannerPanelListCtrl.init(gachaGroup);

        mGachaSelectInfoPanelCtrl.init(gachaGroup);
        mGachaSelectInfoPanelCtrl.playInBottomPanel(mGachaBannerPanelListCtrl.pageIdx);

		// One pager entry per group, starting at page 0.
		mPagerPanelCtrl.init(gachaGroup.gachaGroupList.Count, 0);
		 
        // 支払い画面
        mPaymentDialogId = CommonUiDialogCtrl.Instance.registDialog(FrameWindow.PREFAB_PATH);
        FrameWindow fw = CommonUiDialogCtrl.Instance.getDialog<FrameWindow>(mPaymentDialogId);
        fw.caption = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT, DataFrameCtrl.DIALOG_STR.CAPTION);
        fw.body = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT, DataFrameCtrl.DIALOG_STR.BODY);

        // 支払い失敗
        mPaymentNotSupportDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
        OkDialog ok_dialog = CommonUiDialogCtrl.Instance.getDialog<OkDialog>(mPaymentNotSupportDialogId);
        ok_dialog.setCtrlTypeOkBt(Dialog.CTRL_TYPE.OVERRAY, "OkDialog_PaymentNotSupport");
        ok_dialog.caption = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT_NOP, DataFrameCtrl.DIALOG_STR.CAPTION);
        ok_dialog.body = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT_NOP, DataFrameCtrl.DIALOG_STR.BODY);

        // 課金やり直し
        mPaymentRetryDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");
        YesNoDialog yes_no_dialog = CommonUiDialogCtrl.Instance.getDialog<YesNoDialog>(mPaymentRetryDialogId);
        yes_no_dialog.setCtrlTypeYesBt(Dialog.CTRL_TYPE.OVERRAY, "YesNoDialog_PaymentRetryYes");
        yes_no_dialog.setCtrlTypeNoBt(Dialog.CTRL_TYPE.OVERRAY, "YesNoDialog_PaymentRetryNo");
        yes_no_dialog.caption = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT_RETRY, DataFrameCtrl.DIALOG_STR.CAPTION);
        yes_no_dialog.body = DataFrameCtrl.Instance.getDialogStrVal(DataFrameCtrl.DIALOG_ID.PAYMENT_RETRY, DataFrameCtrl.DIALOG_STR.BODY);

        while (NetworkCtrl.Instance.isRequestApi()) {
            yield return null;
        }

        // Starts every slide tween, then waits until none reports isPlay before the base start
        // runs.
        mUiSlideList.ForEach(x => x.playIn());
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0) {
            yield return null;
        }

        yield return StartCoroutine(base.startPhase());
    }

    public override IEnumerator exitPhase() {
        // Every dialog is played out and all animations are awaited before any dialog is released.
        CommonUiDialogCtrl.Instance.playOutDialog(mGachaPlayConfirmDialogId);
        CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
        CommonUiDialogCtrl.Instance.playOutDialog(mPaymentNotSupportDialogId);
        CommonUiDialogCtrl.Instance.playOutDialog(mPaymentRetryDialogId);
        mUiSlideList.ForEach(x => x.playOut());

        mGachaSelectInfoPanelCtrl.playOutAll();

        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || mGachaSelectInfoPanelCtrl.isPlay || CommonUiDialogCtrl.Instance.isPlayDialog()) {
            yield return null;
        }

        CommonUiDialogCtrl.Instance.releaseDialog(mGachaPlayConfirmDialogId);
        CommonUiDialogCtrl.Instance.releaseDialog(mPaymentDialogId);
        CommonUiDialogCtrl.Instance.releaseDialog(mPaymentNotSupportDialogId);
        CommonUiDialogCtrl.Instance.releaseDialog(mPaymentRetryDialogId);

        // Reset so that the next entry refreshes the panel and pager again.
        mPageIdx = -1;

        yield return StartCoroutine(base.exitPhase());
    }

    void Update() {
        // Once the entry animation has finished, each change of the banner list's page replays the
        // bottom panel and moves the pager.
        if (isFinishEntryAnime) {
            if (mPageIdx != mGachaBannerPanelListCtrl.pageIdx) {
                mPageIdx = mGachaBannerPanelListCtrl.pageIdx;
                mGachaSelectInfoPanelCtrl.playInBottomPanel(mPageIdx);
                mPagerPanelCtrl.setPager(mPageIdx);
            }
        }
    }

    public override IEnumerator receiver(GameObject obj) {
        CtrlObject ctrl_obj = obj.GetComponent<CtrlObject>();
        BaseManager manager = GameCtrl.Instance.currentManager;

        // Every button is ignored while isPlayDialog reports true.
        if (CommonUiDialogCtrl.Instance.isPlayDialog() == true) {
            yield break;
        }

        switch (ctrl_obj.strVal) {
        case "GachaSelectInfoButtonCtrl_EventButtonPlayGacha":
            // The play button acts only when no gacha is already in progress.
            if (mPlayingGacha == null) {
                SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                // The button's parent carries the gacha that the button stands for.
                GachaSelectInfoButtonCtrl bt_ctrl = obj.transform.parent.GetComponent<GachaSelectInfoButtonCtrl>();
                mPlayingGacha = bt_ctrl.gacha;

                // Free and friend-point plays go straight to the server with NO_USE, without a
                // confirm dialog.
                if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.FREE) {
                    NetworkCtrl.Instance.gacha_play(requestPlayGachaSuccess, mPlayingGacha.gacha_id, EXCHANGE_ITEM.NO_USE);

                } else if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.FRIEND_POINT) {
                    NetworkCtrl.Instance.gacha_play(requestPlayGachaSuccess, mPlayingGacha.gacha_id, EXCHANGE_ITEM.NO_USE);

                } else {
                    // The previous confirm dialog is released before a new one is registered for
                    // this gacha's type.
                    CommonUiDialogCtrl.Instance.releaseDialog(mGachaPlayConfirmDialogId);

                    if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.TICKET) {
                        mGachaPlayConfirmDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Home/Dialog/GachaPlayTicketConfirmDialog");
                        GachaPlayTicketConfirmDialog dialog = CommonUiDialogCtrl.Instance.getDialog<GachaPlayTicketConfirmDialog>(mGachaPlayConfirmDialogId);
                        dialog.init(mPlayingGacha);
                    } else if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.PURCHASE) {
                        mGachaPlayConfirmDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Home/Dialog/GachaPlayConfirmDialog");
                        GachaPlayConfirmDialog dialog = CommonUiDialogCtrl.Instance.getDialog<GachaPlayConfirmDialog>(mGachaPlayConfirmDialogId);
                        dialog.init(mPlayingGacha);
                    }

                    // Whichever confirm dialog was set up is played in here.
                    CommonUiDialogCtrl.Instance.playInDialog(mGachaPlayConfirmDialogId, true);
               }
            }
            break;
        // Closing either confirm dialog cancels the play and frees mPlayingGacha.
        case "GachaPlayConfirmDialog_EventButtonClose":
        case "GachaPlayTicketConfirmDialog_EventButtonClose":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            CommonUiDialogCtrl.Instance.playOutDialog(mGachaPlayConfirmDialogId);
            mPlayingGacha = null;
            break;
        // Ticket payment marks isUseTicket, so the result skips item consumption, and then sends
        // the play with USE.
        case "GachaPlayConfirmDialog_EventButtonUseTicket":
        case "GachaPlayTicketConfirmDialog_EventButtonUseTicket":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            isUseTicket = true;
            NetworkCtrl.Instance.gacha_play(requestPlayGachaSuccess, mPlayingGacha.gacha_id, EXCHANGE_ITEM.USE);
            CommonUiDialogCtrl.Instance.playOutDialog(mGachaPlayConfirmDialogId);
            break;
        // Purchase waits for the confirm dialog to close. If the store supports purchases, it
        // shows the payment dialog and asks the server whether buying is allowed; otherwise it
        // shows the not-supported dialog.
        case "GachaPlayConfirmDialog_EventButtonUsePurchase":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            CommonUiDialogCtrl.Instance.playOutDialog(mGachaPlayConfirmDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }

            if (InAppPurchaseCtrl.Instance.checkSupportedPurchase()) {
                CommonUiDialogCtrl.Instance.playInDialog(mPaymentDialogId);
                while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                    yield return null;
                }
                // The purchase check callback either starts playGachaPurchase or reports an error.
                NetworkCtrl.Instance.gacha_purchase_check(requestGachaPurchaseCheckSuccess, mPlayingGacha.gacha_id);
            } else {
                CommonUiDialogCtrl.Instance.playInDialog(mPaymentNotSupportDialogId);
                while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                    yield return null;
                }
            }
            break;
        case "GachaSelectInfoPanelItemCtrl_EventButtonPlayLaw":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            WebViewCtrl.Instance.openWebView("law");
            break;
        // Closing the not-supported dialog ends the play attempt.
        case "OkDialog_PaymentNotSupport":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentNotSupportDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            mPlayingGacha = null;
            break;
        // Retrying after a store error brings the payment dialog back and restarts the store
        // purchase without a second server purchase check.
        case "YesNoDialog_PaymentRetryYes":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentRetryDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            CommonUiDialogCtrl.Instance.playInDialog(mPaymentDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            // Started without yield, so receiver returns while the purchase runs.
            StartCoroutine(playGachaPurchase());
            break;
        case "YesNoDialog_PaymentRetryNo":
            SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentRetryDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            mPlayingGacha = null;
            break;
        // The common error OK button closes and releases that dialog and frees the play. If the
        // purchase check reported the gacha as disabled, it then changes to this same phase to
        // reload it.
        case DLG_BT_COMMON_ERROR_OK:
        
        	SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			
            // ダイアログを閉じる
            CommonUiDialogCtrl.Instance.playOutDialog(mCommonErrorDialogId);
            // This waits only for the error dialog, not for every dialog.
            while(CommonUiDialogCtrl.Instance.isPlayDialog(mCommonErrorDialogId))
            {
                yield return null;
            }
            CommonUiDialogCtrl.Instance.releaseDialog(mCommonErrorDialogId);
            mPlayingGacha=null;
            
            if(mIsGachaDisable==true)
            {
            	manager.changePhase(GachaSelectPhase.PHASE_NAME);
            	// The flag is cleared after the phase change is requested, so a later error does
            	// not trigger a reload.
            	mIsGachaDisable = false;
            }

            break;
        default:
            yield return StartCoroutine(base.receiver(obj));
            break;
        }
    }

    /// <summary>
    /// ガチャを引く(アプリ内課金)
    /// </summary>
    /// <returns></returns>
    IEnumerator playGachaPurchase() {
        // 1.お金をはらって(androidならGoogle,iosならiTune)
        InAppPurchaseCtrl.Instance.startPurchase(mPlayingGacha.product_id);
        // Polls the store until processing ends. Then exactly one branch runs: error, cancel or
        // success.
        while (InAppPurchaseCtrl.Instance.misProccessing) {
            yield return null;
        }
        // A store error swaps the payment dialog for the retry dialog. mPlayingGacha is kept, so
        // Yes can retry the same product.
        if (InAppPurchaseCtrl.Instance.misError) {
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            CommonUiDialogCtrl.Instance.playInDialog(mPaymentRetryDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
        } else if (InAppPurchaseCtrl.Instance.misCanceled) {
            // A store cancel closes the payment dialog and frees the play.
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
            while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
                yield return null;
            }
            mPlayingGacha = null;
        } else {
            // 決済情報を取得
            long ordered_time = InAppPurchaseCtrl.Instance.mOrderedTime;
            string signature = InAppPurchaseCtrl.Instance.mSignature;
            string signed_data = InAppPurchaseCtrl.Instance.mSignedData;

            // 2.ガチャを引く
            NetworkCtrl.Instance.payment_gacha_play(requestPlayGachaSuccess, mPlayingGacha.gacha_id, EXCHANGE_ITEM.NO_USE, mPlayingGacha.product_id, InAppPurchaseCtrl.Instance.mOrderID, 1, mPlayingGacha.play_cost, ordered_time, signature, signed_data);
        }
    }
		
    /// <summary>
    /// 課金アイテムを消費する
    /// </summary>
    /// <returns></returns>
    IEnumerator consumePurchaseItem(string product_id) {
        // Repeats the consume call until the store reports no error, then goes to the effect phase
        // as a paid play. An error starts the consume again at once.
        InAppPurchaseCtrl iap_ctrl = InAppPurchaseCtrl.Instance;
        while (true) {
            iap_ctrl.startConsume(product_id);
            while (iap_ctrl.misProccessing) {
                yield return null;
            }
            if (iap_ctrl.misError) {
                continue;
            } else {
                goGachaEffectPhase(true);
                break;
            }
        }
    }

    /// <summary>
    /// ガチャ演出フェーズに遷移
    /// </summary>
    /// <param name="is_payment"></param>
    void goGachaEffectPhase(bool is_payment) {
        // Clearing the play before the phase change lets this phase accept a play again when it is
        // re-entered.
        mPlayingGacha = null;
        // A static flag that is read by the effect phase.
        GachaEffectPhase.isPayment = is_payment;
        FadeEffectCtrl.Instance.fadeOut();
        GameCtrl.Instance.currentManager.changePhase("GachaEffectPhase");
    }

    void requestGetGachaListSuccess(RequestBase nobj) {
        RequestAPItoMSGP req = (RequestAPItoMSGP)nobj;
        // The flat list and the groups are both rebuilt from the same gacha_list entry of the
        // response.
        gachaList = Cymemex.Server.Response.Data.createResponseDataList<Gacha>(req.response["gacha_list"] as IList);
        gachaGroup.init(req.response["gacha_list"] as IList);
    }

    void requestPlayGachaSuccess(RequestBase nobj) {
        switch (nobj.head.err_code) {
        case Head.ERROR_CODE.NONE: {
                RequestAPItoMSGP req = (RequestAPItoMSGP)nobj;
                // Player, gacha lists and cards are all updated from the play response before the
                // result's group is chosen.
                SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(req.response["player"] as IDictionary);

                gachaList = Cymemex.Server.Response.Data.createResponseDataList<Gacha>(req.response["gacha_list"] as IList);
                gachaGroup.init(req.response["gacha_list"] as IList);

                SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCardGacha(req.response["card_list"] as IList);

                // 回すガチャを決定
                GachaResultPhase.gachaGroupItem = gachaGroup.gachaGroupList.Find(x => x.gacha_group_id == mPlayingGacha.retry_gacha_group_id);

                // A purchase gacha paid through the store has its item consumed before the phase
                // changes. A purchase gacha paid by ticket goes straight on with is_payment true,
                // and every other type goes on with false.
                if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.PURCHASE) {
                    if (isUseTicket) {
                        goGachaEffectPhase(true);
                    } else {
                        StartCoroutine(consumePurchaseItem(mPlayingGacha.product_id));
                    }
                } else {
                    goGachaEffectPhase(false);
                }
            }
            break;

        default:
            // Any error code closes the payment dialog and passes the response to requestFailure.
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
            requestFailure(nobj);
            break;
        }
    }

    void requestGachaPurchaseCheckSuccess(RequestBase nobj) {
        switch (nobj.head.err_code) {
        // NONE means the purchase is allowed. isUseTicket is cleared and store support is checked
        // again before buying.
        case Head.ERROR_CODE.NONE:
            // 課金可能な購入制限以下
            isUseTicket = false;
            if (InAppPurchaseCtrl.Instance.checkSupportedPurchase()) {
                StartCoroutine(playGachaPurchase());
            } else {
                StartCoroutine(changeDialogPaymentToPaymentNotSupport());
            }
            break;

        // GACHA_DISABLE sets mIsGachaDisable, so the error dialog's OK button reloads this phase.
        case Head.ERROR_CODE.GACHA_DISABLE:
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
            mIsGachaDisable = true;
            requestFailure(nobj);
            break;

        default:
            CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
            requestFailure(nobj);
            break;
        }
    }

    /// <summary>
    /// Replaces the payment dialog with the not-supported dialog, waiting for each animation to
    /// finish. That dialog's OK button then frees mPlayingGacha.
    /// </summary>
    IEnumerator changeDialogPaymentToPaymentNotSupport() {
        CommonUiDialogCtrl.Instance.playOutDialog(mPaymentDialogId);
        while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
            yield return null;
        }
        CommonUiDialogCtrl.Instance.playInDialog(mPaymentNotSupportDialogId);
        while (CommonUiDialogCtrl.Instance.isPlayDialog()) {
            yield return null;
        }
    }
}
