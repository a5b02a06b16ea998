/*
 * Runs the team edit screen. It keeps a working list of the player's decks, shows the focused
 * deck's ace skill and total cost, and sends all decks to the server when one is confirmed.
 * initPhase collects the panel controllers and tweens. startPhase either rebuilds mDeckList from
 * DataFrameCtrl or, when coming back from TeamMemberSelectPhase or CardDetailPhase, applies the
 * card swap recorded in the static fields. bt_card_change writes the deck and slot into
 * selectTeamEditDeckIdx and selectTeamEditMemberOrder and shares mDeckList through
 * TeamMemberSelectPhase.teamMemberSelectDeckList; the member screen then writes its pick into
 * selectCardIdx. Once init has finished, Update refreshes the pager, labels, skill and cost every
 * frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server;

public class TeamEditPhase : BaseHomePhase
{
    //--------------------------------------------------------------//
    #region define

    #endregion
    //**********************************************************//
    #region Const Field

    //--------------------------------------------------
    //定数定義

    public const string PHASE_NAME = "TeamEditPhase";

    /// <summary>
    /// Key under which the sort type is kept in localData. startPhase reads it and exitPhase writes
    /// and saves it, so the order survives leaving the screen.
    /// </summary>
    private const string LOCAL_DATA_KEY_SORT_TYPE = "TeamEditPhase_sort_type";
    public const string DECK_HEADER_NAME = "Deck_";
    public const string CARD_HEADER_NAME = "Card_";

    #endregion
    //**********************************************************//
    #region Serialize Field

    #endregion
    //**********************************************************//
    #region Field Method

    private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.CARD_LEVEL_HIGH;
    /// <summary>
    /// Id returned by CommonUiDialogCtrl.registDialog. It stays -1 until the sort button first
    /// registers the dialog, and later presses reuse it.
    /// </summary>
    private int mSortDialogId = -1;

    /// <summary>
    /// Tweens from the shared header and from this phase's own children. Entry and exit both wait
    /// until none of them reports isPlay.
    /// </summary>
    private List<BaseUiTween> mUiSlideList;
    /// <summary>
    /// Deck list handed to DeckListPanelCtrl and TeamMemberSelectPhase. A returning startPhase
    /// edits these Deck objects in place with setCard.
    /// </summary>
    private List<Deck> mDeckList;

    private DeckListPanelCtrl mDeckListPanelCtrl;
    private DeckSelectPanelCtrl mDeckSelectPanelCtrl;
    private BottomDeckInfoPanelCtrl mBottomDeckInfoPanelCtrl;
    private PagerPanelCtrl mPagerPanelCtrl;
    private TeamSkillPanelCtrl mTeamSkillPanelCtrl;

    #endregion
    //**********************************************************//
    #region Static Field



    // MEMO : 別画面から戻ったときに、デッキのカード入れ替え後のデータを保持する．
    public static int selectTeamEditDeckIdx = 0;
    /// <summary>
    /// Together with selectTeamEditDeckIdx, this records which deck and slot bt_card_change left
    /// from. -1 means no pending edit; both are reset in initPhase and after each startPhase.
    /// </summary>
    public static int selectTeamEditMemberOrder = 0;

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
        // Header tweens are included so the shared header slides in and out together with this
        // page.
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
        mDeckListPanelCtrl = transform.GetComponentInChildren<DeckListPanelCtrl>();
        mDeckSelectPanelCtrl = transform.GetComponentInChildren<DeckSelectPanelCtrl>();
        mBottomDeckInfoPanelCtrl = transform.GetComponentInChildren<BottomDeckInfoPanelCtrl>();
        mPagerPanelCtrl = transform.GetComponentInChildren<PagerPanelCtrl>();
        mTeamSkillPanelCtrl = transform.GetComponentInChildren<TeamSkillPanelCtrl>();

        // MEMO : 別フェーズから戻ってきた時は、Deckの情報を書き換えない．
        mDeckList = new List<Deck>();

        // Cleared so a selection left over from an earlier visit is not taken as a pending swap.
        TeamEditPhase.selectTeamEditDeckIdx = -1;
        TeamEditPhase.selectTeamEditMemberOrder = -1;

        // Update checks this flag, so it does not touch the controllers before they have been
        // looked up above.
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
        mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 7);

        // Switches the common header to its sort layout with this screen's caption, then shows the
        // restored sort type on the sort button.
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.TEAM_EDIT);
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(mSortType);

        DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        // Focus starts on the player's current deck. It is replaced below by the deck that was
        // being edited when coming back from another phase.
        int current_deck_idx = dfc.player.current_deck_idx;

        // MEMO : デッキの変更。
        if (SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase(TeamMemberSelectPhase.PHASE_NAME) || SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardDetailPhase"))
        {
            // All three must be set. TeamMemberSelectPhase sets selectCardIdx to -1 on start and
            // only changes it when an undimmed card is tapped, so going back without a pick skips
            // the swap.
            if (selectTeamEditDeckIdx >= 0 && selectTeamEditMemberOrder >= 0 && TeamMemberSelectPhase.selectCardIdx >= 0)
            {
                // Swap example: the deck has card A at order 1 and card B at order 3, the user
                // edited slot 1 and picked B. Then out_card is A and in_card is B. deck_card finds
                // B at order 3, so order 3 gets A and order 1 gets B, which avoids the same card
                // sitting in two slots.
                Deck deck = mDeckList.Find(x => x.deck_idx == selectTeamEditDeckIdx);
                CardBag out_card = deck.card_list.Find(x => x.deck_order == selectTeamEditMemberOrder).card;
                CardBag in_card = dfc.getBagCard(TeamMemberSelectPhase.selectCardIdx);

                CardDeck deck_card = deck.card_list.Find(x => x.card.card_idx == in_card.card_idx);
                // Holds only when the picked card is already somewhere in this deck. Otherwise the
                // picked card simply replaces out_card below.
                if (deck_card)
                {
                    // This must run before the next setCard; deck_card.deck_order was found while
                    // the deck still held the old layout.
                    deck.setCard(deck_card.deck_order, out_card);
                }
                deck.setCard(selectTeamEditMemberOrder, in_card);
            }

            // Keeps the deck that was being edited in focus, even when no card was picked.
            if (selectTeamEditDeckIdx >= 0)
            {
                current_deck_idx = selectTeamEditDeckIdx;
            }
        }
        else
        {
            // MEMO : 新規取得の場合は、デッキリストを更新する．
            mDeckList.Clear();

            // A fresh entry rebuilds mDeckList from DataFrameCtrl, so swaps that were never sent
            // with bt_deck_select are dropped.
            for (int i = 0; i < dfc.getDeckCount(); i++)
            {
                mDeckList.Add(new Deck(dfc.getDeckList()[i]));
            }
        }

        // The hand-off has now been used. Clearing it makes the next entry without a new
        // bt_card_change behave as a fresh one.
        TeamEditPhase.selectTeamEditDeckIdx = -1;
        TeamEditPhase.selectTeamEditMemberOrder = -1;

        // The panels are set up from the possibly swapped list. The pager gets one page per deck
        // and starts at current_deck_idx.
        mDeckListPanelCtrl.init(mDeckList, current_deck_idx, null);
        mBottomDeckInfoPanelCtrl.init();
        mPagerPanelCtrl.init(mDeckList.Count, current_deck_idx);

        // MEMO : 登場Tweenを待つ
        mUiSlideList.ForEach(x => x.playIn());
        // Waits frame by frame until no tween is playing, and only then reports the entry
        // animation as finished.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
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
        // Saved right after setData so the sort type is on disk before the exit animation runs.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

        // MEMO : アニメーション終了待ち
        mUiSlideList.ForEach(x => x.playOut());
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
        {
            yield return null;
        }

        // Released only after the slide-out has finished.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);

        isFinishEntryAnime = true;
    }


    //---------------------------------------------------
    /// <summary>
    /// フェーズ中のコントローラー更新．@
    /// </summary>
    //---------------------------------------------------
    void Update()
    {
        // Nothing runs until initPhase has looked up the controllers.
        if (isFinishInit)
        {
            // With more than one page, the button label and pager follow the focused page. With a
            // single page, both arrows are disabled instead.
            if (mDeckListPanelCtrl.pageMaxCount > 1)
            {
                mDeckSelectPanelCtrl.setLabelSelectBt(mDeckListPanelCtrl.pageIndex);
                mPagerPanelCtrl.setPager(mDeckListPanelCtrl.pageIndex);
            }
            else
            {
                mDeckSelectPanelCtrl.setEnableLeftArrow(false);
                mDeckSelectPanelCtrl.setEnableRightArrow(false);
                mDeckSelectPanelCtrl.setLabelSelectBt(mDeckListPanelCtrl.pageIndex);
            }

            // The cost is recomputed every frame. For each card in the focused deck, its item_id
            // is looked up in the master data and the cost is added. Three cards costing 4, 5 and
            // 6 show 15 against player.deck_cost_max.
            GameObject obj = mDeckListPanelCtrl.getFocusDeckObj();
            DeckPanelCtrl obj_deck_ctrl = obj.GetComponent<DeckPanelCtrl>();
            if (obj_deck_ctrl.deckData)
            {
                set1stSkillInfo(obj_deck_ctrl.deckData.deck_idx);
                // デッキの合計コストを更新する。
                int cost = 0;
                obj_deck_ctrl.deckData.card_list.ForEach(x => cost += SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(x.card.item_id).cost);
                mBottomDeckInfoPanelCtrl.setDeckCost(cost, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max);
            }
        }
    }

    /// <summary>
    /// Finds the deck in mDeckList by deck_idx and reads the master data of its ace card. The ace
    /// skill's name and description are shown only if that card has_ace_skill.
    /// </summary>
    private void set1stSkillInfo(int deck_idx)
    {
        Deck deck = mDeckList.Find(x => x.deck_idx == deck_idx);
        MstItemCard mst_item_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(deck.getAce().item_id);
        // "-" is shown in both labels when the ace card has no ace skill.
        string ace_skill_name = "-";
        string ace_skill_info = "-";
        if (mst_item_ace.have_ace_skill)
        {
            MstSkillAce mst_skill_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(mst_item_ace.ace_skill_id);
            ace_skill_name = mst_skill_ace.skill_name;
            ace_skill_info = mst_skill_ace.getDescription();
        }

        mTeamSkillPanelCtrl.init(ace_skill_name, ace_skill_info);
    }


    //---------------------------------------------------
    /// <summary>
    /// コントローラーからの通知受信．@
    /// </summary>
    //---------------------------------------------------
    public override IEnumerator receiver(GameObject obj)
    {
        //------ 変数定義 ------//

        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        // The current manager handles backPhase and changePhase for every button below.
        BaseManager scm = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Buttons are told apart by the CtrlObject name. Prefixed names such as DeckCard_ fall
        // through to default.
        switch (ctrl.name)
        {
            //------ 共通処理 ------//

            // MEMO :戻る
            case "bt_com_back":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                scm.backPhase();
                break;


            // MEMO : ソート
            case "bt_com_sort":
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                // Despite the field name, this registers TeamRecommendDialog. Its
                // RecommendDialogButton0–3 and dlg_bt_close are handled below.
                if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
                {
                    mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(TeamRecommendDialog.PREFAB_PATH);
                }
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
                break;

            //------ 個別の処理 ------//
            // MEMO : デッキ選択の左右矢印
            case "bt_arrow_left":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    // Wraps around: with 3 pages, left from page 0 goes to page 2.
                    int new_page_index = mDeckListPanelCtrl.pageIndex - 1;
                    if (new_page_index < 0)
                    {
                        new_page_index = mDeckListPanelCtrl.pageMaxCount - 1;
                    }

                    mDeckListPanelCtrl.setPageForcus(new_page_index, true);
                    break;
                }
            case "bt_arrow_right":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    // Wraps around: with 3 pages, right from page 2 goes to page 0.
                    int new_page_index = mDeckListPanelCtrl.pageIndex + 1;
                    if (new_page_index >= mDeckListPanelCtrl.pageMaxCount)
                    {
                        new_page_index = 0;
                    }

                    mDeckListPanelCtrl.setPageForcus(new_page_index, true);
                    break;
                }

            case "dlg_bt_close":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                    break;
                }


            // Each recommend button picks a sort type. That type is applied to the focused deck
            // and shown on the header, and exitPhase will save it.
            case "RecommendDialogButton0":
            case "RecommendDialogButton1":
            case "RecommendDialogButton2":
            case "RecommendDialogButton3":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    GameObject obj_for_deck = mDeckListPanelCtrl.getFocusDeckObj();
                    DeckPanelCtrl obj_ctrl_for_deck = obj_for_deck.GetComponent<DeckPanelCtrl>();
                    int current_deck_idx = obj_ctrl_for_deck.deckData.deck_idx;
                    // Preset so the default branch, reached by none of these four names, still
                    // ends with ALL_PARAM_HIGH.
                    mSortType = SortDialog.SORT_TYPE.ALL_PARAM_HIGH;
                    switch (ctrl.name)
                    {
                        default:
                        case "RecommendDialogButton0":
                            mSortType = SortDialog.SORT_TYPE.ALL_PARAM_HIGH;
                            break;
                        case "RecommendDialogButton1":
                            mSortType = SortDialog.SORT_TYPE.SPRINTER_HIGH;
                            break;
                        case "RecommendDialogButton2":
                            mSortType = SortDialog.SORT_TYPE.CLIMBER_HIGH;
                            break;
                        case "RecommendDialogButton3":
                            mSortType = SortDialog.SORT_TYPE.ALLROUNDER_HIGH;
                            break;
                    }
                    mDeckListPanelCtrl.sort(current_deck_idx, mSortType);

                    HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
                    header.setSpriteBtSort(mSortType);

                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                    break;
                }

            // MEMO : デッキ内にカードの変更ボタン
            case "bt_card_change":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    GameObject deck_obj = mDeckListPanelCtrl.getFocusDeckObj();
                    DeckPanelCtrl deck_ctrl = deck_obj.GetComponent<DeckPanelCtrl>();
                    int current_deck_idx = deck_ctrl.deckData.deck_idx;

                    // ctrl.intVal is the slot's deck_order. startPhase reads both values when the
                    // member screen returns.
                    TeamEditPhase.selectTeamEditDeckIdx = current_deck_idx;
                    TeamEditPhase.selectTeamEditMemberOrder = ctrl.intVal;

                    // The same list instance is shared, so the member screen reads the decks
                    // including any swaps not yet sent.
                    TeamMemberSelectPhase.teamMemberSelectDeckList = this.mDeckList;
                    scm.changePhase(TeamMemberSelectPhase.PHASE_NAME);
                    break;
                }

            // MEMO : デッキ選択ボタン
            case "bt_deck_select":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);

                    // Every deck held by the panel is wrapped as a ChangeDeck and sent, along with
                    // the focused deck's index. requestDeckSetSuccess handles the reply.
                    List<ChangeDeck> change_deck_list = new List<ChangeDeck>();
                    foreach (Deck deck in mDeckListPanelCtrl.getDeckList())
                    {
                        change_deck_list.Add(new ChangeDeck(deck));
                    }

                    GameObject obj_for_deck = mDeckListPanelCtrl.getFocusDeckObj();
                    DeckPanelCtrl obj_ctrl_for_deck = obj_for_deck.GetComponent<DeckPanelCtrl>();
                    SingletonMonoBehaviour<NetworkCtrl>.Instance.deck_set(requestDeckSetSuccess, obj_ctrl_for_deck.deckData.deck_idx, change_deck_list);

                    break;
                }
            default:
                {
                    // Slot buttons are named DeckCard_ plus a suffix, and intVal is the slot
                    // order. Every slot except 5 opens the detail view for the card at that order.
                    if (ctrl.name.IndexOf("DeckCard_") == 0)
                    {        // MEMO : デッキ内のカード選択
                        if (ctrl.intVal != 5)
                        {
                            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                            GameObject deck_obj = mDeckListPanelCtrl.getFocusDeckObj();
                            DeckPanelCtrl deck_ctrl = deck_obj.GetComponent<DeckPanelCtrl>();
                            CardBag card = deck_ctrl.deckData.card_list.Find(x => x.deck_order == ctrl.intVal).card;

                            CardDetailPhase.setDetailCard(card);
                            scm.changePhase("CardDetailPhase");
                        }
                    }

                    break;
                }
        }
        // The base handler runs after this phase's own handling.
        return base.receiver(obj);
    }

    /// <summary>
    /// Errors go to requestFailure. On success, DataFrameCtrl's decks are replaced with the
    /// server's deck_list, the focused deck becomes the current deck, and the screen moves to
    /// TeamMenuPhase.
    /// </summary>
    private void requestDeckSetSuccess(RequestBase nobj)
    {
        // MEMO : 失敗処理
        if (0 != (int)nobj.head.err_code)
        {
            requestFailure(nobj);
        }
        else
        {
            RequestAPItoMSGP aObj = (RequestAPItoMSGP)nobj;
            IList deck_list = aObj.response["deck_list"] as IList;
            SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateDeck(deck_list);

            GameObject obj_for_deck = mDeckListPanelCtrl.getFocusDeckObj();
            DeckPanelCtrl obj_ctrl_for_deck = obj_for_deck.GetComponent<DeckPanelCtrl>();
            SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx(obj_ctrl_for_deck.deckData.deck_idx);
            SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("TeamMenuPhase");
        }
    }
    #endregion
    //**********************************************************//
    #region Private Method


    #endregion
}
