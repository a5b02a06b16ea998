/*
 * Rebuilds the grid of material cards needed to evolve a card and records in isAllMaterialHave
 * whether the player owns enough of every material. init clears old cells and reads up to five
 * (item id, count) pairs from the card's evolution master row. It then counts owned cards per item
 * id and adds one cell per material, with an owned-count badge and a lit or dim state. Awake sets
 * the flag false, and init only rewrites it when the card has an evolution row.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionMaterialPanelCtrl : WidgetCollectionCtrl
{
/// <summary>
/// Cell names are this prefix plus the material's slot index, for example
/// "EvolutionMaterialCard_0".
/// </summary>
public const string MATERIAL_ITEM_PREFIX = "EvolutionMaterialCard_";
private UIGrid_Ex mGrid;

public EvolutionMaterialPanelCtrl()
{
	return;
}

public bool isAllMaterialHave {get; private set;}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();
	mGrid = base.gameObject.GetComponentInChildren<UIGrid_Ex>();
	this.isAllMaterialHave = false;
}

public void init(CardBag card_bag, List<ItemBase> card_album_list)
{
	DataFrameCtrl data_frame_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

	MstItemCardEvolution mst_card_evolution = data_frame_ctrl.mstItemCardEvolutionAll.getData(card_bag.item_id);

	// Old cells are collected into a list before destroying them, and the grid is repositioned so
	// no stale layout remains.
	List<EvolutionCardPanelCtrl> material_panel_ctrl_list = new List<EvolutionCardPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<EvolutionCardPanelCtrl>());
	foreach(EvolutionCardPanelCtrl material_panel_ctrl in material_panel_ctrl_list)
	{
		NGUITools.Destroy(material_panel_ctrl.gameObject);
	}
	mGrid.Reposition();

	// The row is tested as a Unity object. With no evolution row the grid is left empty and the
	// flag keeps its previous value.
	if(mst_card_evolution)
	{
		List<List<int>> material_list = new List<List<int>>();
		material_list.Add(new List<int>(){mst_card_evolution.material_item_id1, mst_card_evolution.material_num1});
		material_list.Add(new List<int>(){mst_card_evolution.material_item_id2, mst_card_evolution.material_num2});
		material_list.Add(new List<int>(){mst_card_evolution.material_item_id3, mst_card_evolution.material_num3});
		material_list.Add(new List<int>(){mst_card_evolution.material_item_id4, mst_card_evolution.material_num4});
		material_list.Add(new List<int>(){mst_card_evolution.material_item_id5, mst_card_evolution.material_num5});
		// Slots whose item id is zero or below are unused and dropped, so a row that fills two
		// slots yields a two-entry list.
		material_list.RemoveAll(x => x[0] <= 0);

		List<CardBag> card_bag_list = data_frame_ctrl.getCardList(SortDialog.SORT_TYPE.NONE);
		// Counts owned cards per item id across the whole card list, for example three cards of
		// item 5 give card_have_list[5] = 3.
		Dictionary<int, int> card_have_list = new Dictionary<int, int>();
		foreach(CardBag tmp_card_bag in card_bag_list)
		{
			if(card_have_list.ContainsKey(tmp_card_bag.item_id))
			{
				card_have_list[tmp_card_bag.item_id] += 1;
			}
			else
			{
				card_have_list.Add(tmp_card_bag.item_id, 1);
			}
		}

		// Needs are summed per item id so a material listed in two slots is checked against the
		// combined amount, for example 1 + 2 = 3 needed.
		Dictionary<int, int> material_need_list = new Dictionary<int, int>();
		for(int i=0; i<material_list.Count; ++i)
		{			
			int material_item_id = material_list[i][0];
			int material_num = material_list[i][1];

			if(material_need_list.ContainsKey(material_item_id))
			{
				material_need_list[material_item_id] += material_num;
			}
			else
			{
				material_need_list.Add(material_item_id, material_num);
			}
		}

		// Starts true, and any material that falls short clears it for the whole panel.
		this.isAllMaterialHave = true;
		for(int i=0; i<material_list.Count; ++i)
		{
			// カード素材の設定
			int material_item_id = material_list[i][0];
			if(material_item_id < 0)
			{
				continue;
			}			

			// 素材所持チェック
			bool is_card_active = card_album_list.FindIndex(x => x.item_id == material_item_id) >= 0;

			UnityEngine.Object resource_prefab = Resources.Load(EvolutionCardPanelCtrl.PREFAB_PATH, typeof(GameObject));
			GameObject resource = NGUITools.AddChild(mGrid.gameObject, resource_prefab as GameObject);
			resource.name = MATERIAL_ITEM_PREFIX + i;
			NGUITools.SetActive(resource, true);

			EvolutionCardPanelCtrl material_panel_ctrl = resource.GetComponent<EvolutionCardPanelCtrl>();
			material_panel_ctrl.init(new CardBase(new Dictionary<string, object>{ {"item_id", material_item_id} }), is_card_active);
			
			// The badge shows the owned count, or 0 when the item id is not owned at all.
			material_panel_ctrl.setBadgeNum(true, card_have_list.ContainsKey(material_item_id) ? card_have_list[material_item_id] : 0);
			// Enough means owned minus total need is zero or more. Owning 3 with 3 needed lights
			// the card, while owning 2 with 3 needed leaves it dim.
			bool is_material_enough = card_have_list.ContainsKey(material_item_id) && ((card_have_list[material_item_id] - material_need_list[material_item_id]) >= 0);
			material_panel_ctrl.setCardLight(is_material_enough);
			if(!is_material_enough)
			{
				this.isAllMaterialHave = false;
			}
		}
		
		// Asks the grid to sort and lay out the newly added cells.
		mGrid.sorted = true;
		mGrid.Reposition();
	}
}
}
