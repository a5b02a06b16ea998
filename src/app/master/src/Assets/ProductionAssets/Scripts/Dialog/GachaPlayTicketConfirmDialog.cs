/*
 * Ticket-only version of the play confirmation, with one close button and one use-ticket button,
 * each tagged with an event string. Its labels show the cost and the balance left after paying,
 * and the use-ticket button is enabled only when paying would not leave a negative count.
 */
using UnityEngine;
using System;

public class GachaPlayTicketConfirmDialog : DialogWindow {
	public const string PREFAB_PATH = "Prefabs/Home/Dialog/GachaPlayTicketConfirmDialog";
	public const string EVENT_BT_CLOSE = "GachaPlayTicketConfirmDialog_EventButtonClose";
	public const string EVENT_BT_USE_TICKET = "GachaPlayTicketConfirmDialog_EventButtonUseTicket";
	private const string DLG_BT_CLOSE			= "dlg_bt_close";
	private const string DLG_BT_TICKET			= "dlg_bt_ticket";
	private const string DLG_LABEL_BODY_TICKET	= "label_ticket_body";
	private const string DLG_LABEL_COST_TICKET	= "label_ticket_cost";
	private const string DLG_LABEL_BT_USE_TICKET	= "label_bt_use_ticket";

	private GameObject mDlgBtCloseObj;
	private GameObject mDlgBtTicketObj;

	protected override void Awake() {
		mDlgBtCloseObj = Util.findChildRecursion( base.gameObject.transform, DLG_BT_CLOSE );
		mDlgBtTicketObj = Util.findChildRecursion( base.gameObject.transform, DLG_BT_TICKET );

		base.Awake();
	}

	public void init(Gacha gacha) {
		// Both buttons report intVal 0 and are told apart by strVal.
		mDlgBtCloseObj.GetComponent<CtrlObject>().intVal = 0;
		mDlgBtCloseObj.GetComponent<CtrlObject>().strVal = EVENT_BT_CLOSE;

		mDlgBtTicketObj.GetComponent<CtrlObject>().intVal = 0;
		mDlgBtTicketObj.GetComponent<CtrlObject>().strVal = EVENT_BT_USE_TICKET;

		// The body names the exchange item, the number of tickets spent, and the number of plays
		// they buy.
		string ticketText = string.Format("[FFFF00]{0}{1}枚[-]で\n[FFFF00]{2}回[-]分購入しますか？", new object[] { gacha.exchange_item_name, gacha.exchange_num, gacha.play_count, "2014/99/99"});
		string tikcetCostText = String.Format("[FFAA00]{0}[-]{1}→[00FF00]{2}[-]枚", gacha.exchange_item_name, gacha.exchange_has, gacha.exchange_has - gacha.exchange_num);

		setLabelCaption( gacha.gacha_name );
		widgetCtrl.setLabel( DLG_LABEL_BODY_TICKET, ticketText );
		widgetCtrl.setLabel( DLG_LABEL_COST_TICKET, tikcetCostText );

		widgetCtrl.setLabel( DLG_LABEL_BT_USE_TICKET, String.Format("{0}枚で購入", gacha.exchange_num));

		// Unlike GachaPlayConfirmDialog, there is no check that at least one ticket is owned. With
		// 0 owned and exchange_num 0 the balance is 0, so the button is enabled; with 4 owned and
		// 5 needed the balance is -1, so it is disabled.
		mDlgBtTicketObj.GetComponent<UIButton_EX>().isEnabled = gacha.exchange_has - gacha.exchange_num >= 0;
	}
}
