/*
 * Shows the player's bag cards so a base card can be chosen for rebirth. initPhase collects the
 * slide tweens of the shared header and of this phase, finds the card list and indexes widgets.
 * startPhase restores the saved sort and decides whether to keep the static selection, then builds
 * the list with cards that cannot be chosen dimmed. It then fades in and slides the UI in. In
 * receiver, a tap on an undimmed card stores its index in selectBaseCardIdx, clears the material
 * when the base changes, and opens CardRebirthConfirmPhase; a long press opens the card's details.
 * exitPhase saves the sort type and slides out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カード再誕選択フェーズ.
/// </summary>
public class CardRebirthSelectBasePhase : BaseHomePhase
{
    //=========================================================================
    // 定数.
    //=========================================================================
    public const string PHASE_NAME = "CardRebirthSelectBasePhase";

    /// <summary>
    /// Each selection phase has its own key, so each screen remembers its own sort order.
    /// </summary>
    private const string LOCAL_DATA_KEY_SORT_TYPE = "CardRebirthSelectBasePhase_sort_type";

    //=========================================================================
    // メンバ変数.
    //=========================================================================
    private List<BaseUiTween> mUiSlideList;
    private WidgetCollectionCtrl widgetCtrl;
    private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
    private CardListPanelCtrl mCardListCtrl;
    /// <summary>
    /// -1 means no dialog is registered yet. The sort dialog is registered on the first sort tap
    /// and then reused.
    /// </summary>
    private int mSortDialogId = -1;

    //=========================================================================
    // 再誕フェーズ間の受け渡し情報.
    //=========================================================================
    public static long selectBaseCardIdx = -1;		// 選択したベースカードのインデックス.

    //=========================================================================
    // 関数.
    //=========================================================================

    /// <summary>
    /// 初期化フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator initPhase()
    {
        mUiSlideList = new List<BaseUiTween>();
        // Header tweens are included so the header slides together with this phase. The wait loops
        // treat any tween that is still playing as busy.
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
        widgetCtrl.scanWidgets(gameObject);

        mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();

        // The base initPhase runs last, after the references it may rely on are set.
        yield return StartCoroutine(base.initPhase());
    }

    /// <summary>
    /// 開始フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator startPhase()
    {
        // ソート情報の初期化.
        mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 1);

        // ヘッダーを設定.
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_REBIRTH_SELECTBASE);
        // The header is cast to HeaderSort so its sort button sprite can show the sort type
        // restored above, which defaults to 1 when nothing is saved.
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(mSortType);

        // 初期化情報を更新.
        if (!SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardDetailPhase") &&
            !SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardRebirthConfirmPhase") &&
            !SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase(PHASE_NAME) &&
            !SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardRebirthSelectMaterialPhase"))
        {
            // The selection is kept only when coming from detail, confirm, this phase or material
            // selection. From any other phase, both the base and material indexes reset to -1.
            selectBaseCardIdx = -1;
            CardRebirthSelectMaterialPhase.selectMaterialCardIdx = -1;
        }

        // カードリストを更新.
        List<CardBag> card_list = new List<CardBag>(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType));
        // The list is copied, so the list handed to updateCardListCtrl is separate from the one
        // getCardList returned.
        updateCardListCtrl(card_list);

        // アニメ開始.
        SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
        // The fade finishes before the slide tweens start.
        while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
        {
            yield return null;
        }

        foreach (BaseUiTween slide in mUiSlideList)
        {
            slide.playIn();
        }
        // FindIndex returns 0 or more while any tween still plays, so this polls once a frame
        // until every tween has stopped.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
        {
            yield return null;
        }

        // The base startPhase runs only after the slide-in has finished.
        yield return StartCoroutine(base.startPhase());
    }

    /// <summary>
    /// 終了フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator exitPhase()
    {
        // ソート情報を保存.
        DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        // The sort type is saved on every exit, including a move to the detail screen, so it is
        // read back in startPhase.
        dfc.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
        dfc.localData.save();

        mUiSlideList.ForEach(x =>
        {
            x.playOut();
        });
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
        {
            yield return null;
        }
        yield return StartCoroutine(base.exitPhase());
    }

    /// <summary>
    /// イベントの受取先.
    /// </summary>
    /// <param name="obj">イベント発生オブジェクト.</param>
    public override IEnumerator receiver(GameObject obj)
    {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Fixed buttons are matched by GameObject name and end the handler. Any other name falls
        // through to the card and dialog handling below.
        switch (ctrl.name)
        {
            // 戻るボタン.
            case "bt_com_back":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);

                    manager.backPhase();
                }
                yield break;

            // ソートボタン.
            case "bt_com_sort":
                {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    // A dialog is registered only when the id is not registered, so repeated sort
                    // taps reuse one dialog.
                    if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
                    {
                        mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
                    }

                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
                }
                yield break;
        }

        // カードボタン.
        if (ctrl.name.IndexOf("Card_") == 0)
        {
            // Objects whose names start with "Card_" are card panels and carry a CardPanelCtrl
            // with their bag entry.
            CardPanelCtrl card_ctrl = obj.GetComponent<CardPanelCtrl>();
            long card_idx = card_ctrl.cardBag.card_idx;
            // A long press opens details for any card, dimmed ones included.
            if (ctrl.isHold)
            {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);

                // 詳細表示.
                if (mCardListCtrl.isSelectedCardIdx(card_idx) || CardRebirthSelectBasePhase.selectBaseCardIdx == card_idx ||
                    CardRebirthSelectMaterialPhase.selectMaterialCardIdx == card_idx)
                {
                    CardDetailPhase.setDetailCard(card_ctrl.cardBag);
                }
                else
                {
                    CardDetailPhase.setDetailCard(card_ctrl.cardBag);
                }

                // The detail card is set before the phase change so CardDetailPhase can show it.
                manager.changePhase("CardDetailPhase");
            }
            else
            {
                // 変更不可カードのタップは何も反応させない.
                if (!mCardListCtrl.isDimmedCardIdx(card_idx))
                {
                    // Dimmed cards, those in a deck or without rebirth data, get no sound and no
                    // selection.
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                    // 違うカードを選択している時は素材カードをクリアしておく.
                    if (selectBaseCardIdx != card_idx)
                    {
                        // A material chosen for a previous base is dropped. For example, base 10
                        // with material 20, then a tap on card 11, leaves the material at -1.
                        // Tapping the same base again keeps it.
                        CardRebirthSelectMaterialPhase.selectMaterialCardIdx = -1;
                        CardRebirthSelectMaterialPhase.selectMaterialCardItemId = -1;
                    }

                    // 確認へ.
                    selectBaseCardIdx = card_idx;
                    // The base index is stored before the phase changes, so the confirm phase and
                    // later phases read the new base.
                    manager.changePhase("CardRebirthConfirmPhase");
                }
            }
        }
        else
        {
            // ダイアログ系.
            switch (ctrl.strVal)
            {
                // ソートダイアログを閉じる.
                case "SortDialogClose":
                    // Closes the sort dialog without changing the sort.
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                    break;

                // ソート.
                case "Sort":
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                    // intVal carries the chosen sort type. The list and header are updated before
                    // the dialog closes.
                    sort((SortDialog.SORT_TYPE)ctrl.intVal);
                    SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
                    break;

                default:
                    // Dialog events not handled here are passed on to the base receiver.
                    yield return StartCoroutine(base.receiver(obj));
                    break;
            }
        }
    }

    /// <summary>
    /// カードのソート.
    /// </summary>
    /// <param name="sort_type">ソートの種類.</param>
    private void sort(SortDialog.SORT_TYPE sort_type)
    {
        // The new type is stored so that exitPhase saves it.
        mSortType = sort_type;
        mCardListCtrl.sort(sort_type);

        // ヘッダーを更新.
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(sort_type);
    }

    /// <summary>
    /// カードリストの更新.
    /// </summary>
    /// <param name="card_list">カードリスト.</param>
    private void updateCardListCtrl(List<CardBag> card_list)
    {
        // The list is shown first, then the dimmed set is built and applied below.
        mCardListCtrl.init(card_list, mSortType, true);

        // 再誕不可リスト作成.
        List<long> card_idx_list = new List<long>();
        DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

        // デッキ内のカードは変更不可.
        for (int i = 0; i < dfc.getDeckCount(); i++)
        {
            Deck deck = dfc.getDeck(i);
            foreach (CardDeck card_deck in deck.card_list)
            {
                // A card in several decks is added once. For example, a card_idx of 7 in decks 0
                // and 2 is listed a single time.
                if (card_idx_list.FindIndex(x => x == card_deck.card.card_idx) < 0)
                {
                    card_idx_list.Add(card_deck.card.card_idx);
                }
            }
        }

        // 再誕できないカードは変更不可.
        foreach (CardBag card_bag in card_list)
        {
            // Cards with no rebirth master data cannot be a base and are dimmed, unless they are
            // already listed from a deck.
            if (card_idx_list.FindIndex(x => x == card_bag.card_idx) < 0 &&
                card_bag.getMstItemCardRebirth() == null)
            {
                card_idx_list.Add(card_bag.card_idx);
            }
        }

        // The combined set of deck cards and cards that cannot be reborn is dimmed in the list.
        mCardListCtrl.setDimmedCardList(card_idx_list);
    }
}
