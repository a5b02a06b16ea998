/*
 * Shows the sale point total and the selected card count for the card sale screen, and tags its
 * two buttons with their event strings. Awake must run before update, because it looks up the
 * buttons by name. update recomputes saleCostTotal from scratch on each call, so a caller reading
 * it gets the total for the latest selection passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleInfoPanelCtrl : WidgetCollectionCtrl {
	// ui
	public GameObject releaseBtObject;
	public GameObject saleBtObject;

	// const
	public const string EVENT_BT_RELEASE = "SaleInfoPanelCtrll_EventButtonRelease";
	public const string EVENT_BT_SALE = "SaleInfoPanelCtrl_EventButtonSale";

	// ======================================================
	// プロパティ

	// 売却コスト合計
	public int saleCostTotal {private set;get;}

	// ======================================================
	// unity method

	protected override void Awake() {
		base.Awake();

		saleCostTotal = 0;

		// ui
		releaseBtObject = Util.findChildRecursion(transform, "bt_release");
		// Looked up by name in Awake, replacing any value assigned to these public fields
		// beforehand.
		saleBtObject = Util.findChildRecursion(transform, "bt_sale_ok");
	}

	// ======================================================
	// public

	/**
	 * 売却情報更新
	 *
	 * @param card_idx_list 売却するカードのリスト
	 * @param select_cnt 選択しているカードの数
	 *
	 * @return なし
	 */
	public void update(List<long> card_idx_list, int select_cnt) {
		// ui処理
		releaseBtObject.GetComponent<CtrlObject>().intVal = 0;
		// Re-sets the event strings on every update, so each press reports the release or sale
		// event to the receiver.
		releaseBtObject.GetComponent<CtrlObject>().strVal = EVENT_BT_RELEASE;
		saleBtObject.GetComponent<CtrlObject>().intVal = 0;
		saleBtObject.GetComponent<CtrlObject>().strVal = EVENT_BT_SALE;

		// 売却コスト計算
		saleCostTotal = 0;
		foreach(long card_idx in card_idx_list) {
			CardBag bag = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(card_idx);
			MstItemCard mst_card = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(bag.item_id);
			// Each card adds the sale cost for its master rarity and its own level. An empty list
			// leaves the total at 0.
			saleCostTotal += MstItemCard.getSaleCost(mst_card.rarity, bag.level);
		}

		setLabel("label_get_pt_num", string.Format("{0}", saleCostTotal));
		// 選択しているカードの枚数
		setLabel("label_card_num", string.Format("{0}", select_cnt));
	}
}
