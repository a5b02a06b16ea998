/*
 * Lists the player's cards so one can be picked for the deck slot chosen on the team edit screen.
 * Cards that would push the deck over its cost limit are dimmed. The target deck and slot come
 * from TeamEditPhase's static fields, and the decks from teamMemberSelectDeckList, which
 * TeamEditPhase fills before switching here. Tapping an undimmed card stores its card_idx in
 * selectCardIdx and goes back, where TeamEditPhase applies the swap; holding a card opens
 * CardDetailPhase instead. The sort type is restored from local data on start, saved on exit, and
 * changed through the sort dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamMemberSelectPhase : BasePhase
{
    //--------------------------------------------------------------//
    #region define

    #endregion
    //**********************************************************//
    #region Const Field

    //--------------------------------------------------
    //定数定義

    public const string PHASE_NAME = "TeamMemberSelectPhase";

    /// <summary>
    /// Kept apart from TeamEditPhase's key, so each screen remembers its own sort order.
    /// </summary>
    private const string LOCAL_DATA_KEY_SORT_TYPE = "TeamMemberSelectPhase_sort_type";

    #endregion
    //**********************************************************//
    #region Serialize Field

    #endregion
    //**********************************************************//
    #region Field Method

    private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
    /// <summary>
    /// Stays -1 until bt_com_sort registers the sort dialog, and is reused after that.
    /// </summary>
    private int mSortDialogId = -1;

    private List<BaseUiTween> mUiSlideList;
    private CardListPanelCtrl mCardListCtrl;
    private BottomDeckInfoPanelCtrl mBottomDeckInfoPanelCtrl;

    #endregion
    //**********************************************************//
    #region Static Field

    public static long selectCardIdx = 0;
    /// <summary>
    /// Must be set by TeamEditPhase before startPhase runs; startPhase filters it by
    /// selectTeamEditDeckIdx.
    /// </summary>
    public static List<Deck> teamMemberSelectDeckList;
    #endregion
    //**********************************************************//
    #region Public Method

    //---------------------------------------------------
    /// <summary>
    /// 初期化 @
    /// </summary>
    //---------------------------------------------------
    public override IEnumerator initPhase()
    {
        //------ 初期化処理 ------//

        mUiSlideList = new List<BaseUiTween>();    // MEMO : 画面表示時に再生するTweenのリスト
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
        mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
        mBottomDeckInfoPanelCtrl = transform.GetComponentInChildren<BottomDeckInfoPanelCtrl>();

        isFinishInit = true;
        yield break;
    }


    //---------------------------------------------------
    /// <summary>
    /// フェーズ開始 @
    /// </summary>
    //---------------------------------------------------
    public override IEnumerator startPhase()
    {
        // MEMO : 遷移してもソート順が維持されるようにする
        mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 1);

        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.TEAM_MEMBER_SELECT);
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(mSortType);

        // -1 means nothing was picked. Only a tap on an undimmed card replaces it before going
        // back.
        TeamMemberSelectPhase.selectCardIdx = -1;

        // The cards arrive already in the restored sort order.
        List<CardBag> card_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType);
        List<long> list = new List<long>();

        // Narrows the list to the deck being edited. deck_list[0] below relies on it holding at
        // least one match.
        List<Deck> deck_list = TeamMemberSelectPhase.teamMemberSelectDeckList.FindAll(x => x.deck_idx == TeamEditPhase.selectTeamEditDeckIdx);
        mCardListCtrl.init(card_list, deck_list, mSortType, false);
        mBottomDeckInfoPanelCtrl.init();
        {
            // The slot being replaced; its cost is taken out of the deck total below.
            Deck deck = deck_list[0];
            CardDeck deck_card = deck.card_list.Find(x => x.deck_order == TeamEditPhase.selectTeamEditMemberOrder);
            MstItemCard mst_item_card = deck_card.card.getMstItemCard();

            // MEMO : 指定デッキコスト合計
            int cost = 0;
            // Adds up the master cost of each card in the deck.
            deck.card_list.ForEach(x => cost += SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(x.card.item_id).cost);

            int max_cost = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max;

            // MEMO : マイナスにならないように調整する．
            cost = Mathf.Clamp(cost - mst_item_card.cost, 0, max_cost);

            // The bottom panel shows this reduced total against deck_cost_max.
            mBottomDeckInfoPanelCtrl.setDeckCost(cost, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max);

            // MEMO : 指定デッキにセットした場合にコストを超える場合はグレーアウトする．
            foreach (CardBag card in card_list)
            {
                // 自分がデッキに組み込まれているカードならTrue
                bool is_card_in_the_deck = deck.card_list.Exists(x => x.card.card_idx == card.card_idx);

                // Example with max_cost 40 and cost 22: a card costing 20 makes 42 and is dimmed
                // unless already in the deck; a card costing 18 makes exactly 40 and stays
                // selectable.
                if ((cost + card.getMstItemCard().cost) > max_cost && !is_card_in_the_deck)
                {
                    list.Add(card.card_idx);
                }
            }
        }
        // card_idx values of the cards that a tap may not select.
        mCardListCtrl.setDimmedCardList(list);

        // The footer slides in too, and the loop below also waits for it to finish.
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

        // MEMO : 登場Tweenを待つ
        mUiSlideList.ForEach(x => x.playIn());
        // Waits until every tween and the footer have stopped playing.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
        {
            yield return null;
        }

        isFinishEntryAnime = true;
    }

    //---------------------------------------------------
    /// <summary>
    /// フェーズ終了 @
    /// </summary>
    //---------------------------------------------------
    public override IEnumerator exitPhase()
    {
        // MEMO : 遷移してもソート順が維持されるようにする
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
        // Saved right after setData so the sort type persists before the exit animation.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

        // MEMO : アニメーション終了待ち
        mUiSlideList.ForEach(x => x.playOut());
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
        {
            yield return null;
        }

        // The dialog is released after the slide-out has finished.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);

        isFinishEntryAnime = true;
    }


    //---------------------------------------------------
    /// <summary>
    /// コントローラーからの通知受信．@
    /// </summary>
    //---------------------------------------------------
    public override void receiver(GameObject obj)
    {
        //------ 変数定義 ------//

        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager bm = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Buttons are told apart by the CtrlObject name. Prefixed names are handled in default.
        switch (ctrl.name)
        {
            //------ 共通処理 ------//

            // MEMO : 戻る
            case "bt_com_back":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                bm.backPhase();
                break;


            // MEMO : ソート
            case "bt_com_sort":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
                {
                    // Here the sort button registers the SortDialog prefab. Its buttons start with
                    // dlg_bt_ and are routed to updateDialogBtProc.
                    mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
                }
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
                break;

            default:
                {
                    // Dialog buttons go through a coroutine that reads strVal and intVal.
                    if (ctrl.name.IndexOf("dlg_bt_") == 0)
                    {
                        StartCoroutine(updateDialogBtProc(obj));
                    }
                    else if (ctrl.name.IndexOf("Card_") == 0)
                    {
                        CardPanelCtrl self_ctrl = obj.GetComponent<CardPanelCtrl>();

                        long card_id = self_ctrl.cardBag.card_idx;

                        // MEMO : 詳細表示の抑止
                        if (ctrl.isHold)
                        {
                            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);

                            CardDetailPhase.setDetailCard(self_ctrl.cardBag);
                            bm.changePhase("CardDetailPhase");
                        }
                        else if (!self_ctrl.isDimmed)
                        {       // カード消去状態ならセットできない。
                            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                            // TeamEditPhase.startPhase reads this after backPhase.
                            TeamMemberSelectPhase.selectCardIdx = card_id;
                            bm.backPhase();
                        }
                        else
                        {
                            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                        }
                    }
                    break;
                }
        }
        return;
    }

    //---------------------------------------------------
    /// <summary>
    /// ソートを実行する
    /// </summary>
    //---------------------------------------------------
    private void sort(SortDialog.SORT_TYPE sort_type)
    {
        // Stored so exitPhase saves the new sort order.
        mSortType = sort_type;
        mCardListCtrl.sort(sort_type);

        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;

        header.setSpriteBtSort(sort_type);
    }


    //---------------------------------------------------
    /// <summary>
    /// ダイアログのボタン用．@
    /// </summary>
    //---------------------------------------------------
    private IEnumerator updateDialogBtProc(GameObject obj)
    {
        // Uses strVal to choose the action. For "Sort", intVal gives the SORT_TYPE to apply.
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();

        // MEMO : ソートダイアログを閉じる．
        switch (ctrl.strVal)
        {
            case "SortDialogClose":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                break;
            case "Sort":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                sort((SortDialog.SORT_TYPE)ctrl.intVal);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                break;
        }

        yield break;
    }
    #endregion
    //**********************************************************//
    #region Private Method


    private void requestDeckSetSuccess(RequestBase nobj)
    {
        RequestAPItoMSGP aObj = (RequestAPItoMSGP)nobj;
        IList deck_list = aObj.response["deck_list"] as IList;
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateDeck(deck_list);
    }
    #endregion
}
