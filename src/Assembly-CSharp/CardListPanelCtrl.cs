/*
 * Builds and manages a scrollable grid of card panels that supports selecting several cards. init
 * clears any selection, destroys the old panels, creates one CardPanelCtrl per card and marks
 * cards that are in a deck or new. Selection state lives both in mSelectedCardCtrlList and in each
 * panel's isSelected and isDimmed flags, and selectCard, deselectCard and setDimmedCardList keep
 * these in step. Lookups by card_idx scan the grid's children, so they find only panels that init
 * has created.
 */
using System;
using System.Collections.Generic;
using Cymemex.Server;
using UnityEngine;

public class CardListPanelCtrl : MonoBehaviour
{
    public const string ITEM_PREFIX = "Card_";
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/CardList";
    public int selectCardCount
    {
        get
        {
            return this.mSelectedCardCtrlList.Count;
        }
    }

    public int cardListCount
    {
        get
        {
            if (this.mCardList == null)
            {
                return 0;
            }
            return this.mCardList.Count;
        }
    }

    /// <summary>
    /// Upper bound on simultaneous selections; Awake sets it to DEFAULT_MAX_CARD_SELECT, and init
    /// restores 99 if it has been set to zero.
    /// </summary>
    public int selectCardMax { get; set; }

    public bool isViewBadgeNum { get; private set; }

    private void Awake()
    {
        mSelectedCardCtrlList = new List<CardPanelCtrl>();
        this.mDragPanel = base.gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
        this.mGrid = this.mDragPanel.GetComponentInChildren<UIGrid_Ex>();
        this.selectCardMax = DEFAULT_MAX_CARD_SELECT;
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    public void init(List<CardBag> card_list, SortDialog.SORT_TYPE sort_type, bool is_view_badge_num)
    {
        this.init(card_list, SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeckList(), sort_type, is_view_badge_num);
    }

    public void init(List<CardBag> card_list, List<Deck> deck_list, SortDialog.SORT_TYPE sort_type, bool is_view_badge_num)
    {
        // Deselecting comes before the old panels are destroyed, so the selection list keeps no
        // entries for panels that are about to go.
        this.deselectCardAll();

        this.mCardList = CardBag.sortBagCardList(card_list, sort_type);

        this.isViewBadgeNum = is_view_badge_num;

        if (this.selectCardMax == 0)
        {
            this.selectCardMax = 99;
        }

        List<CardPanelCtrl> list = new List<CardPanelCtrl>(this.mGrid.gameObject.GetComponentsInChildren<CardPanelCtrl>());
        foreach (CardPanelCtrl obj in list)
        {
            NGUITools.Destroy(obj.gameObject);
        }
        this.mGrid.Reposition();
        for (int i = 0; i < card_list.Count; i++)
        {
            CardBag card_bag = card_list[i];
            UnityEngine.Object original = Resources.Load(CardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
            GameObject gameObject = NGUITools.AddChild(this.mGrid.gameObject, (GameObject)original);
            // The index is zero-padded to 20 digits so that alphabetical order of names matches
            // index order; for example, index 7 becomes "Card_00000000000000000007", which sorts
            // ahead of "Card_00000000000000000012".
            gameObject.name = string.Format("{0}{1:D20}", CardListPanelCtrl.ITEM_PREFIX, i);
            NGUITools.SetActive(gameObject, true);
            CardPanelCtrl component = gameObject.GetComponent<CardPanelCtrl>();
            component.init(i, card_bag);
            // A card that appears in any deck gets the DECK icon; one match is enough, so the loop
            // stops there.
            foreach (Deck deck in deck_list)
            {
                if (deck.card_list.FindIndex((CardDeck x) => x.card.card_idx.Equals(card_bag.card_idx)) >= 0)
                {
                    component.setTopIcon(CardPanelCtrl.ICON_TYPE.DECK);
                    break;
                }
            }
            // This check runs after the deck check, so a card that is both new and in a deck ends
            // up showing the NEW icon.
            foreach (int value in SingletonMonoBehaviour<DataFrameCtrl>.Instance.getNewCardIdList())
            {
                if (value == card_bag.item_id)
                {
                    component.setTopIcon(CardPanelCtrl.ICON_TYPE.NEW);
                    break;
                }
            }
            component.setBottomInfo(sort_type);
        }
        // The new-card list is emptied only after every panel has been checked, so NEW marks
        // appear on this build and not on later ones.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.clearNewCardIdList();
        this.mGrid.sorted = true;
        this.mGrid.Reposition();
        this.mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
    }

    /// <summary>
    /// Each listed card that has a panel is first deselected, because deselectCard refuses dimmed
    /// panels, and is then marked dimmed and greyed. Unknown indices are ignored, and a null list
    /// does nothing.
    /// </summary>
    public void setDimmedCardList(List<long> card_idx_list)
    {
        if (card_idx_list == null)
        {
            return;
        }
        foreach (long card_idx in card_idx_list)
        {
            GameObject cardObject = this.getCardObject(card_idx);
            if (cardObject == null)
            {
            }
            else
            {
                CardPanelCtrl component = cardObject.GetComponent<CardPanelCtrl>();
                this.deselectCard(card_idx);
                component.isDimmed = true;
                component.setCardLight(false);
            }
        }
    }

    /// <summary>
    /// This goes through selectCard, so cards that are missing, already selected, dimmed, or beyond
    /// selectCardMax are skipped without notice.
    /// </summary>
    public void setSelectedCardList(List<long> card_idx_list)
    {
        if (card_idx_list == null)
        {
            return;
        }
        foreach (long card_idx in card_idx_list)
        {
            this.selectCard(card_idx);
        }
    }

    public List<long> getSelectedCardIdxList()
    {
        List<long> list = new List<long>();
        foreach (CardPanelCtrl cardPanelCtrl in this.mSelectedCardCtrlList)
        {
            list.Add(cardPanelCtrl.cardBag.card_idx);
        }
        return list;
    }

    /// <summary>
    /// Returns false for a missing panel, for one already selected or dimmed, or when
    /// selectCardCount has reached selectCardMax. The badge number is the count after adding, so
    /// the first selection shows 1 and the third shows 3.
    /// </summary>
    public bool selectCard(long card_idx)
    {
        GameObject cardObject = this.getCardObject(card_idx);
        if (cardObject == null)
        {
            return false;
        }
        CardPanelCtrl component = cardObject.GetComponent<CardPanelCtrl>();
        if (component.isSelected || component.isDimmed || this.selectCardCount >= this.selectCardMax)
        {
            return false;
        }
        this.mSelectedCardCtrlList.Add(component);
        // Selected cards are drawn grey; deselectCard lights them again.
        component.setCardLight(false);
        component.isSelected = true;
        if (this.isViewBadgeNum)
        {
            component.setBadgeNum(this.isViewBadgeNum, this.selectCardCount);
        }
        return true;
    }

    /// <summary>
    /// Searches only the selection list; returning right after Remove stops the foreach from
    /// continuing over the changed list. A match that is dimmed or not flagged as selected stays in
    /// the list and returns false. After a removal the remaining badges are renumbered, so
    /// deselecting the second of three leaves badges 1 and 2.
    /// </summary>
    public bool deselectCard(long card_idx)
    {
        foreach (CardPanelCtrl cardPanelCtrl in this.mSelectedCardCtrlList)
        {
            if (card_idx == cardPanelCtrl.cardBag.card_idx)
            {
                if (!cardPanelCtrl.isSelected || cardPanelCtrl.isDimmed)
                {
                    return false;
                }
                this.mSelectedCardCtrlList.Remove(cardPanelCtrl);
                cardPanelCtrl.setCardLight(true);
                cardPanelCtrl.isSelected = false;
                cardPanelCtrl.setBadgeNum(false, 0);
                this.updateBadgeNum();
                return true;
            }
        }
        return false;
    }

    public void deselectCardAll()
    {
        // Walks backwards because each successful deselectCard removes an entry; Clear then drops
        // any entries that deselectCard refused, such as dimmed panels.
        for (int i = this.selectCardCount - 1; i >= 0; i--)
        {
            CardPanelCtrl cardPanelCtrl = this.mSelectedCardCtrlList[i];
            if (cardPanelCtrl.cardBag)
            {
                this.deselectCard(cardPanelCtrl.cardBag.card_idx);
            }
        }
        this.mSelectedCardCtrlList.Clear();
    }

    private void updateBadgeNum()
    {
        for (int i = 0; i < this.selectCardCount; i++)
        {
            CardPanelCtrl cardPanelCtrl = this.mSelectedCardCtrlList[i];
            cardPanelCtrl.setBadgeNum(this.isViewBadgeNum, i + 1);
        }
    }

    /// <summary>
    /// Re-sorts the stored list, then renames and re-indexes the existing panels to match without
    /// recreating them. Every card in mCardList must still have a panel, because the object found
    /// for it is used without a check.
    /// </summary>
    public void sort(SortDialog.SORT_TYPE sort_type)
    {
        this.mCardList = CardBag.sortBagCardList(this.mCardList, sort_type);
        for (int i = 0; i < this.mCardList.Count; i++)
        {
            CardBag cardBag = this.mCardList[i];
            GameObject cardObject = this.getCardObject(cardBag.card_idx);
            cardObject.name = string.Format("{0}{1:D20}", CardListPanelCtrl.ITEM_PREFIX, i);
            CardPanelCtrl component = cardObject.GetComponent<CardPanelCtrl>();
            component.setBottomInfo(sort_type);
            // Refreshes the panel's event index so it matches the panel's new position.
            component.setEvent(i);
        }
        this.mGrid.sorted = true;
        this.mGrid.Reposition();
    }

    /// <summary>
    /// Negative indices return null at once; otherwise the grid's children are scanned in order,
    /// and the first panel with a matching card_idx is returned.
    /// </summary>
    public GameObject getCardObject(long card_idx)
    {
        if (card_idx < 0L)
        {
            return null;
        }
        for (int i = 0; i < this.mGrid.gameObject.transform.childCount; i++)
        {
            GameObject gameObject = this.mGrid.gameObject.transform.GetChild(i).gameObject;
            CardPanelCtrl component = gameObject.GetComponent<CardPanelCtrl>();
            if (component.cardBag.card_idx == card_idx)
            {
                return gameObject;
            }
        }
        return null;
    }

    public CardPanelCtrl getCardPanelCtrl(long card_idx)
    {
        GameObject cardObject = this.getCardObject(card_idx);
        if (cardObject)
        {
            return cardObject.GetComponent<CardPanelCtrl>();
        }
        return null;
    }

    public bool isSelectedCardIdx(long card_idx)
    {
        foreach (CardPanelCtrl cardPanelCtrl in this.mSelectedCardCtrlList)
        {
            if (cardPanelCtrl.cardBag.card_idx == card_idx && cardPanelCtrl.isSelected)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike isSelectedCardIdx, which checks only the selection list, this scans the grid cells up
    /// to cellMax.
    /// </summary>
    public bool isDimmedCardIdx(long card_idx)
    {
        for (int i = 0; i < this.mGrid.cellMax; i++)
        {
            GameObject cellObject = this.mGrid.getCellObject(i);
            CardPanelCtrl component = cellObject.GetComponent<CardPanelCtrl>();
            if (component.cardBag.card_idx == card_idx && component.isDimmed)
            {
                return true;
            }
        }
        return false;
    }

    public void setCardPanelTopIcon(long card_idx, CardPanelCtrl.ICON_TYPE icon_type)
    {
        GameObject cardObject = this.getCardObject(card_idx);
        if (cardObject)
        {
            CardPanelCtrl component = cardObject.GetComponent<CardPanelCtrl>();
            component.setTopIcon(icon_type);
        }
    }

    private UIDraggablePanel_Ex mDragPanel;

    private UIGrid_Ex mGrid;

    private List<CardBag> mCardList;

    /// <summary>
    /// Selected panels in the order they were selected; a panel's position in this list plus one is
    /// its badge number.
    /// </summary>
    private List<CardPanelCtrl> mSelectedCardCtrlList;

    public const int DEFAULT_MAX_CARD_SELECT = 99;
}
