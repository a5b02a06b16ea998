/*
 * Dialog that offers two ways to restore life. In Awake it finds the ticket, life and close
 * buttons by name and writes intVal 0 and an event name into each CtrlObject, so a click tells the
 * receiver which action was chosen. init fills the shortage text, the remaining-count labels and
 * two item icons. It enables the ticket button only when tickets are held and picks the life
 * button label from the remaining credits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LifeChargeDialog : DialogWindow 
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/LifeChargeDialog";

	private const string BT_NAME_TICKET = "dlg_bt_use_ticket";
	private const string BT_NAME_LIFE = "dlg_bt_use_life";
	private const string BT_NAME_CLOSE = "dlg_bt_close";


	public const string EVENT_BT_USE_ITEM_TICKET = "LifeChangeDialog_EventButtonUseItemTicket";
	public const string EVENT_BT_USE_LIFE_CREDIT = "LifeChangeDialog_EventButtonUseLifeCredit";	
	public const string EVENT_BT_CLOSE = "LifeChangeDialog_EventButtonClose";	


	/// <summary>
	/// Kept in fields because init later changes the ticket button's enabled state.
	/// </summary>
	private GameObject mButtonObjectItemTicket = null;
	private GameObject mButtonObjectLifeCredit = null;
	//-----------------------------------------------------
	// protected
	//-----------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		this.mButtonObjectItemTicket = Util.findChildRecursion(this.transform, BT_NAME_TICKET);
		this.mButtonObjectItemTicket.GetComponent<CtrlObject>().intVal = (int)(0);
		this.mButtonObjectItemTicket.GetComponent<CtrlObject>().strVal = LifeChargeDialog.EVENT_BT_USE_ITEM_TICKET;

		this.mButtonObjectLifeCredit = Util.findChildRecursion(this.transform, BT_NAME_LIFE);
		this.mButtonObjectLifeCredit.GetComponent<CtrlObject>().intVal = (int)(0);
		this.mButtonObjectLifeCredit.GetComponent<CtrlObject>().strVal = LifeChargeDialog.EVENT_BT_USE_LIFE_CREDIT;

		GameObject close_button = Util.findChildRecursion(this.transform, BT_NAME_CLOSE);
		close_button.GetComponent<CtrlObject>().intVal = (int)(0);
		close_button.GetComponent<CtrlObject>().strVal = LifeChargeDialog.EVENT_BT_CLOSE;

	}

	//---------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------
	public void init(int now_life, int use_life, int have_item_ticket, int have_life_credit, int item_id_ticket, int item_id_life)
	{
		// Uses NGUI color tags. With now_life 3 and use_life 5 the values are 3, -2 and 2: the
		// life left after spending use_life, and how far use_life exceeds now_life.
		string body_text = string.Format("[ff8800]ライフ[ffffff]{0}→{1}([ff0000]{2}不足[ffffff])",now_life, now_life - use_life, use_life - now_life);
		string ticket_cnt_text = string.Format("残り{0}枚",have_item_ticket);
		string life_cnt_text = string.Format("残り{0}回", have_life_credit);

		widgetCtrl.setLabel("label_body", body_text);
		widgetCtrl.setLabel("label_ticket_cnt", ticket_cnt_text);
		widgetCtrl.setLabel("label_life_cnt", life_cnt_text);

		GameObject icnTicketObj = Util.findChildRecursion(this.transform, "item_icon_ticket");
		ItemIconCtrl icnTicketCtrl = icnTicketObj.GetComponent<ItemIconCtrl>();

		// The icon is built from an ItemBase whose data holds only item_id, at M_SIZE.
		icnTicketCtrl.init(new ItemBase(new Dictionary<string,object>(){{"item_id",item_id_ticket}}) , ItemIconCtrl.ICON_SIZE.M_SIZE);


		GameObject icnLifeObj = Util.findChildRecursion(this.transform, "item_icon_life");
		ItemIconCtrl icnLifeCtrl = icnLifeObj.GetComponent<ItemIconCtrl>();

		icnLifeCtrl.init(new ItemBase(new Dictionary<string,object>(){{"item_id",item_id_life}}) , ItemIconCtrl.ICON_SIZE.M_SIZE);


		// With zero tickets the ticket button is disabled.
		mButtonObjectItemTicket.GetComponent<UIButton_EX>().isEnabled = (have_item_ticket > 0);
		// The life button reads "回復する" when credits remain and "購入する" at zero.
		widgetCtrl.setLabel("label_bt_life", ( have_life_credit > 0)?String.Format("回復する"):String.Format("購入する"));
	}

}
