/*
 * Lists the in-app purchase goods for the shop category chosen in ShopPhase and runs the buy flow
 * as a step machine polled in Update. A tapped row shows a confirm dialog, then a server product
 * check, the store purchase, a server shop_buy call, the store consume and a result dialog. Dialog
 * switches are deferred: changeDialog plays the current dialog out and stores the next dialog, its
 * text and the next step, and Update applies them once the animation ends. initPhase must run
 * before startPhase, because setGoodsList needs the list objects it finds. exitPhase plays out and
 * releases the dialogs that startPhase registered and destroys the list rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A single phase handles all three item kinds; mGoodsListType, chosen in startPhase, decides which
/// goods are listed and which result text is built.
/// </summary>
public class ShopGoodsPhase : BasePhase {
    /*
	 体力回復課金/コンティニュー回復課金/カード拡張課金のPhase
	ここでprefab生成 
	最後に中身を破棄
	*/
    //----------------------------------------------
    //
    //----------------------------------------------
    public const string PHASE_NAME = "ShopGoodsPhase";
    //
    List<BaseUiSlide> mUiSlideList;
    /// <summary>
    /// Only WAIT_PURCHASE_CHECK_START, WAIT_PURCHASE, WAIT_CONSUME and PLAY_ANIME_DIALOG are acted
    /// on in Update; the other values are checked by receiver to decide what a dialog button does,
    /// or just hold the machine idle.
    /// </summary>
    enum STEP{
        WAIT = 0,
        MAIN_INI,       //
        MAIN,           //
        WAIT_PURCHASE_CHECK_START, //プロダクトチェック
        WAIT_PURCHASE_CHECK, //
        PURCHASE_CHECK_FAILED,  //プロダクトチェック WEB側でエラー 「購入出来ないアイテムです。別のアイテムを購入してください」
        WAIT_PURCHASE_INI,   //購入
        WAIT_PURCHASE,       //購入
        PURCHASE_CANCEL,     //購入キャンセル 
        PURCHASE_ERROR,      //購入エラー リトライするかの選択肢ポップアップ
        WAIT_REQUEST,        //リクエスト待ち
        WAIT_CONSUME,        //消費
        CONSUME_ERROR,       //消費に失敗  もう一度チャレンジを行う 再アタックのダイアログ

        COMPLETE_PURCHASE,//購入完了
        PLAY_ANIME_DIALOG,//ダイアログのアニメーション中
        FINISH
    }
    /// <summary>
    /// Current step; changed by Update, by the network callbacks and by the dialog helpers, which
    /// route through PLAY_ANIME_DIALOG.
    /// </summary>
    STEP mStep = STEP.MAIN_INI;
    //ダイアログの遷移先ステップ
    STEP mDialogNextStep = STEP.WAIT;
    /// <summary>
    /// Dialog to play in after the current play-out finishes; -1 means none is pending, so
    /// PLAY_ANIME_DIALOG only waits and then switches to mDialogNextStep.
    /// </summary>
    int mDialogNextDialogIdx = -1;
    string mDialogNextCaption = string.Empty;
    string mDialogNextBody = string.Empty;
    string mDialogNextSubBody = string.Empty;

    //購入アイテムリストの種類//RACERECOVER/RACECONTINUE /CARDEXTEND
    MstItem.ITEM_TYPE mGoodsListType = MstItem.ITEM_TYPE.RACE_POINT_RECOVER;

    //ダイアログの種類idx
    int mFrameDialogIdx = -1;
    /// <summary>
    /// These indices come from registDialog in startPhase; -1 means not registered yet.
    /// </summary>
    int mOKSubbodyDialogIdx = -1;//OKダイアログ　選択肢なし　yとb付き
    int mOkDialogIdx = -1;//OKダイアログ　選択肢なし
    int mYesNoDialogIdx = -1;//YESNOダイアログ　選択肢なし
    int mOkDialog2Idx = -1;//OKダイアログ　選択肢なし２

    //購入処理を行うプロダクトID
    string mCurrentProductId = string.Empty;
    //起動時に選択したリストアイテムindex
    int mSelectedProductIdx = -1;
    //購入時のアイテムの数 ダイアログに出すデータ
    int preItemNum = 0;
    #region 初期化〜終了
    #region initPhase
    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator initPhase() {

        // Collects every slide-animated part under this phase so that startPhase and exitPhase can
        // play them in or out together and wait on them.
        mUiSlideList = new List<BaseUiSlide>();
        mUiSlideList.AddRange(gameObject.GetComponentsInChildren<BaseUiSlide>());

        mFrameDialogIdx = -1;
        mOKSubbodyDialogIdx = -1;
        mOkDialogIdx = -1;
        mYesNoDialogIdx = -1;
        mOkDialog2Idx = -1;
        

        mCurrentProductId = string.Empty;
        mSelectedProductIdx = - 1;

        // The lookups chain, so the panel must contain the grid and the grid must contain the
        // template row.
        mListPanelObj = Util.findChildRecursion(gameObject.transform, LIST_PANEL_NAME);
        mListGridObj = Util.findChildRecursion(mListPanelObj.transform, GRID_NAME);
        mListTemplateItemObj = Util.findChildRecursion(mListGridObj.transform, LIST_TEMPLATE_ITEM_NAME);
        // Moving the template out of the grid keeps Reposition from laying it out and keeps the
        // exitPhase cleanup loop, which only walks grid children, from destroying it; only clones
        // stay in the grid.
        mListTemplateItemObj.transform.parent = gameObject.transform;
        // Parks the template two screen widths to the right, so it stays off screen while it still
        // exists for cloning.
        mListTemplateItemObj.transform.localPosition = Vector3.right * (float)AspectUtility.screenWidth*2.0f;

        isFinishInit = true;
        yield break;

    }
    #endregion
    #region startPhase
    /// <summary>
    /// スタート処理.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator startPhase() {
        //購入アイテムリストの種類//RACERECOVER/RACECONTINUE /CARDEXTEND
        switch (ShopPhase.mSelectedCategoryId) {
        // Each category sets the item type to list and records the player's current count, which
        // the result dialog shows as the value before purchase.
        case ShopPhase.CATEGORY_ID.RACEPOINT_RECOVER_CHARGE:
            mGoodsListType = MstItem.ITEM_TYPE.RACE_POINT_RECOVER;
            preItemNum = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point;
            break;
        case ShopPhase.CATEGORY_ID.CONTINUE_CHARGE:
            mGoodsListType = MstItem.ITEM_TYPE.RACE_CONTINUE;
            preItemNum = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_retry;
            break;
        case ShopPhase.CATEGORY_ID.CARD_EXPAND:
            // For card expansion the count before purchase is the card limit; WAIT_CONSUME adds
            // the bought amount to it for display.
            preItemNum = SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardNumMax;
            mGoodsListType = MstItem.ITEM_TYPE.EXPAND_BAG;
            break;
        }
        setGoodsList();
        // If the category matches none of the three cases, no header caption is set and the list
        // type keeps its previous value.
        if (ShopPhase.mSelectedCategoryId == ShopPhase.CATEGORY_ID.RACEPOINT_RECOVER_CHARGE) {
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.SHOP_MENU_RACEPOINT_CHARGE);
        } else if (ShopPhase.mSelectedCategoryId == ShopPhase.CATEGORY_ID.CONTINUE_CHARGE) {
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.SHOP_MENU_CONTINUE_CHARGE);
        } else if (ShopPhase.mSelectedCategoryId == ShopPhase.CATEGORY_ID.CARD_EXPAND) {
            SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.SHOP_MENU_CARD_EXPAND);
        }

        //パーツ出現演出
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
        // Waits until no slide part and no header is still animating before it marks the entry
        // animation as done.
        mUiSlideList.ForEach(x => x.playIn());
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
            yield return null;
        }
        isFinishEntryAnime = true;

        // Dialogs are registered only after the entry animation; receiver and Update refer to them
        // through these indices.
        mFrameDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(FrameWindow.PREFAB_PATH);
        mOKSubbodyDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkCaptionNoneSubBodyDialog");
        mYesNoDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoCaptionNoneDialog");
        mOkDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkCaptionNoneDialog");
        mOkDialog2Idx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");

        // Resets the dialog hand-off state so that nothing pending from an earlier visit is
        // replayed.
        mStep = STEP.MAIN_INI;
        mDialogNextStep = STEP.MAIN_INI;
        mDialogNextDialogIdx = -1;

        mDialogNextCaption = string.Empty;
        mDialogNextBody = string.Empty;
        mDialogNextSubBody = string.Empty;

        yield break;
    }
    #endregion
    #region exitPhase
    /// <summary>
    /// 終了処理.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator exitPhase() {
        //パーツ退場演出
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();

        //ダイアログ退場
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mFrameDialogIdx);
        // Every dialog is played out, whether it is showing or not, so that none stays on screen
        // after leaving.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOKSubbodyDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mYesNoDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOkDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOkDialog2Idx);

        mUiSlideList.ForEach(x => x.playOut());
        // Release and row destruction wait for the slide, header and dialog animations to finish,
        // so nothing is freed while it is still animating.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
            yield return null;
        }
        //ダイヤログ解放
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOKSubbodyDialogIdx);
        // Releases the same five indices that startPhase registered.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mFrameDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mYesNoDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOkDialogIdx);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOkDialog2Idx);




        //リスト内部破棄
        int childMax = mListGridObj.transform.childCount;
        // Walks the children from last to first, so the remaining indices stay valid even if a
        // child is detached at once.
        for (int i = childMax - 1; i >= 0; i--) {
            NGUITools.Destroy(mListGridObj.transform.GetChild(i).gameObject);
        }

        isFinishEntryAnime = true;
        yield break;
    }
    #endregion
    #endregion
    #region 更新(割り込み処理含む)
    /// <summary>
    /// Polled every frame; it advances the purchase flow and finishes deferred dialog switches.
    /// </summary>
    private void Update() {
        switch (mStep) {
        // The step changes before the request is sent, so the check is requested only once; its
        // callback moves the flow on.
        case STEP.WAIT_PURCHASE_CHECK_START:
            mStep = STEP.WAIT_PURCHASE_CHECK;
            //テストレシート用
            InAppPurchaseCtrl.AvailableGoods goods = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList[mSelectedProductIdx];
            // The product ID itself is sent as the receipt data for the check request.
            string receipt_data = goods.mShopGoods.mProductID;
            requestShopPurchaseCheck(receipt_data);
            break;
        // Does nothing while the store is still processing or the global error dialog is up, so
        // the result is read only once the purchase has settled.
        case STEP.WAIT_PURCHASE:
            InAppPurchaseCtrl nApp = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
            // The flags are tested in order: error first, then cancel, and anything else counts as
            // success.
            if (!nApp.misProccessing && !SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog()) {
                if (nApp.misError) {
                    // An error swaps the frame dialog for a yes/no retry prompt; receiver handles
                    // its answer in PURCHASE_ERROR.
                    changeDialog(mFrameDialogIdx, mYesNoDialogIdx, DB_DIALOG.SHOP_PURCHASE_FAILED, STEP.PURCHASE_ERROR);
                } else if (nApp.misCanceled) {
                    // The cancel message is a template from the dialog table, formatted with the
                    // name of the master item that matches the selected goods.
                    InAppPurchaseCtrl.ShopGoods _goods = nApp.mAvailableGoodsList[mSelectedProductIdx].mShopGoods;
                    MstItem nGoods = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(_goods.mItemID);
                    string info_txt = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CANCEL, DB_DIALOG.BODY);
                    info_txt = string.Format(info_txt, nGoods.item_name);
                    changeDialog(mFrameDialogIdx, mOkDialogIdx
                        , string.Empty
                        , info_txt
                        , string.Empty
                        , STEP.PURCHASE_CANCEL);
                } else {
                    // The quantity is fixed at 1, and the price comes from the same
                    // available-goods entry as the product.
                    int _quantity = 1;//ここでは1固定 もし量に応じて購入数、値段を変更する場合は変更
                    int _price = nApp.mAvailableGoodsList[mSelectedProductIdx].mPrice;
                    requestGoodsBuy(mCurrentProductId,
                        nApp.mOrderID,
                        _quantity,
                        _price,
                        nApp.mOrderedTime,
                        nApp.mSignature,
                        nApp.mSignedData,
                        string.Empty);
                    // WAIT_REQUEST has no case in Update, so the machine stays idle until
                    // requestGoodsBuySuccess moves it to WAIT_CONSUME.
                    mStep = STEP.WAIT_REQUEST;
                }
            }
            break;
        // Same guard as WAIT_PURCHASE. On error, consume is started again and the step is kept, so
        // it retries each time the store goes idle with an error.
        case STEP.WAIT_CONSUME:
            InAppPurchaseCtrl nApp2 = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
            if (!nApp2.misProccessing && !SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog()) {
                if (nApp2.misError) {
                    //消費に失敗  もう一度チャレンジを行う
                    nApp2.startConsume(mCurrentProductId); //
                } else {
                    InAppPurchaseCtrl.ShopGoods _goods = nApp2.mAvailableGoodsList[mSelectedProductIdx].mShopGoods;
                    MstItem nGoods = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(_goods.mItemID);
                    string dlg_info_caption = string.Empty;
                    string dlg_info_txt = string.Empty;
                    int _dialog_idx = mOkDialogIdx;//ダイアログのタイプ
                    // Card expansion uses the dialog with a sub body: the body is the success text
                    // and the sub body gets the new limit, e.g. preItemNum 100 plus mNum 20
                    // formats as "120".
                    if (mGoodsListType == MstItem.ITEM_TYPE.EXPAND_BAG) {
                        dlg_info_caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT_SUCCESS, DB_DIALOG.BODY);
                        dlg_info_txt = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CARDLIMIT_SUCCESS, DB_DIALOG.SUB_BODY);
                        dlg_info_txt = string.Format(dlg_info_txt, (preItemNum + _goods.mNum).ToString());
                        _dialog_idx = mOKSubbodyDialogIdx;//カード拡張課金のみ 補足のダイアログタイプ
                    } else if (mGoodsListType == MstItem.ITEM_TYPE.RACE_POINT_RECOVER) {
                        dlg_info_caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CHARGE_SUCCESS, DB_DIALOG.BODY);
                        // The charge message is formatted with item name, amount bought, count
                        // before purchase and the player's current count; that count has already
                        // been refreshed from the server response in requestGoodsBuySuccess.
                        dlg_info_caption = string.Format(dlg_info_caption, nGoods.item_name, _goods.mNum, preItemNum, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point);
                    } else if (mGoodsListType == MstItem.ITEM_TYPE.RACE_CONTINUE) {
                        dlg_info_caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_CHARGE_SUCCESS, DB_DIALOG.BODY);
                        dlg_info_caption = string.Format(dlg_info_caption, nGoods.item_name, _goods.mNum, preItemNum, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_retry);
                    }

                    // The caption is left empty and the text built above is passed as the body; in
                    // COMPLETE_PURCHASE the OK button leaves for ShopPhase.
                    changeDialog(mFrameDialogIdx, _dialog_idx
                        , string.Empty
                        , dlg_info_caption
                        , dlg_info_txt
                        , STEP.COMPLETE_PURCHASE);
                }
            }
            break;

        // Runs in two passes. On the first idle frame after a play-out, it fills in and plays in
        // the pending dialog and clears its index. On the next idle frame, after that play-in
        // ends, it switches to the stored step.
        case STEP.PLAY_ANIME_DIALOG:
            // Nothing happens while any dialog is still animating.
            if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
                //もし次設定された次のアイテムがあれば開始
                if (mDialogNextDialogIdx != -1) {
                    //まずダイアログの内容を入れて
                    if (mDialogNextDialogIdx == mOKSubbodyDialogIdx) {
                        // Only the sub-body dialog has a subbody field, so it is cast to its own
                        // type; all the others are filled through FrameWindow.
                        OkCaptionNoneSubBodyDialog dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkCaptionNoneSubBodyDialog>(mDialogNextDialogIdx);
                        dlg.caption = mDialogNextCaption;
                        dlg.body = mDialogNextBody;
                        dlg.subbody = mDialogNextSubBody;
                    } else {
                        FrameWindow dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mDialogNextDialogIdx);
                        dlg.caption = mDialogNextCaption;
                        dlg.body = mDialogNextBody;
                    }

                    //ダイアログ演出開始
                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mDialogNextDialogIdx,
                        is_view_back: true);

                    //使い終わったら消去
                    mDialogNextDialogIdx = -1;

                } else {
                    //ダイアログ退場演出終了
                    mStep = mDialogNextStep;
                }
            }
            break;
        }
    }
    #endregion
    #region リスト処理
    const string LIST_PANEL_NAME = "ListPanel";
    const string GRID_NAME = "Grid";
    /// <summary>
    /// Name of the template row inside the grid; the clones take this name as well, which is what
    /// receiver tests for.
    /// </summary>
    const string LIST_TEMPLATE_ITEM_NAME = "bt_goods";
    //フレームのリスト
    GameObject mListPanelObj;
    GameObject mListGridObj;
    GameObject mListTemplateItemObj;

    /// <summary>
    /// Builds one row per available goods entry whose item type matches mGoodsListType; the other
    /// entries are skipped.
    /// </summary>
    void setGoodsList() {
        InAppPurchaseCtrl nApp = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
        UIDraggablePanel_Ex nPanel = mListPanelObj.GetComponent<UIDraggablePanel_Ex>();
        UIGrid_Ex nGrid = mListGridObj.GetComponent<UIGrid_Ex>();

        // The loop runs over the full available-goods list, not over the filtered rows.
        for(int i=0; i< nApp.mAvailableGoodsList.Count; i++) {
            //使用可能を調査
            InAppPurchaseCtrl.AvailableGoods goods = nApp.mAvailableGoodsList[i];
            //表示するべき商品でないならスキップ 
            if(goods.mShopGoods.mItemType != (int)mGoodsListType) {   continue;    }

            //テンプレから表示オブジェクト作成
            //商品情報取得
            MstItem nData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(goods.mShopGoods.mItemID);

            // Clones the parked template under the grid.
            GameObject record = NGUITools.AddChild(mListGridObj, mListTemplateItemObj);
            // Without this, the clone would not carry the template's name, and receiver's test for
            // "bt_goods" would not match the row.
            record.name = mListTemplateItemObj.name;
            CtrlObject nCtrl = record.GetComponent<CtrlObject>();
            UILabel name_text = record.transform.FindChild("Goods_Label").GetComponent<UILabel>();
            UILabel price_text = record.transform.FindChild("Price_Label").GetComponent<UILabel>();
            UILabel description_text = record.transform.FindChild("Description_Label").GetComponent<UILabel>();
            GameObject thumbObj = record.transform.FindChild("Thumb").gameObject;

            name_text.text = goods.mShopGoods.mName; //mstItemの名前ではなく CS_MSTITEMのnameを使う
            price_text.text = goods.mDispPrice;
            // Each "**" in the master description is replaced by the goods amount; for example, an
            // amount of 3 puts "3" in its place.
            description_text.text = nData.description.Replace("**", goods.mShopGoods.mNum.ToString());
            AssetImage.attachAndLoad(thumbObj, nData.filename_item_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
            // Stores the index into the full available-goods list, so receiver and Update can look
            // the goods up in that list directly.
            nCtrl.intVal = i;
        }

        //再配置
        nGrid.Reposition();
        // Lays out the new rows and scrolls the panel to the first page.
        nPanel.setPageForcus(0, false);
    }

    #endregion

    #region ダイアログ処理
    /// <summary>
    /// 購入確認画面YESNOダイアログとプロダクトチェック
    /// </summary>
    void checkPurchase() {
        // Plays the yes/no dialog out and shows the frame dialog with the purchase-request text;
        // once that play-in ends, Update starts the product check.
        changeDialog(mYesNoDialogIdx, mFrameDialogIdx, DB_DIALOG.SHOP_PURCHASE_REQUEST, STEP.WAIT_PURCHASE_CHECK_START);
    }

    /// <summary>
    /// Records the product ID for the later shop_buy and consume calls, starts the store purchase
    /// and lets Update poll it in WAIT_PURCHASE.
    /// </summary>
    void startPurchase(int product_idx) {
        //プロダクト取得
        InAppPurchaseCtrl.AvailableGoods goods = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList[product_idx];
        mCurrentProductId = goods.mShopGoods.mProductID;
        SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startPurchase(mCurrentProductId);
        mStep = STEP.WAIT_PURCHASE;
    }
    /// <summary>
    /// Handles every button press in the phase. Dialog buttons are matched on strVal and act only
    /// in the steps named below. The back button and goods rows are matched on the component's
    /// name.
    /// </summary>
    public override void receiver(GameObject obj) {
        // While any dialog is animating, input is dropped entirely, base.receiver included.
        if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
            return;
        }
        CtrlObject nCtrl = obj.GetComponent<CtrlObject>();
        BaseManager nBase = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Yes only matters on the retry prompt. It restarts the flow from the confirm dialog, or
        // shows the not-supported message if purchasing is unavailable.
        if ("dlg_bt_yes".Equals(nCtrl.strVal)) {
            if (mStep == STEP.PURCHASE_ERROR) {
                //YESボタン処理
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                //アプリの確認
                if(SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase()) {
                    checkPurchase();
                }else {
                    changeDialog(mYesNoDialogIdx, mOkDialogIdx, DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID, STEP.PURCHASE_CANCEL);
                }
            }
        } else if ("dlg_bt_no".Equals(nCtrl.strVal)) {
            if (mStep == STEP.PURCHASE_ERROR) {
                //Noボタン処理
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                // Clearing the selection on No means a new row tap is needed before the next
                // purchase.
                mSelectedProductIdx = -1;
                playSlideDialog(mYesNoDialogIdx, true, STEP.MAIN);
            }
        } else if ("dlg_bt_ok".Equals(nCtrl.strVal)) {
            //OKボタン処理
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            // OK closes the cancel or not-supported message and returns to MAIN. After a completed
            // purchase or a failed check, OK leaves for ShopPhase instead.
            if (mStep == STEP.PURCHASE_CANCEL) {
                mSelectedProductIdx = -1;
                playSlideDialog(mOkDialogIdx, true, STEP.MAIN);
            } else if (mStep == STEP.COMPLETE_PURCHASE || mStep == STEP.PURCHASE_CHECK_FAILED) {
                nBase.changePhase("ShopPhase");
            }
        } else if (nCtrl.name == "bt_com_back") {
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            nBase.backPhase();
        } else if (nCtrl.name == "bt_goods") {            
            //商品が減ってることがあるので妥当性の確認
            if (nCtrl.intVal > -1) {
                // Purchase support is checked before the selection is stored; when it is not
                // supported, the selected index stays unchanged.
                if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase()) {                    
                    mSelectedProductIdx = nCtrl.intVal;
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    checkPurchase();                    
                }else {
                    changeDialog(mYesNoDialogIdx, mOkDialogIdx, DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID, STEP.PURCHASE_CANCEL);
                }
                
            } else {
                //フェイルセーフ購入選択されたアイテムが変である
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            }

        }
        // Runs after every handled or unhandled press that got past the animation guard.
        base.receiver(obj);
    }
    /// <summary>
    /// 汎用ダイアログテキスト設定
    /// </summary>
    void setDialog(int dialog_idx,string caption,string body,string subbody = "") {
        //外部情報でないので即充てる
        if(dialog_idx == mOKSubbodyDialogIdx) {
            // Sets the text at once, with no play-out and no deferred step, unlike changeDialog.
            OkCaptionNoneSubBodyDialog dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkCaptionNoneSubBodyDialog>(dialog_idx);
            dlg.caption = caption;
            dlg.body = body;
            dlg.subbody = subbody;
        } else {
            FrameWindow dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(dialog_idx);
            dlg.caption = caption;
            dlg.body = body;
        }
    }
    /// <summary>
    /// ダイアログ演出
    /// </summary>
    void playSlideDialog(int dialog_idx, bool is_out,STEP next_step) {
        //ダイアログ演出開始
        if (is_out) {
            // Plays out when is_out is true and plays in otherwise; in both cases
            // mDialogNextDialogIdx is left alone, so PLAY_ANIME_DIALOG only waits and then
            // switches step.
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx);           
        } else {
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx,
                                      is_view_back: true);
        }

        // The step is applied only after the animation ends, in Update's PLAY_ANIME_DIALOG case.
        mDialogNextStep = next_step;
        mStep = STEP.PLAY_ANIME_DIALOG;
    }
    /// <summary>
    /// ダイアログのチェンジ 外部情報用
    /// </summary>
    void changeDialog(int out_dialog_idx, int next_dialog_idx, string next_caption, string next_body,string next_subbody, STEP next_step) {
        //ダイアログ退場演出
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(out_dialog_idx,
                                  is_view_back: true);
        //退場後行う処理を保存
        mDialogNextDialogIdx = next_dialog_idx;
        // The texts are held until the old dialog has finished playing out, then written into the
        // new dialog in Update.
        mDialogNextCaption = next_caption;
        mDialogNextBody = next_body;
        mDialogNextSubBody = next_subbody;
        mDialogNextStep = next_step;        
        mStep = STEP.PLAY_ANIME_DIALOG;
    }
    /// <summary>
    /// ダイアログのチェンジ DB用
    /// </summary>
    void changeDialog(int out_dialog_idx, int next_dialog_idx, int next_db_dlg_idx,STEP next_step) {
        //外部情報取得
        string caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx, DB_DIALOG.CAPTION);
        // Caption, body and sub body all come from the dialog table row given by next_db_dlg_idx;
        // the sub body is used only if the next dialog is the sub-body one.
        string body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx,DB_DIALOG.BODY);
        string subbody = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(next_db_dlg_idx, DB_DIALOG.SUB_BODY);

        //ダイアログ退場演出
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(out_dialog_idx,
                                  is_view_back: true);
        //退場後行う処理を保存
        mDialogNextDialogIdx = next_dialog_idx;
        mDialogNextCaption = caption;
        mDialogNextBody = body;
        mDialogNextSubBody = subbody;
        mDialogNextStep = next_step;
        mStep = STEP.PLAY_ANIME_DIALOG;
    }
    #endregion
    #region 課金処理

    /// <summary>
    /// 購入が終わったので消費データをサーバに送信
    /// </summary>
    void requestGoodsBuy(string _product_id, string _payment_id, int _quantity, int _price,long ordered_time, string signature, string signed_data,string receipt_data) {
        // requestGoodsBuySuccess is registered as the only callback, so this class handles no
        // failure response here.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_buy(
            requestGoodsBuySuccess,
            product_id: _product_id,
            payment_id: _payment_id,
            quantity: _quantity,
            price: _price,
            ordered_time: ordered_time,
            signature: signature,
            signed_data: signed_data,
            receipt_data: receipt_data
        );
    }
    /// <summary>
    /// The callback requesShopPurchaseCheck receives both success and error responses and branches
    /// on err_code.
    /// </summary>
    void requestShopPurchaseCheck(string product_id) {        
        SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_purchase_check(
            requesShopPurchaseCheck,
            product_id
        );
    }

    void requestGoodsBuySuccess(RequestBase nobj) {
        // The response must be a RequestAPItoMSGP carrying "player" and "card_num_max"; both
        // update shared data before consume starts, so the result text reads fresh counts.
        RequestAPItoMSGP data = (RequestAPItoMSGP)nobj;
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(data.response["player"] as System.Collections.IDictionary);
        // The card limit is updated after every purchase, not just card expansion.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCarNumMax(int.Parse(data.response["card_num_max"].ToString()));
        //消費処理へ
        SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startConsume(mCurrentProductId);
        mStep = STEP.WAIT_CONSUME;
        
    }
    /// <summary>
    /// err_code 0 means the server accepted the product, so the store purchase starts for the row
    /// stored in mSelectedProductIdx.
    /// </summary>
    void requesShopPurchaseCheck(RequestBase nobj) {
        // On any other code, the server's own error title and message are shown in the plain OK
        // dialog, and its OK returns to ShopPhase.
        if(nobj.head.err_code == 0) {
            //照合に成功したので購入開始
            startPurchase(mSelectedProductIdx);
        } else {
            //照合に失敗した場合エラーポップアップ
            changeDialog(mFrameDialogIdx, mOkDialog2Idx, nobj.head.err_title, nobj.head.err_msg, string.Empty, STEP.PURCHASE_CHECK_FAILED);
        }
    }

    
    #endregion
}
