/*
 * Shows the sale, evolution and strengthen buttons for an owned card and turns each one on or off
 * according to deck membership, evolution data and level caps. Awake tags each button with the
 * event string that the detail phase's receiver matches. A null card hides all three buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDetailSubPanelCtrl : WidgetCollectionCtrl
{
    public const string EVENT_BT_SALE = "CardDetailSubPanelCtrl_EventButtonSale";
    public const string EVENT_BT_EVOLUTION = "CardDetailSubPanelCtrl_EventButtonEvolution";
    public const string EVENT_BT_STRENGTHEN = "CardDetailSubPanelCtrl_EventButtonStrengthen";

    private GameObject mSaleButtonObject;
    private GameObject mEvolutionButtonObject;
    private GameObject mStrengthenButtonObject;


    
    protected override void Awake()
    {
        base.Awake();

        mSaleButtonObject = Util.findChildRecursion(this.transform, "bt_sale");
        mEvolutionButtonObject = Util.findChildRecursion(this.transform, "bt_evolution");
        mStrengthenButtonObject = Util.findChildRecursion(this.transform, "bt_strengthen");
        
		
		// Sets each button's CtrlObject to int 0 and its event string.
		Util.setCtrlObjectParam( mSaleButtonObject, 0, EVENT_BT_SALE );
		Util.setCtrlObjectParam( mEvolutionButtonObject, 0, EVENT_BT_EVOLUTION );
		Util.setCtrlObjectParam( mStrengthenButtonObject, 0, EVENT_BT_STRENGTHEN );
    }

    public void init(CardBag card_bag)
    {
        if (card_bag != null) {

            DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
            MstItemCard mst_card = data_frame.mstItemCardAll.getData(card_bag.item_id);
            // A missing evolution row for this item disables the evolution button below.
            MstItemCardEvolution mst_evolution = data_frame.mstItemCardEvolutionAll.getData(card_bag.item_id);
            MstSkillAssist mst_skill = data_frame.mstSkillAssistAll.getData(mst_card.assist_skill_id);
            

            bool is_in_deck = false;
            List<Deck> deck_list = data_frame.getDeckList();
            // Stops at the first deck that holds this card_idx; a card in any deck cannot be sold
            // or evolved.
            foreach (Deck deck in deck_list) {
                if (deck.card_list.FindIndex(x => x.card.card_idx.Equals(card_bag.card_idx)) >= 0) {
                    is_in_deck = true;
                    break;
                }
            }


            //売却制限
            bool is_enabled_bt_sale = !is_in_deck;
            //進化させる制限
            bool is_enabled_bt_evolution = (!is_in_deck && mst_evolution != null);
            //強化制限
            bool is_enabled_bt_strengthen = (
                (card_bag.level != mst_card.level_max) &&
                ((mst_card.have_assist_skill) ? (card_bag.assist_skill_lv != mst_skill.assist_skill_lv_max) : true)
            );


            // The buttons are made active first, because a previous null init may have hidden
            // them.
            NGUITools.SetActive(mSaleButtonObject, true);
            NGUITools.SetActive(mEvolutionButtonObject, true);
            NGUITools.SetActive(mStrengthenButtonObject, true);
            mSaleButtonObject.GetComponent<UIButton_EX>().isEnabled = is_enabled_bt_sale;
            mEvolutionButtonObject.GetComponent<UIButton_EX>().isEnabled = is_enabled_bt_evolution;
            mStrengthenButtonObject.GetComponent<UIButton_EX>().isEnabled = is_enabled_bt_strengthen;

        } else {

            NGUITools.SetActive(mSaleButtonObject, false);
            NGUITools.SetActive(mEvolutionButtonObject, false);
            NGUITools.SetActive(mStrengthenButtonObject, false);
        }
    }
}
