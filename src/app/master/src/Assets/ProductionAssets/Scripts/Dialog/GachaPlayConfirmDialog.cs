/*
 * Confirmation dialog for one gacha play that offers two ways to pay: with exchange tickets or
 * with money. Each button is wired to its own event string through CtrlObject. init fills the
 * caption, body texts and button labels from the Gacha, and enables the ticket button only when
 * the player owns enough tickets.
 */
using UnityEngine;
using System;

public class GachaPlayConfirmDialog : DialogWindow {
	public const string PREFAB_PATH = "Prefabs/Home/Dialog/GachaPlayConfirmDialog";
	public const string EVENT_BT_CLOSE = "GachaPlayConfirmDialog_EventButtonClose";
	public const string EVENT_BT_USE_TICKET = "GachaPlayConfirmDialog_EventButtonUseTicket";
	public const string EVENT_BT_USE_PURCHASE = "GachaPlayConfirmDialog_EventButtonUsePurchase";

	public const string DLG_BT_CLOSE = "dlg_bt_close";
	public const string DLG_BT_TICKET = "dlg_bt_ticket";
	public const string DLG_BT_PURCHASE = "dlg_bt_purchase";

	public const string DLG_LABEL_BODY_TICKET = "label_ticket_body";
	private const string DLG_LABEL_COST_TICKET = "label_ticket_cost";
	public const string DLG_LABEL_BODY_PURCHASE = "label_purchase_body";

	private const string DLG_LABEL_BT_USE_TICKET = "label_bt_use_ticket";
	private const string DLG_LABEL_BT_USE_PURCHASE = "label_bt_use_purchase";

	private GameObject mDlgBtCloseObj;
	private GameObject mDlgBtTicketObj;
	private GameObject mDlgBtPurchaseObj;

	protected override void Awake() {
		mDlgBtCloseObj = Util.findChildRecursion( base.gameObject.transform, DLG_BT_CLOSE );
		mDlgBtTicketObj = Util.findChildRecursion( base.gameObject.transform, DLG_BT_TICKET );
		mDlgBtPurchaseObj = Util.findChildRecursion( base.gameObject.transform, DLG_BT_PURCHASE );

		base.Awake();
	}

	public void init(Gacha gacha) {
		// Every button reports intVal 0 along with its event name, so the receiver tells them
		// apart by the string alone.
		Util.setCtrlObjectParam(mDlgBtCloseObj, 0, EVENT_BT_CLOSE);
		Util.setCtrlObjectParam(mDlgBtTicketObj, 0, EVENT_BT_USE_TICKET);
		Util.setCtrlObjectParam(mDlgBtPurchaseObj, 0, EVENT_BT_USE_PURCHASE);

		string ticketText = string.Empty;
		string tikcetCostText = string.Empty;
		// When there is no exchange item, the ticket body explains that tickets cannot be used,
		// and the cost label is set to an empty string, which clears any earlier text.
		if (string.IsNullOrEmpty( gacha.exchange_item_name )) { // 無料ガチャ
			ticketText = "このガチャは[FFFF00]アイテムチケット[-]で\n購入できません";
		} else {
			ticketText = String.Format( "[FFFF00]{0}{1}枚[-]で[FFFF00]{2}回[-]分\n購入しますか？", gacha.exchange_item_name, gacha.exchange_num, gacha.play_count );
			// Shows the owned count, then what remains after paying: 7 owned and 5 needed displays
			// 7→2.
			tikcetCostText = String.Format( "[FFAA00]{0}[-]{1}→[00FF00]{2}[-]枚", gacha.exchange_item_name, gacha.exchange_has, gacha.exchange_has - gacha.exchange_num );
		}

		string purchaseText = String.Format( "[FFFF00]{0}[-]円で[FFFF00]{1}回[-]分購入しますか？", gacha.play_cost, gacha.play_count );

		setLabelCaption( gacha.gacha_name );
		widgetCtrl.setLabel( DLG_LABEL_BODY_TICKET, ticketText );
		widgetCtrl.setLabel( DLG_LABEL_COST_TICKET, tikcetCostText );
		widgetCtrl.setLabel( DLG_LABEL_BODY_PURCHASE, purchaseText );

		widgetCtrl.setLabel( DLG_LABEL_BT_USE_TICKET, String.Format( "{0}枚で購入", gacha.exchange_num ) );
		widgetCtrl.setLabel( DLG_LABEL_BT_USE_PURCHASE, String.Format( "{0}円で購入", gacha.play_cost ) );

		// The ticket button needs at least one ticket owned and no negative balance after paying.
		// With 3 owned and 5 needed the balance is -2, so it is disabled; with 0 owned it is
		// always disabled, even if exchange_num is 0.
		mDlgBtTicketObj.GetComponent<UIButton_EX>().isEnabled = (gacha.exchange_has > 0) && (gacha.exchange_has - gacha.exchange_num >= 0);
	}
}
