/*
 * Fills the material half of the rebirth confirmation screen with the card chosen as material.
 * init stores the given card and sets isAllMaterialHave from whether a card was given. When the
 * card is null, it falls back to the empty master card at level 0. It then replaces the card
 * prefab under MaterialPanel, binds the stat widgets, and shows the change button only when a next
 * rebirth exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class RebirthConfirmMaterialPanelCtrl : WidgetCollectionCtrl {

	// ui
	private GameObject mChangeButtonObject;

	// const
	public const string MATERIAL_ITEM_PREFIX = "RebirthMaterialCard";
	public const string EVENT_PANEL = "RebirthConfirmMaterialPanelCtrl_EventPanel";
	public const string EVENT_CARD_ICON = "RebirthConfirmMaterialPanelCtrl_EventCardIcon";
	public const string EVENT_BT_CHANGE = "RebirthConfirmMaterialPanelCtrl_EventButtonChange";

	// ======================================================
	// プロパティ

	// 強化素材として選択しているカード
	public CardBase cardBase {
		private set;get;
	}

	// ベースとなるカードを作成するのに必要なカード素材を全て所持しているかのフラグ
	public bool isAllMaterialHave {
		private set;get;
	}

	// ======================================================
	// unity method

	protected override void Awake() {
		base.Awake();

		// Stays false until init receives a non-null card.
		isAllMaterialHave = false;

		// ui
		mChangeButtonObject = Util.findChildRecursion(transform, "bt_change_material");

		// Tags the whole panel and the change button with their event strings.
		Util.setCtrlObjectParam(gameObject, 0, EVENT_PANEL);
		Util.setCtrlObjectParam(mChangeButtonObject, 0, EVENT_BT_CHANGE);
	}

	/**
	 * 初期化
	 *
	 * @param card_bag 所有カード
	 * @param card_album_list アルバム情報
	 * @param is_next_rebirth 変更先が存在するかのフラグ
	 *
	 * @return none
	 */
	public void init(CardBag card_bag, List<ItemBase> card_album_list, bool is_next_rebirth) {
		// カードの情報を保存
		cardBase = card_bag;

		// card_bagがない場合はdefaultCardBaseを用意する
		CardBase card = card_bag;
		// A null card_bag still renders, using the empty master card at level 0, while cardBase
		// stays null.
		if(card_bag == null) {
			card = MstItemCard.getEmptyData().getCardBase(0);
		}

		// アルバムに登録されているかのフラグ
		bool is_album_have = true;
		// カードが存在するかのフラグ
		isAllMaterialHave = (card_bag != null);

		// 素材カード
		{
			// カード情報表示
			GameObject material_panel = Util.findChildRecursion(transform, "MaterialPanel");

			// カードのパネルを削除
			RebirthCardPanelCtrl before_card_ctrl = material_panel.GetComponentInChildren<RebirthCardPanelCtrl>();
			// Removes the existing card panel first, so repeated init calls leave one material
			// card under MaterialPanel.
			NGUITools.Destroy(before_card_ctrl.gameObject);

			// リザルトカードを表示
			GameObject result_card_panel = Util.findChildRecursion(material_panel.transform, "CardPanel");
			GameObject content_object_result = Resources.Load(RebirthCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject card_object_result = NGUITools.AddChild(result_card_panel.gameObject, content_object_result);
			card_object_result.name = MATERIAL_ITEM_PREFIX;
			NGUITools.SetActive(card_object_result, true);

			// ui処理
			Util.setCtrlObjectParam(card_object_result, 0, EVENT_CARD_ICON);

			RebirthCardPanelCtrl card_ctrl_result = card_object_result.GetComponent<RebirthCardPanelCtrl>();
			// is_album_have is set to true above and never changed, so the material's stats are
			// always shown.
			card_ctrl_result.init(card, is_album_have);

			// カード情報表示
			WidgetCollectionCtrl widget_binder_material = material_panel.GetComponent<WidgetCollectionCtrl>();
			widget_binder_material.setLabel("label_lv", card.getLevelText(is_album_have));
			widget_binder_material.setLabel("label_cost", card.getCostText(is_album_have));
			widget_binder_material.setLabel("label_attack", card.getAttackText(is_album_have));
			widget_binder_material.setLabel("label_assist_skill_name", card.getAssistSkillName(is_album_have));
			widget_binder_material.setLabel("label_assist_skill_lv", card.getAssistSkillLvText(is_album_have));
			// Scales experience to 0..1, so exp 40 gives 0.4 and anything from 100 up fills the
			// slider.
			widget_binder_material.setSlider("slider_exp", Mathf.Clamp01(card.exp / 100f));

			// スタミナ
			ScaleGaugeCtrl stamina_scale_ctrl = Util.findChildRecursion(material_panel.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
			// With is_album_have true, this always shows stamina divided by 10; stamina 5 gives
			// 0.5.
			stamina_scale_ctrl.value = (is_album_have == true) ? card.stamina / 10.0f : 0;
		}

		// 変更可能かによって使わないボタンを非表示にする
		NGUITools.SetActive(mChangeButtonObject, is_next_rebirth);
	}
}
