/*
 * Fills the base half of the rebirth confirmation screen: the chosen owned card goes in the before
 * panel, and the card it turns into goes in the after panel. For each half, init destroys the
 * existing card panel, creates a fresh RebirthCardPanelCtrl from its prefab, and binds the level,
 * cost, attack, assist skill, experience and stamina widgets. The after card is found through the
 * rebirth master data. Whether that card is in the album decides if it is built at the owned
 * card's level or at level 0. The public properties expose both cards and the two flags to callers
 * once init has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class RebirthConfirmBasePanelCtrl : WidgetCollectionCtrl {

	// ui
	private GameObject mChangeButtonObject;
	/// <summary>
	/// Halves of the panel; init replaces the card prefab inside each one.
	/// </summary>
	private GameObject mBeforePanelObject;
	private GameObject mAfterPanelObject;

	// const
	public const string BEFORE_ITEM_PREFIX = "RebirthBaseCard_Before";
	public const string AFTER_ITEM_PREFIX = "RebirthBaseCard_After";
	/// <summary>
	/// Event strings set on the panel, the change button and the two card icons, so that a receiver
	/// can tell their presses apart.
	/// </summary>
	public const string EVENT_PANEL = "RebirthConfirmBasePanelCtrl_EventPanel";
	public const string EVENT_BT_CHANGE = "RebirthConfirmBasePanelCtrl_EventButtonChange";
	public const string EVENT_BEFORE_CARD_ICON = "RebirthConfirmBasePanelCtrl_EventBeforeCardIcon";
	public const string EVENT_AFTER_CARD_ICON = "RebirthConfirmBasePanelCtrl_EventAfterCardIcon";

	// ======================================================
	// プロパティ

	// 強化対象となるカード
	public CardBase beforeCardBase {
		get;private set;
	}

	// 限界突破後のカード
	public CardBase afterCardBase {
		get;private set;
	}

	// 限界突破できるかのフラグ
	public bool isNextRebirth {
		// True only when the rebirth master data has an entry for the base card's item id.
		get;private set;
	}

	// カードのレベルがマックスかどうかのフラグ
	public bool isCardLvMax {
		// True only when the card's level equals the master level_max exactly.
		get;private set;
	}

	// ======================================================
	// unity method

	protected override void Awake() {
		base.Awake();

		// ui
		mChangeButtonObject = Util.findChildRecursion(transform, "bt_change_base");
		mBeforePanelObject = Util.findChildRecursion(transform, "BeforePanel");
		mAfterPanelObject = Util.findChildRecursion(transform, "AfterPanel");

		Util.setCtrlObjectParam(gameObject, 0, EVENT_PANEL);
		Util.setCtrlObjectParam(mChangeButtonObject, 0, EVENT_BT_CHANGE);
	}

	/**
	 * 初期化
	 *
	 * @param card_bag 所有カード
	 * @param card_album_list アルバム
	 *
	 * @return none
	 */
	public void init(CardBag card_bag,List<ItemBase> card_album_list) {
		DataFrameCtrl data_frame_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		// マスターカード
		MstItemCard mst_card = data_frame_ctrl.mstItemCardAll.getData(card_bag.item_id);

		// 強化対象のカード
		beforeCardBase = card_bag;

		// カードのレベルがマックスかどうかのフラグ設定
		isCardLvMax = card_bag.level == mst_card.level_max;

		// 変更前カード
		{
			// カードのパネルを削除
			RebirthCardPanelCtrl before_card_ctrl = mBeforePanelObject.GetComponentInChildren<RebirthCardPanelCtrl>();
			// Destroys the card panel already under BeforePanel before adding a new one, so
			// repeated init calls keep a single card there. A RebirthCardPanelCtrl must be present
			// under the panel.
			NGUITools.Destroy(before_card_ctrl.gameObject);

			// リザルトカードを表示
			GameObject card_panel_before = Util.findChildRecursion(mBeforePanelObject.transform, "CardPanel");
			GameObject content_object_before = Resources.Load(RebirthCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject card_object_before = NGUITools.AddChild(card_panel_before.gameObject, content_object_before);
			card_object_before.name = BEFORE_ITEM_PREFIX;
			NGUITools.SetActive(card_object_before, true);
			RebirthCardPanelCtrl card_ctrl_before = card_object_before.GetComponent<RebirthCardPanelCtrl>();
			// Passes true, so the owned card is shown with its stats.
			card_ctrl_before.init(card_bag, true);

			// ui処理
			Util.setCtrlObjectParam(card_object_before, 0, EVENT_BEFORE_CARD_ICON);

			// 強化元カード情報を表示
			WidgetCollectionCtrl widget_binder_before = mBeforePanelObject.GetComponent<WidgetCollectionCtrl>();
			widget_binder_before.setLabel("label_lv", card_bag.getLevelText(true));
			widget_binder_before.setLabel("label_cost", card_bag.getCostText(true));
			widget_binder_before.setLabel("label_attack", card_bag.getAttackText(true));
			widget_binder_before.setLabel("label_assist_skill_name", card_bag.getAssistSkillName(true));
			widget_binder_before.setLabel("label_assist_skill_lv", card_bag.getAssistSkillLvText(true));
			// Scales experience to the slider's 0..1 range: exp 40 gives 0.4, and anything from
			// 100 up fills the slider.
			widget_binder_before.setSlider("slider_exp", Mathf.Clamp01(card_bag.exp / 100f));

			// スタミナ
			ScaleGaugeCtrl stamina_scale_ctrl_result = Util.findChildRecursion(mBeforePanelObject.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
			// Divides stamina by 10 for the gauge, so stamina 7 gives 0.7.
			stamina_scale_ctrl_result.value = card_bag.stamina / 10.0f;
		}

		// アルバムに登録されているかのフラグ
		bool is_album = false;

		// 次の限界突破カード情報取得
		MstItemCardRebirth mst_next_card_rebirth = data_frame_ctrl.mstItemCardRebirthAll.getData(card_bag.item_id);
		// Without a rebirth entry the empty master card is used, so the after panel still has data
		// to show.
		MstItemCard mst_next_card = (mst_next_card_rebirth) ? 
			data_frame_ctrl.mstItemCardAll.getData(mst_next_card_rebirth.result_item_id) : 
			MstItemCard.getEmptyData();

		// 変更後の限界突破カードをアルバムで所持しているかを検索して変更後カード作成
		int list_idx = card_album_list.FindIndex(
			delegate(ItemBase x) {
				return x.item_id == mst_next_card.item_id;
			});
		// If the result card is in the album, it is built at the base card's level; otherwise it
		// is built at level 0, and false is passed to its panel and text getters.
		is_album = (list_idx >= 0);
		CardBase after_card_base = mst_next_card.getCardBase((is_album == true) ? card_bag.level : 0);

		// 変更後カード情報
		afterCardBase = after_card_base;

		// 次の限界突破カードがあるかのフラグ
		isNextRebirth = (mst_next_card_rebirth != null);

		// 変更後
		{
			// カードのパネルを削除
			RebirthCardPanelCtrl after_card_ctrl = mAfterPanelObject.GetComponentInChildren<RebirthCardPanelCtrl>();
			// Same replacement as in the before panel, using the AfterPanel's own CardPanel.
			NGUITools.Destroy(after_card_ctrl.gameObject);

			// リザルトカードを表示
			GameObject card_panel_after = Util.findChildRecursion(mAfterPanelObject.transform, "CardPanel");
			GameObject content_object_result = Resources.Load(RebirthCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject card_object_after = NGUITools.AddChild(card_panel_after.gameObject, content_object_result);
			card_object_after.name = AFTER_ITEM_PREFIX;
			NGUITools.SetActive(card_object_after, true);
			RebirthCardPanelCtrl card_ctrl_after = card_object_after.GetComponent<RebirthCardPanelCtrl>();
			card_ctrl_after.init(after_card_base, is_album);

			// ui処理
			Util.setCtrlObjectParam(card_object_after, 0, EVENT_AFTER_CARD_ICON);

			// 変更後のカード情報を表示
			WidgetCollectionCtrl widget_binder_after = mAfterPanelObject.GetComponent<WidgetCollectionCtrl>();
			widget_binder_after.setLabel("label_lv", after_card_base.getLevelText(is_album));
			widget_binder_after.setLabel("label_cost", after_card_base.getCostText(is_album));
			widget_binder_after.setLabel("label_attack", after_card_base.getAttackText(is_album));
			widget_binder_after.setLabel("label_assist_skill_name", after_card_base.getAssistSkillName(is_album));
			widget_binder_after.setLabel("label_assist_skill_lv", after_card_base.getAssistSkillLvText(is_album));
			widget_binder_after.setSlider("slider_exp", Mathf.Clamp01(after_card_base.exp / 100f));

			// スタミナ
			ScaleGaugeCtrl stamina_scale_ctrl_after = Util.findChildRecursion(mAfterPanelObject.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
			// Leaves the gauge empty for a result card that is not in the album.
			stamina_scale_ctrl_after.value = (is_album == true) ? after_card_base.stamina / 10.0f : 0;
		}
	}
}
