/*
 * Sets up the confirmation panel for sending a friend greeting. init fills the body with the
 * friend point reward and labels the send and cancel buttons from dialog data. It also loads the
 * greeting phrases into the popup with the first one selected and tags both buttons with event
 * names. getGreetText returns the phrase currently selected in the popup.
 */
using UnityEngine;

public class FriendInfoGreetPanelCtrl : WidgetCollectionCtrl
{
public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendInfoGreetPanel";

public const string EVENT_BT_SEND = "FriendInfoGreetPanelCtrl_EventButtonSend";
public const string EVENT_BT_CANCEL = "FriendInfoGreetPanelCtrl_EventButtonCancel";
private UIPopupList popupList;

public UnityEngine.GameObject btObjectSend;
public UnityEngine.GameObject btObjectCancel;

public FriendInfoGreetPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();
	// Awake looks up the popup and both buttons, so init depends on Awake having run.
	popupList = base.gameObject.GetComponentInChildren<UIPopupList>();
	btObjectSend = Util.findChildRecursion(base.transform, "bt_greet_send");
	btObjectCancel = Util.findChildRecursion(base.transform, "bt_greet_cancel");
}

public void init()
{
	int point_num = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getEventGetFriendPoint(INFO_SELECTION_TYPE.REQUEST_FRIEND);
	// The dialog body text is used as a format string, with the point count as its argument.
	string text = string.Format(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.FRIEND_INFO_GREET_CONFIRM,DB_DIALOG.BODY), point_num);
	setLabel("label_body", text);

	// 送信ボタンのtitle
	string select_title = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.FRIEND_INFO_GREET_CONFIRM,DB_DIALOG.BT_NAME_YES);
	btObjectSend.GetComponentInChildren<UILabel>().text = select_title;

	// キャンセルボタンのtitle
	string select_cancel = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.FRIEND_INFO_GREET_CONFIRM,DB_DIALOG.BT_NAME_NO);
	btObjectCancel.GetComponentInChildren<UILabel>().text = select_cancel;

	// さえずり選択ダイアログに選択肢が表示した時の初期表示の文字列
	popupList.items = new System.Collections.Generic.List<string>(SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentList());
	// Preselects the first phrase, so the phrase list must not be empty or this index throws.
	popupList.selection = popupList.items[0];

	// Both buttons use intVal 0, so only the event name tells them apart.
	btObjectSend.GetComponent<CtrlObject>().intVal = 0;
	btObjectSend.GetComponent<CtrlObject>().strVal = EVENT_BT_SEND;
	btObjectCancel.GetComponent<CtrlObject>().intVal = 0;
	btObjectCancel.GetComponent<CtrlObject>().strVal = EVENT_BT_CANCEL;
}

public string getGreetText()
{
	return popupList.selection;
}
}
