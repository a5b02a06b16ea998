/*
 * Builds the before and after halves of the evolution confirmation panel. init replaces any card
 * panel already in each half with a new prefab instance, whose name is the prefix the confirm
 * phase's receiver matches. It then fills the level, cost, attack and skill labels, the exp slider
 * and the stamina gauge. The before half shows the owned card bag. The after half shows master
 * data for the result of the card's evolution entry, with is_acquired set by whether the album
 * list contains that item. init also sets isCardLvMax, which the confirm phase passes to its info
 * panel.
 */
using System.Collections.Generic;
using Cymemex.Server.Response;
using UnityEngine;

/// <summary>
/// おたから進化ベースカードコントローラー
/// </summary>
public class EvolutionBasePanelCtrl : WidgetCollectionCtrl
{
	// ======================================================== public functions.

	protected override void Awake()
	{
		base.Awake();
	}
	
	public void init(CardBag card_bag, List<ItemBase> card_album_list)
	{
		DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		
		GameObject before = Util.findChildRecursion(transform, "BeforePanel");
		GameObject after  = Util.findChildRecursion(transform, "AfterPanel");
		
		// True only when the level exactly equals the master maximum.
		isCardLvMax = card_bag.level == card_bag.getMstItemCard().level_max;
		
		// ======================================================== before
		EvolutionCardPanelCtrl b_exist = before.GetComponentInChildren<EvolutionCardPanelCtrl>();
		// The earlier panel is destroyed first so that repeated init calls leave only one card in
		// each half.
		NGUITools.Destroy(b_exist.gameObject);
		
		GameObject b_item_panel_sprite = Util.findChildRecursion(before.transform, "CardPanel");

		GameObject b_prefab = Resources.Load(EvolutionCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
		GameObject b_item_obj = NGUITools.AddChild(b_item_panel_sprite.gameObject, b_prefab);
		// The confirm phase's receiver recognizes this panel by this name.
		b_item_obj.name = BEFORE_ITEM_PREFIX;
		NGUITools.SetActive(b_item_obj, true);
		
		EvolutionCardPanelCtrl b_card = b_item_obj.GetComponent<EvolutionCardPanelCtrl>();
		b_card.init(card_bag, true);
		
		WidgetCollectionCtrl ctrlBefore = before.GetComponent<WidgetCollectionCtrl>();

		ctrlBefore.setLabel("label_lv", card_bag.getLevelText(true));
		ctrlBefore.setLabel("label_cost", card_bag.getCostText(true));
		ctrlBefore.setLabel("label_attack", card_bag.getAttackText(true));
		ctrlBefore.setLabel("label_assist_skill_name", card_bag.getAssistSkillName(true));
		ctrlBefore.setLabel("label_assist_skill_lv", card_bag.getAssistSkillLvText(true));
		
		// Exp is divided by 100 and clamped to 0..1; for example, 40 gives 0.4 and 150 gives 1.
		ctrlBefore.setSlider("slider_exp", Mathf.Clamp01((float)card_bag.exp / 100f));

		ScaleGaugeCtrl ctrlBefore2 = Util.findChildRecursion(before.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
		// Stamina is divided by 10 without clamping; for example, 7 gives 0.7.
		ctrlBefore2.value = ((float)card_bag.stamina / 10f);
		
		// ======================================================== after
		MstItemCardEvolution mst_evolution = card_bag.getMstItemCardEvolution();
		// When the card has no evolution entry, the empty master data is used instead of a
		// looked-up result.
		MstItemCard mst_card = (mst_evolution)?
			dfc.mstItemCardAll.getData(mst_evolution.result_item_id):
			MstItemCard.getEmptyData();
		
		// The result counts as acquired when any album entry has the same item id.
		bool is_acquired = card_album_list.FindIndex(x => x.item_id == mst_card.item_id) >= 0;
		CardBase card_base = mst_card.getCardBase(is_acquired?1:0);
		
		EvolutionCardPanelCtrl a_exist = after.GetComponentInChildren<EvolutionCardPanelCtrl>();
		NGUITools.Destroy(a_exist.gameObject);
		
        //アイコン位置に表示する
		GameObject a_item_panel_sprite = Util.findChildRecursion(after.transform, "CardPanel");
		
		GameObject a_prefab = Resources.Load(EvolutionCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
		GameObject a_item_obj = NGUITools.AddChild(a_item_panel_sprite.gameObject, a_prefab);
		a_item_obj.name = AFTER_ITEM_PREFIX;
		NGUITools.SetActive(a_item_obj, true);
		
		// 表示するカードはマスターデータから読み込む
		EvolutionCardPanelCtrl a_card = a_item_obj.GetComponent<EvolutionCardPanelCtrl>();
		a_card.init(card_base, is_acquired);
		
		WidgetCollectionCtrl ctrlAfter = after.GetComponent<WidgetCollectionCtrl>();
		
		ctrlAfter.setLabel("label_lv", card_base.getLevelText(is_acquired));
		ctrlAfter.setLabel("label_cost", card_base.getCostText(is_acquired));
		ctrlAfter.setLabel("label_attack", card_base.getAttackText(is_acquired));
		ctrlAfter.setLabel("label_assist_skill_name", card_base.getAssistSkillName(is_acquired));
		ctrlAfter.setLabel("label_assist_skill_lv", card_base.getAssistSkillLvText(is_acquired));

		ctrlAfter.setSlider("slider_exp", Mathf.Clamp01((float)card_base.exp / 100f));

		ScaleGaugeCtrl ctrlAfter2 = Util.findChildRecursion(after.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
		// The gauge shows 0 when the result card has not been acquired.
		ctrlAfter2.value = (is_acquired)? ((float)card_base.stamina / 10f):0;
	}
	
	// ======================================================== public variables.
	
	public const string BEFORE_ITEM_PREFIX = "EvolutionBaseCard_Before";
	public const string AFTER_ITEM_PREFIX = "EvolutionBaseCard_After";
	
	/// <summary>
	/// Recomputed on every init call.
	/// </summary>
	public bool isCardLvMax { get; private set; }
}
