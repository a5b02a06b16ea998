/*
 * Runs the shop menu screen as a per-frame state machine driven by the private STEP value in
 * mStep: it loads the purchasable goods list from InAppPurchaseCtrl, checks that store payment is
 * supported, then idles in WAIT while the player picks a category. The race-point and continue
 * categories hand off to "ShopGoodsPhase" through the static mSelectedCategoryId. Card expansion
 * is bought here, in this order: a server purchase check, the store purchase, a server buy
 * request, then consuming the store item. Dialog transitions go through playSlideDialog and
 * changeDialog, which park the machine in PLAY_ANIME_DIALOG until animations finish. Network
 * callbacks and button presses in receiver advance mStep from outside Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopPhase : BasePhase
{
    public const string PHASE_NAME = "ShopPhase";

    /// <summary>
    /// Category chosen on this screen; it is written to the public static mSelectedCategoryId just
    /// before a phase change or the card-expand dialog.
    /// </summary>
    public enum CATEGORY_ID
    {
        CONTINUE_CHARGE,
        RACEPOINT_RECOVER_CHARGE,
        CARD_EXPAND,
    }

    /// <summary>
    /// Label objects assigned from outside this class; updateChargeLabel fills in their text and
    /// shows or hides them by purchase support and goods availability.
    /// </summary>
    public GameObject mReminingRacePointChargeLabelObj = null;
    public GameObject mReminingContinueChargeLabelObj = null;
    public GameObject mCardMaxNumLabelObj = null;
    public GameObject mCardExpandMaxLabelObj = null;
    /// <summary>
    /// Offer button found by name in initPhase; startPhase moves it into or out of the scroll grid
    /// depending on offer support.
    /// </summary>
    GameObject mNoahBtObj = null;

    //各phaseで設定される状態
    UIDraggablePanel_Ex mDragPanel = null;
    UIGrid_Ex mGrid = null;
    /// <summary>
    /// Static, so the value survives the change to another phase and is shared by every ShopPhase
    /// instance.
    /// </summary>
    public static CATEGORY_ID mSelectedCategoryId;
    private List<BaseUiSlide> mUiSlideList;

    /// <summary>
    /// States read by Update and receiver. Some states have no case in Update and only wait for a
    /// button press or a network callback to move mStep on, such as WAIT, WAIT_CARD_EXPAND,
    /// WAIT_PURCHASE_CHECK and WAIT_REQUEST.
    /// </summary>
    private	enum STEP
    {
        WAIT = 0,
        WAIT_LOAD_GOODS_LIST_INI,
        WAIT_LOAD_GOODS_LIST,
        WAIT_LOAD_GOODS_LIST_RETRY,

        CATEGORY_SELECT_INI,
        CATEGORY_SELECT,

        WAIT_CHECK_PAYMENT_SUPPORT_INI,
        WAIT_CHECK_PAYMENT_SUPPORT,
        WAIT_CHECK_PAYMENT_SUPPORT_ERR,

        WAIT_CARD_EXPAND,

        WAIT_PURCHASE_CHECK_START,
        WAIT_PURCHASE_CHECK,
        PURCHASE_CHECK_FAILED,

        WAIT_PURCHASE,
        PURCHASE_CANCEL,
        PURCHASE_ERROR,
        WAIT_REQUEST,
        WAIT_CONSUME,
        CONSUME_ERROR,
        COMPLETE_PURCHASE,

        PLAY_ANIME_DIALOG,

        FINISH,

    };

    STEP mStep;
    /// <summary>
    /// mStep is the current state; mDialogNextStep is where PLAY_ANIME_DIALOG goes once every
    /// dialog animation has finished.
    /// </summary>
    STEP mDialogNextStep;
    /// <summary>
    /// Dialog that PLAY_ANIME_DIALOG will fill with the three mDialogNext strings and slide in, or
    /// -1 when no dialog is queued; the strings below are used only when this is not -1.
    /// </summary>
    int mDialogNextDialogIdx;
    string mDialogNextCaption;
    string mDialogNextBody;
    string mDialogNextSubBody;

    /// <summary>
    /// Handles returned by registDialog in startPhase; -1 until registration runs.
    /// </summary>
    int mFrameDialogIdx;
    int mOkDialogIdx;
    int mYesNoDialogIdx;
    int mOKSubbodyDialogIdx;
    int mYesNoSubbodyDialogIdx;

    /// <summary>
    /// True means no goods of that type are in the available list, so the matching category button
    /// only plays the SE_03 sound. They start true so every category is blocked until
    /// updateShopGoodsAvailableState has run.
    /// </summary>
    bool mIsLifeChargeNumFull;
    bool mIsContinueChargeNumFull;
    bool mIsCardNumMaxFull;

    /// <summary>
    /// Index into InAppPurchaseCtrl.mAvailableGoodsList of the product being bought.
    /// setupCardExpandDialog is the only place it gets a real index, and it must hold a valid index
    /// whenever the purchase steps read the list.
    /// </summary>
    int mSelectedProductIdx;
    string mCurrentProductId;
    /// <summary>
    /// Card maximum captured when the expand dialog opens; the completion text adds the goods
    /// amount to it, because the goods amount is only the increase.
    /// </summary>
    int preItemNum;

    /// <summary>
    /// Collects every BaseUiSlide under this object for the entry and exit animations, resets
    /// dialog handles and flags, and finds the offer button, the drag panel and its grid by child
    /// name.
    /// </summary>
    public override IEnumerator initPhase()
    {
        mUiSlideList = new List<BaseUiSlide>();
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiSlide>());

        mFrameDialogIdx = -1;
        mOkDialogIdx = -1;
        mYesNoDialogIdx = -1;
        mOKSubbodyDialogIdx = -1;
        mYesNoSubbodyDialogIdx = -1;

        mIsLifeChargeNumFull = true;
        mIsContinueChargeNumFull = true;
        mIsCardNumMaxFull = true;

        mSelectedProductIdx = -1;

        mCurrentProductId = String.Empty;

        //各参照類を取得
        mNoahBtObj = Util.findChildRecursion(gameObject.transform, "bt_03_noah");

        GameObject panelObj = Util.findChildRecursion(gameObject.transform, "FlickPanel");
        mDragPanel = panelObj.GetComponent<UIDraggablePanel_Ex>();

        GameObject allcontentObj = Util.findChildRecursion(panelObj.transform, "Grid");
        mGrid = allcontentObj.GetComponent<UIGrid_Ex>();

        isFinishInit = true;
        yield break;
    }

    /// <summary>
    /// Sets the header, lays out the grid, clears and hides the charge labels, and plays every
    /// slide in. After the animations it registers the five dialogs and starts the state machine at
    /// WAIT_LOAD_GOODS_LIST_INI. Update begins the goods load on the next frame it runs with that
    /// state.
    /// </summary>
    public override IEnumerator startPhase()
    {
        //ヘッダーを設定
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.SHOP_MENU_MAIN);

        UIButton_EX button = mNoahBtObj.GetComponent<UIButton_EX>();
        // When offers are supported, the button is parented into the grid so the Reposition call
        // below lays it out with the other buttons. Otherwise it is moved under the phase object
        // and hidden so the grid leaves no slot for it.
        if (SingletonMonoBehaviour<NoahCtrl>.Instance.isSupported &&
            SingletonMonoBehaviour<NoahCtrl>.Instance.isSupportedOffer)
        {
            mNoahBtObj.transform.parent = mGrid.transform;
            NGUITools.SetActive(mNoahBtObj, true);
        }
        else
        {
            mNoahBtObj.transform.parent = base.gameObject.transform;
            NGUITools.SetActive(mNoahBtObj, false);
        }

        // Scrolls back to the first page only on a fresh entry; returning from another phase keeps
        // the previous scroll position.
        if (!isBackPhase)
        {
            mDragPanel.setPageForcus(0, false);
        }

        //allcontentの配置を調整する
        mGrid.Reposition();

        // Labels are emptied before the slide-in so stale counts from an earlier visit are not
        // shown while the goods list reloads.
        UILabel label = mReminingRacePointChargeLabelObj.GetComponent<UILabel>();
        label.text = string.Empty;
        label = mReminingContinueChargeLabelObj.GetComponent<UILabel>();
        label.text = string.Empty;
        label = mCardMaxNumLabelObj.GetComponent<UILabel>();
        label.text = string.Empty;
        //Header Footerを入場
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();

        foreach (BaseUiSlide slide in mUiSlideList)
        {
            slide.playIn();
        }

        //入場アニメーションの終了を待つ
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 ||
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
        {
            yield return null;
        }

        // Entry animation is complete once no slide and no header is still playing; the footer's
        // animation is not waited on.
        isFinishEntryAnime = true;

        // Dialogs are registered only after the entry animation; their handles are what setDialog,
        // playSlideDialog and changeDialog compare against.
        mFrameDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
            FrameWindow.PREFAB_PATH);
        mYesNoDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
            "Prefabs/Common/Dialog/YesNoCaptionNoneDialog");
        mYesNoSubbodyDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
            "Prefabs/Common/Dialog/YesNoCaptionNoneSubbodyDialog");
        mOkDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
            "Prefabs/Common/Dialog/OkCaptionNoneDialog");
        mOKSubbodyDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
            "Prefabs/Common/Dialog/OkCaptionNoneSubBodyDialog");


        // Both the current and the after-dialog step start at list loading, so a stray transition
        // also returns to loading.
        mStep = STEP.WAIT_LOAD_GOODS_LIST_INI;
        mDialogNextStep = STEP.WAIT_LOAD_GOODS_LIST_INI;

        mDialogNextDialogIdx = -1;
        mDialogNextCaption = String.Empty;
        mDialogNextBody = String.Empty;

        // Keeps all four labels hidden until WAIT_CHECK_PAYMENT_SUPPORT confirms that purchases
        // are supported.
        updateChargeLabel(false);
    }

    /// <summary>
    /// Plays the header and slides out and waits for the slides. It then slides out and releases
    /// the frame, yes/no and OK dialogs; the two subbody dialogs are not released here.
    /// </summary>
    public override IEnumerator exitPhase()
    {
        //Header Footerを退場
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();

        foreach (BaseUiSlide slide in mUiSlideList)
        {
            slide.playOut();
        }

        //退場アニメーションの終了を待つ
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
        {
            yield return null;
        }

        //ダイアログを退場させる
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mFrameDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOkDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mFrameDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mYesNoDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOkDialogIdx);

        isFinishEntryAnime = true;
        yield break;
    }

    /// <summary>
    /// 毎フレーム呼び出し
    /// </summary>
    private void Update()
    {
        // Only the states with a case below do work each frame; every other state stays put until
        // receiver or a network callback changes mStep.
        switch (mStep)
        {
            // Starts the store goods request and moves on at once, so the request is sent only
            // once per entry into this state.
            case STEP.WAIT_LOAD_GOODS_LIST_INI:
                startGetGoodList();
                mStep = STEP.WAIT_LOAD_GOODS_LIST;
                break;

            case STEP.WAIT_LOAD_GOODS_LIST:

                // Acts only once the store controller has stopped processing and GameCtrl shows no
                // error dialog, so the result is handled after any global error dialog has closed.
                if ((!SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misProccessing) &&
                    !SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog())
                {
                    if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misError)
                    {
                        //エラー
                        string retryCaption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_LIST_FAILED, DB_DIALOG.CAPTION);
                        string retryBody = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_LIST_FAILED, DB_DIALOG.BODY);
                        setDialog(mYesNoDialogIdx, retryCaption, retryBody, string.Empty);

                        // Slides the retry yes/no dialog in; its buttons are handled in receiver
                        // under WAIT_LOAD_GOODS_LIST_RETRY.
                        playSlideDialog(mYesNoDialogIdx, false, STEP.WAIT_LOAD_GOODS_LIST_RETRY);
                    }
                    else
                    {
                        // Jumps straight to the check, which bypasses the
                        // WAIT_CHECK_PAYMENT_SUPPORT_INI step.
                        mStep = STEP.WAIT_CHECK_PAYMENT_SUPPORT;
                    }
                }
                break;

            case STEP.WAIT_CHECK_PAYMENT_SUPPORT:

                // If unsupported, an OK dialog is shown and its button ends the shop through
                // FINISH. If supported, availability flags and labels are refreshed and the frame
                // window slides out into WAIT.
                bool result = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase();
                if (!result)
                {
                    OkCaptionNoneDialog okCaptionNoneDialog_Ptr = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkCaptionNoneDialog>(mOkDialogIdx);
                    okCaptionNoneDialog_Ptr.setDialogData(DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID);

                    playSlideDialog(mOkDialogIdx, false, STEP.WAIT_CHECK_PAYMENT_SUPPORT_ERR);
                }
                else
                {
                    // Flags must be recomputed before updateChargeLabel, because the label colours
                    // and the card-max label visibility read them.
                    updateShopGoodsAvailableState();
                    updateChargeLabel(true);
                    //ダイアログ終了
                    playSlideDialog(mFrameDialogIdx, true, STEP.WAIT);
                }

                break;

            case STEP.WAIT_PURCHASE_CHECK_START:
                {
                    // The step changes first so this request is sent once; requesShopPurchaseCheck
                    // later moves the machine on from WAIT_PURCHASE_CHECK.
                    mStep = STEP.WAIT_PURCHASE_CHECK;

                    //購入可能かサーバに確認する
                    var candidate = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList[mSelectedProductIdx];
                    string productId = candidate.mShopGoods.mProductID;
                    requestShopPurchaseCheck(productId);
                }
                break;

            case STEP.WAIT_PURCHASE:
                {
                    //購入完了を感知したらアプリAPIを実行
                    InAppPurchaseCtrl instance = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
                    // Waits for the store purchase to end, then branches on error, cancel or
                    // success as reported by InAppPurchaseCtrl.
                    if (!instance.misProccessing // 完了
                        && !SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog())
                    {
                        if (instance.misError) //課金エラー
                        {
                            // A store error swaps the frame window for the yes/no dialog with the
                            // purchase-failed text; receiver then either retries or reloads the
                            // goods list.
                            changeDialog(mFrameDialogIdx, mYesNoDialogIdx, DB_DIALOG.SHOP_PURCHASE_FAILED, STEP.PURCHASE_ERROR);
                        }
                        else if (instance.misCanceled)
                        {
                            //現状ストアからのキャンセルはここに来る
                            //エラー
                            var goods = instance.mAvailableGoodsList[mSelectedProductIdx].mShopGoods;
                            // The cancel message is the dialog body template formatted with the
                            // item's name.
                            MstItem mstItem = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(goods.mItemID);
                            string body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CANCEL, DB_DIALOG.BODY);
                            body = string.Format(body, mstItem.item_name);
                            changeDialog(mFrameDialogIdx, mOkDialogIdx, string.Empty, body, string.Empty, STEP.PURCHASE_CANCEL);
                        }
                        else
                        {
                            // Success reports one unit at the list price to the server, passing
                            // the order id, order time, signature and signed data kept by the
                            // store controller, with an empty receipt string.
                            int quantity = 1;
                            var shopGoods = instance.mAvailableGoodsList[mSelectedProductIdx];
                            int price = shopGoods.mPrice;
                            requestGoodsBuy(mCurrentProductId, instance.mOrderID, quantity, price, instance.mOrderedTime,
                                instance.mSignature, instance.mSignedData, string.Empty);

                            // No Update case handles WAIT_REQUEST; requestGoodsBuySuccess moves
                            // the step on when the server answers.
                            mStep = STEP.WAIT_REQUEST;
                        }
                    }
                }
                break;

            case STEP.WAIT_CONSUME:
                {
                    //消費完了を感知
                    InAppPurchaseCtrl instance = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
                    // After the server has granted the item, the store purchase is consumed;
                    // completion is again detected by misProccessing going false.
                    if (!instance.misProccessing // 完了
                        && !SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog())
                    {
                        // On a consume error the consume is started again for the same product id,
                        // and the step stays WAIT_CONSUME so it is checked again.
                        if (instance.misError) //課金エラー
                        {
                            //エラーがおきたのでもう一度消費を行う
                            instance.startConsume(mCurrentProductId);
                        }
                        else
                        {
                            // The success text shows the new card maximum. For example, preItemNum
                            // 50 and mNum 10 put 60 into the sub-body.
                            var goods = instance.mAvailableGoodsList[mSelectedProductIdx].mShopGoods;

                            MstItem mstItem = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(goods.mItemID);

                            string body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT_SUCCESS, DB_DIALOG.BODY);
                            string subBody = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT_SUCCESS, DB_DIALOG.SUB_BODY);

                            // mNum は「＋？？」であり、もともと持っていた分の値は含まれないので、少し工夫する。
                            subBody = string.Format(subBody, preItemNum + goods.mNum);
                            changeDialog(mFrameDialogIdx, mOKSubbodyDialogIdx, string.Empty, body, subBody, STEP.COMPLETE_PURCHASE);
                        }
                    }
                }
                break;

            // Two-stage wait. When the current animation ends and a dialog is queued, that dialog
            // is filled in, slid in and the queue is cleared. When that animation ends, the stored
            // next step is applied. Example: changeDialog(frame, OK, …, PURCHASE_CANCEL) slides
            // the frame out, then the OK dialog in, then sets PURCHASE_CANCEL.
            case STEP.PLAY_ANIME_DIALOG:
                if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
                {
                    // Picks the concrete dialog type by comparing the handle with the subbody
                    // handles, as setDialog does; every other handle is treated as a FrameWindow
                    // and the sub-body is dropped.
                    if (mDialogNextDialogIdx != -1)
                    {
                        if (mDialogNextDialogIdx == mYesNoSubbodyDialogIdx)
                        {
                            YesNoCaptionNoneSubbodyDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoCaptionNoneSubbodyDialog>(mYesNoSubbodyDialogIdx);
                            dialog.caption = mDialogNextCaption;
                            dialog.body = mDialogNextBody;
                            dialog.subbody = mDialogNextSubBody;
                        }
                        else if (mDialogNextDialogIdx == mOKSubbodyDialogIdx)
                        {
                            OkCaptionNoneSubBodyDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkCaptionNoneSubBodyDialog>(mOKSubbodyDialogIdx);
                            dialog.caption = mDialogNextCaption;
                            dialog.body = mDialogNextBody;
                            dialog.subbody = mDialogNextSubBody;
                        }
                        else
                        {
                            FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mDialogNextDialogIdx);
                            dialog.caption = mDialogNextCaption;
                            dialog.body = mDialogNextBody;
                        }
                        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogNextDialogIdx, true);
                        // Clearing the index makes the next idle frame take the else branch and
                        // apply mDialogNextStep.
                        mDialogNextDialogIdx = -1;
                    }
                    else
                    {
                        mStep = mDialogNextStep;
                    }
                }
                break;

            // Fades out and changes to the home scene, then parks in WAIT so the scene change is
            // requested once.
            case STEP.FINISH:
                SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
                SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene(HomeManager.SCENE_NAME);
                mStep = STEP.WAIT;
                break;

        }

    }

    private void startGetGoodList()
    {
        SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.getGoodsList();
    }

    /// <summary>
    /// With true, writes the remaining race-point and continue counts (0 when there is no player)
    /// and colours a count red through NGUI colour markup when its category has no goods. It then
    /// shows either the current card max or the expand-max label. With false, all four labels are
    /// hidden.
    /// </summary>
    private void updateChargeLabel(bool is_supported_purchase)
    {
        if (is_supported_purchase)
        {
            //ライフ充電ボタン
            UILabel label = mReminingRacePointChargeLabelObj.GetComponent<UILabel>();
            int num = (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player == null) ? 0 : SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point;
            label.text = string.Format("残りCREDIT回数 {0}回", num);
            if (mIsLifeChargeNumFull)
            {
                label.text = string.Format("[FF0000]{0}[-]", label.text);
            }
            //コンティニュー充電ボタン
            label = mReminingContinueChargeLabelObj.GetComponent<UILabel>();
            num = (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player == null) ? 0 : SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_retry;
            label.text = string.Format("残りCREDIT回数 {0}回", num);
            if (mIsContinueChargeNumFull)
            {
                label.text = string.Format("[FF0000]{0}[-]", label.text);
            }

            //保持出来るカードの最大数
            num = SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardNumMax;
            label = mCardMaxNumLabelObj.GetComponent<UILabel>();
            label.text = string.Format("現在最大 {0}枚", num);

            NGUITools.SetActive(mReminingRacePointChargeLabelObj, true);
            NGUITools.SetActive(mReminingContinueChargeLabelObj, true);
            // The two card labels are mutually exclusive: the current max shows while expansion
            // goods exist, the max-reached label when none do.
            NGUITools.SetActive(mCardMaxNumLabelObj, !mIsCardNumMaxFull);
            NGUITools.SetActive(mCardExpandMaxLabelObj, mIsCardNumMaxFull);

        }
        else
        {
            NGUITools.SetActive(mReminingRacePointChargeLabelObj, false);
            NGUITools.SetActive(mReminingContinueChargeLabelObj, false);
            NGUITools.SetActive(mCardMaxNumLabelObj, false);
            NGUITools.SetActive(mCardExpandMaxLabelObj, false);
        }
    }

    /// <summary>
    /// A category counts as full when no available goods have its type: mItemType 3 maps to the
    /// race-point flag, 2 to the continue flag and 4 to the card flag, the same 4 that
    /// setupCardExpandDialog searches for.
    /// </summary>
    private void updateShopGoodsAvailableState()
    {
        mIsLifeChargeNumFull = !SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList.Exists(x => x.mShopGoods.mItemType == 3);
        mIsContinueChargeNumFull = !SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList.Exists(x => x.mShopGoods.mItemType == 2);
        mIsCardNumMaxFull = !SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList.Exists(x => x.mShopGoods.mItemType == 4);
    }


    /// <summary>
    /// ユーザからの入力を受ける
    /// </summary>
    /// <param name="obj"></param>
    public override void receiver(GameObject obj)
    {
        //ダイアログのアニメーションが再生中なら受け付けない
        if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
        {
            return;
        }

        // Dialog buttons are told apart by the strVal on their CtrlObject and screen buttons by
        // GameObject name. The same dialog button does different things depending on mStep.
        CtrlObject ctrlObject = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Yes handles three states. In load retry it hides the dialog and reloads. In card expand
        // it starts the purchase check. After a purchase error it retries if payment is still
        // supported, and otherwise shows the unsupported message and ends in PURCHASE_CANCEL.
        if ("dlg_bt_yes".Equals(ctrlObject.strVal))
        {
            if (mStep == STEP.WAIT_LOAD_GOODS_LIST_RETRY)
            {
                //再度商品を取る
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoDialogIdx);
                startGetGoodList();
                // Sets the step directly instead of going through PLAY_ANIME_DIALOG, so the load
                // result is checked while the dialog is still sliding out.
                mStep = STEP.WAIT_LOAD_GOODS_LIST;
            }
            else if (mStep == STEP.WAIT_CARD_EXPAND)
            {
                //カード拡張処理
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                checkPurchase();
            }
            else if (mStep == STEP.PURCHASE_ERROR)
            {
                // 課金エラー【再度チェック】
                if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase())
                {
                    //購入可能状態
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    checkPurchase();
                }
                else
                {
                    //購入不可
                    changeDialog(mYesNoDialogIdx, mOkDialogIdx, DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID, STEP.PURCHASE_CANCEL);
                }
            }
        }
        else if ("dlg_bt_no".Equals(ctrlObject.strVal))
        {
            // No in load retry leaves for home through FINISH. No in card expand closes the offer
            // and returns to WAIT. No after a purchase error clears the selection and reloads the
            // goods list.
            if (mStep == STEP.WAIT_LOAD_GOODS_LIST_RETRY)
            {
                //終わる
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                playSlideDialog(mYesNoDialogIdx, true, STEP.FINISH);
            }
            else if (mStep == STEP.WAIT_CARD_EXPAND)
            {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                playSlideDialog(mYesNoSubbodyDialogIdx, true, STEP.WAIT);
            }
            else if (mStep == STEP.PURCHASE_ERROR)
            {
                // 課金エラー【終了する場合】
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                mSelectedProductIdx = -1;
                playSlideDialog(mYesNoDialogIdx, true, STEP.WAIT_LOAD_GOODS_LIST_INI);
            }

        }
        else if ("dlg_bt_ok".Equals(ctrlObject.strVal))
        {
            // OK handles three cases. After the payment-unsupported message it leaves the shop.
            // After a completed purchase it reloads the goods list so flags and labels reflect the
            // new state. After any other OK dialog (cancel or failed check) it returns to WAIT.
            if (mStep == STEP.WAIT_CHECK_PAYMENT_SUPPORT_ERR)
            {
                //戻る
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                playSlideDialog(mOkDialogIdx, true, STEP.FINISH);
            }
            else if (mStep == STEP.COMPLETE_PURCHASE)
            {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                playSlideDialog(mOKSubbodyDialogIdx, true, STEP.WAIT_LOAD_GOODS_LIST_INI);
            }
            else
            {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                playSlideDialog(mOkDialogIdx, true, STEP.WAIT);
            }
        }

        //戻るボタン
        else if (obj.name == "bt_com_back")
        {
            // Leaves for home immediately in any step; there is no mStep check and no fade on this
            // path.
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene(HomeManager.SCENE_NAME);
        }

        //アイテム種別『ライフ充電』
        else if (obj.name == "bt_00_racepoint_charge")
        {
            // Category buttons respond only in WAIT, so taps during loading or a purchase are
            // ignored.
            if (mStep == STEP.WAIT)
            {
                if (!mIsLifeChargeNumFull)
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    // The category is stored before the phase change so the static value is
                    // already set when the phase switches.
                    mSelectedCategoryId = CATEGORY_ID.RACEPOINT_RECOVER_CHARGE;
                    manager.changePhase("ShopGoodsPhase");
                }
                else
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                }
            }
        }

        //アイテム種別『コンティニュー充電』
        else if (obj.name == "bt_01_continue_charge")
        {
            if (mStep == STEP.WAIT)
            {
                if (!mIsContinueChargeNumFull)
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    mSelectedCategoryId = CATEGORY_ID.CONTINUE_CHARGE;
                    manager.changePhase("ShopGoodsPhase");
                }
                else
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                }
            }
        }

        //アイテム種別『カード拡張』
        else if (obj.name == "bt_02_card_expand")
        {
            if (mStep == STEP.WAIT)
            {
                if (!mIsCardNumMaxFull)
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    mSelectedCategoryId = CATEGORY_ID.CARD_EXPAND;
                    // Card expansion stays in this phase and opens its own confirmation dialog
                    // instead of changing phase.
                    setupCardExpandDialog();
                }
                else
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                }
            }
        }

        // Noahディスプレイ広告
        else if (obj.name == "bt_03_noah")
        {
            // Opens the offer only when it is not already open, so repeated taps do not reopen it.
            if (!SingletonMonoBehaviour<NoahCtrl>.Instance.isOfferOpen)
            {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                SingletonMonoBehaviour<NoahCtrl>.Instance.setShowOffer(true);
            }
        }
        else if (obj.name == "bt_04_law")
        {
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("law");
        }

        // Reached for every input except the early return while a dialog is animating.
        base.receiver(obj);
    }

    /// <summary>
    /// Writes text into a registered dialog right away, choosing the concrete type by handle. Only
    /// the two subbody dialogs take a sub-body; every other handle is written as a FrameWindow with
    /// caption and body only.
    /// </summary>
    private void setDialog(int dialog_idx, string caption, string body, string subbody)
    {
        if (dialog_idx == mYesNoSubbodyDialogIdx)
        {
            YesNoCaptionNoneSubbodyDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoCaptionNoneSubbodyDialog>(dialog_idx);
            dialog.caption = caption;
            dialog.body = body;
            dialog.subbody = subbody;
        }
        else if (dialog_idx == mOKSubbodyDialogIdx)
        {
            OkCaptionNoneSubBodyDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkCaptionNoneSubBodyDialog>(dialog_idx);
            dialog.caption = caption;
            dialog.body = body;
            dialog.subbody = subbody;
        }
        else
        {
            FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(dialog_idx);
            dialog.caption = caption;
            dialog.body = body;
        }
    }

    /// <summary>
    /// Slides one dialog in or out and enters PLAY_ANIME_DIALOG with nothing queued, so the machine
    /// goes to next_step as soon as that animation ends.
    /// </summary>
    private void playSlideDialog(int dialog_idx, bool is_out, STEP next_step)
    {
        if (is_out)
        {
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx);
        }
        else
        {
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx, true);
        }

        mDialogNextStep = next_step;
        mStep = STEP.PLAY_ANIME_DIALOG;
    }

    /// <summary>
    /// Slides one dialog out and queues another with the given texts; PLAY_ANIME_DIALOG slides the
    /// queued one in after the first animation, then applies next_step.
    /// </summary>
    private void changeDialog(int out_dialog_idx, int next_dialog_idx, string next_caption, string next_body, string next_subbody, STEP next_step)
    {
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(out_dialog_idx, true);
        mDialogNextDialogIdx = next_dialog_idx;
        mDialogNextCaption = next_caption;
        mDialogNextBody = next_body;
        mDialogNextSubBody = next_subbody;
        mDialogNextStep = next_step;
        mStep = STEP.PLAY_ANIME_DIALOG;
    }

    /// <summary>
    /// Same as the string overload, but caption, body and sub-body are read from the dialog table
    /// entry next_db_dlg_idx.
    /// </summary>
    private void changeDialog(int out_dialog_idx, int next_dialog_idx, int next_db_dlg_idx, STEP next_step)
    {
        string next_caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx, DB_DIALOG.CAPTION);
        string next_body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx, DB_DIALOG.BODY);
        string next_subbody = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx, DB_DIALOG.SUB_BODY);

        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(out_dialog_idx, true);
        mDialogNextDialogIdx = next_dialog_idx;
        mDialogNextCaption = next_caption;
        mDialogNextBody = next_body;
        mDialogNextSubBody = next_subbody;
        mDialogNextStep = next_step;
        mStep = STEP.PLAY_ANIME_DIALOG;
    }

    /// <summary>
    /// Records the current card max, then finds the first available goods of type 4. It stores that
    /// goods' index for the purchase and fills the yes/no subbody dialog. The body gets the amount;
    /// the sub-body gets the price, the current max and the new max, e.g. price 120, max 50 and
    /// amount 10 give 120, 50 and 60. The dialog then slides in and leads to WAIT_CARD_EXPAND.
    /// </summary>
    private void setupCardExpandDialog()
    {
        preItemNum = SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardNumMax;

        InAppPurchaseCtrl instance = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;

        int CARD_EXPAND_ID = 4;
        for (int i = 0; i < instance.mAvailableGoodsList.Count; i++)
        {
            InAppPurchaseCtrl.AvailableGoods availableGoods = instance.mAvailableGoodsList[i];
            if (availableGoods.mShopGoods.mItemType != CARD_EXPAND_ID)
            {
                continue;
            }
            var goods = availableGoods.mShopGoods;

            MstItem mstItem = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(goods.mItemID);

            mSelectedProductIdx = i;

            string body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT, DB_DIALOG.BODY);
            body = string.Format(body, goods.mNum);

            string subBody = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT, DB_DIALOG.SUB_BODY);

            // mNum は「＋？？」であり、もともと持っていた分の値は含まれないので、少し工夫する。
            subBody = string.Format(subBody, availableGoods.mPrice, preItemNum, preItemNum + goods.mNum);

            setDialog(mYesNoSubbodyDialogIdx, string.Empty, body, subBody);
            // Only the first matching goods is used; any later goods of the same type are ignored.
            break;
        }

        playSlideDialog(mYesNoSubbodyDialogIdx, false, STEP.WAIT_CARD_EXPAND);
    }

    /// <summary>
    /// Closes whichever yes/no dialog is showing and queues the frame window with the
    /// purchase-request text, leading to WAIT_PURCHASE_CHECK_START. The plain yes/no dialog is
    /// shown after a purchase error; the subbody dialog is shown for the card-expand confirmation.
    /// </summary>
    private void checkPurchase()
    {
        if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isInDialog(mYesNoDialogIdx))
        {
            // If both are showing, the subbody dialog is also slid out so only the frame window
            // remains.
            if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isInDialog(mYesNoSubbodyDialogIdx))
            {
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoSubbodyDialogIdx);
            }
            changeDialog(mYesNoDialogIdx, mFrameDialogIdx, DB_DIALOG.SHOP_PURCHASE_REQUEST, STEP.WAIT_PURCHASE_CHECK_START);
        }
        else
        {
            if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isInDialog(mYesNoDialogIdx))
            {
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoDialogIdx);
            }
            changeDialog(mYesNoSubbodyDialogIdx, mFrameDialogIdx, DB_DIALOG.SHOP_PURCHASE_REQUEST, STEP.WAIT_PURCHASE_CHECK_START);
        }
    }

    /// <summary>
    /// Reads the product id at mSelectedProductIdx and keeps it in mCurrentProductId, which the buy
    /// request and the consume calls reuse. It then starts the store purchase and waits in
    /// WAIT_PURCHASE.
    /// </summary>
    private void startPurchase()
    {
        var candidate = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList[mSelectedProductIdx];
        mCurrentProductId = candidate.mShopGoods.mProductID;

        SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startPurchase(mCurrentProductId);
        mStep = STEP.WAIT_PURCHASE;
    }

    /// <summary>
    /// サーバに対して、該当課金アイテムを購入できるのかどうかを確認を行います。
    /// </summary>
    /// <param name="product_id"></param>
    private void requestShopPurchaseCheck(string product_id)
    {
        // The answer comes back through requesShopPurchaseCheck while the machine sits in
        // WAIT_PURCHASE_CHECK.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_purchase_check(
            new RequestBase.requestDelegat(requesShopPurchaseCheck), product_id);        
    }


    /// <summary>
    /// サーバに対して、課金アイテムの購入要求を出します。
    /// </summary>
    /// <param name="_product_id">課金アイテムのID</param>
    /// <param name="_payment_id">決済の一意の番号</param>
    /// <param name="_quantity">購入する個数</param>
    /// <param name="_price">表示価格</param>
    private void requestGoodsBuy(string _product_id, string _payment_id, int _quantity, int _price, long ordered_time, string signature, string signed_data, string receipt_data)
    {
        // The answer is handled by requestGoodsBuySuccess while the machine sits in WAIT_REQUEST.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_buy(new RequestBase.requestDelegat(requestGoodsBuySuccess),
            _product_id, _payment_id, _quantity, _price, ordered_time, signature, signed_data, receipt_data);
    }
    

    /// <summary>
    /// 購入可否の確認結果を受け取ります。成功ならストアでの購入を開始します。
    /// </summary>
    /// <param name="nobj">Nobj.</param>
    private void requesShopPurchaseCheck(RequestBase nobj)
    {
        // An error code of 0 means the server allows the purchase. Any other code shows the
        // server's error title and message in the OK dialog, and that OK press returns the shop to
        // WAIT.
        if ((int)nobj.head.err_code == 0)
        {
            //成功したのでストアでの購入を開始
            startPurchase();
        }
        else
        {
            changeDialog(mFrameDialogIdx, mOkDialogIdx, nobj.head.err_title, nobj.head.err_msg, string.Empty, STEP.PURCHASE_CHECK_FAILED);
        }
    }

    /// <summary>
    /// アイテム付与が成功した場合に呼び出されます。
    /// プレイヤー情報とカード最大数を更新し、消費要求を出します。
    /// </summary>
    /// <param name="nobj">Nobj.</param>
    private void requestGoodsBuySuccess(RequestBase nobj)
    {
        // The response must hold a "player" dictionary and a "card_num_max" value; int.Parse
        // throws if the latter is not an integer string.
        RequestAPItoMSGP get = (RequestAPItoMSGP)nobj;

        //所持金額を更新する
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(get.response["player"] as System.Collections.IDictionary);

        SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCarNumMax((int.Parse(get.response["card_num_max"].ToString())));

        //次はアイテムの消費処理を入れる
        SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startConsume(mCurrentProductId);
        // The consume result is picked up by the WAIT_CONSUME case in Update, which either retries
        // the consume or shows the completion dialog.
        mStep = STEP.WAIT_CONSUME;
    }
}
