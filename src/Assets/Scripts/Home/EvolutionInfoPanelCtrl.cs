/*
 * Fills the evolution info panel. It shows the point cost for the base card's rarity and decides
 * whether the start button is offered. The caller supplies the level and material checks, and this
 * panel adds the money check. Any warning it picks hides the button and shows the warning label.
 */
using UnityEngine;

public class EvolutionInfoPanelCtrl : WidgetCollectionCtrl
{
public EvolutionInfoPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();
}

public void init(CardBag card_bag, bool is_card_lv_max, bool is_all_material_have)
{
	DataFrameCtrl data_frame_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

	//----------------------------------------------------
	// 強化ボタンの有効/無効を設定
	//----------------------------------------------------
	// Ptのチェック
	MstItemCard mst_base_card = data_frame_ctrl.mstItemCardAll.getData(card_bag.item_id);
	// The cost depends only on the base card's rarity, looked up in master data by the bag's item
	// id.
	int evolution_cost = MstItemCard.getEvolutionCost(mst_base_card.rarity);
	bool is_enough_money = data_frame_ctrl.player.money >= evolution_cost;
	setLabel("label_use_money", string.Format("-{0}", evolution_cost));

	// 素材やPtの過不足がある場合は進化ボタンを選択できないようにします
	string warning_msg = string.Empty;
	// The checks run in priority order, so only the first failing reason is shown: no evolution
	// entry, then base level, then materials, then points.
	if(card_bag.getMstItemCardEvolution() == null)
	{
		warning_msg = "これ以上限進化することはできません";
	}
	else if(!is_card_lv_max)
	{
		warning_msg = "ベースカードLvが不足しています";
	}
	else if(!is_all_material_have)
	{
		warning_msg = "素材が不足しています";
	}
	else if(!is_enough_money)
	{
		warning_msg = "強化Ptが不足しています\nカード売却で強化Ptを入手しましょう";
	}

	// The start button is active exactly when no warning was chosen. In that case the warning
	// label fades to alpha 0 and its text is set empty.
	NGUITools.SetActive(Util.findChildRecursion(base.transform, "bt_start"), string.IsNullOrEmpty(warning_msg));
	UILabel warning_label = getLabel("label_warning_msg");
	warning_label.GetComponent<WidgetColorCtrl>().alpha = string.IsNullOrEmpty(warning_msg) ? 0.0f : 1.0f;
	setLabel("label_warning_msg", warning_msg);
}
}
