/*
 * Shows the rebirth cost and decides whether the start button is offered. init computes the cost
 * from the base and material cards, using 0 when no material is given, shows it as a negative
 * amount, and picks at most one warning. The checks run in this order: no further rebirth, then
 * missing material, then too little money. Any warning hides the start button and makes the
 * warning label fully opaque.
 */
using UnityEngine;

public class RebirthConfirmInfoPanelCtrl : WidgetCollectionCtrl {

	// ui
	private GameObject mStartButtonObject;

	// const
	public const string EVENT_BT_START = "RebirthConfirmInfoPanelCtrl_EventButtonStart";

	// ======================================================
	// unity method

	protected override void Awake() {
		base.Awake();

		// ui
		mStartButtonObject = Util.findChildRecursion(transform, "bt_start");

		Util.setCtrlObjectParam(mStartButtonObject, 0, EVENT_BT_START);
	}

	/**
	 * 初期化
	 *
	 * @param base_card_bag 変更先カード
	 * @param material_card_bag 変更元カード
	 * @param is_next_rebirth 次の限界突破が存在するかのフラグ
	 * @param is_card_lv_max ベースに選択したカードがレベルマックスかのフラグ
	 * @param is_all_material_have 素材を全て所持しているかのフラグ
	 *
	 * @return none
	 */
	public void init(CardBag base_card_bag, CardBag material_card_bag, bool is_next_rebirth, bool is_card_lv_max, bool is_all_material_have) {
		DataFrameCtrl data_frame_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		// マスターベースカード
		MstItemCard mst_base_card = data_frame_ctrl.mstItemCardAll.getData(base_card_bag.item_id);

		// 限界突破にかかるコスト
		int value = (material_card_bag) ? MstItemCard.getRebirthCost(base_card_bag, material_card_bag) : 0;
		// プレイヤーの所持金が足りているかのフラグ
		bool is_cast = data_frame_ctrl.player.money >= value;

		// cost
		setLabel("label_use_money", -value);

		// コメント初期化
		string comment = string.Empty;

		// 行動が出来ない時にコメントを表示してボタンを非表示にする
		if(is_next_rebirth == false) {
			// The checks are exclusive and ordered. For example, a card with no next rebirth shows
			// only that message, even when money is also short.
			comment = "これ以上限界突破することはできません";
		} else if(is_all_material_have == false) {
			comment = "素材が選択されていません";
		} else if(is_cast == false) {
			comment = "強化Ptが不足しています\nカード売却で強化Ptを入手しましょう";
		}
		// ボタンの表示非表示設定
		NGUITools.SetActive(Util.findChildRecursion(transform, "bt_start"), string.IsNullOrEmpty(comment));

		// 背景のアルファ設定
		getLabel("label_warning_msg").GetComponent<WidgetColorCtrl>().alpha = string.IsNullOrEmpty(comment) ? 0.0f : 1.0f;
		// コメント設定
		setLabel("label_warning_msg", comment);
	}
}
