/*
 * Shows an incoming friend request with the sender's greeting and lets the player pick a reply
 * phrase. init writes the greeting into the body, fills the popup with phrases, preselects the one
 * found for comment type 2, then tags the yes and no buttons. getGreetText returns the phrase
 * selected at the time it is called.
 */
using UnityEngine;

public class FriendPendingConfirmPanelCtrl : WidgetCollectionCtrl
{
public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendPendingConfirmPanel";

public const string EVENT_BT_YES = "FriendPendingConfirmPanelCtrl_EventButtonYes";
public const string EVENT_BT_NO = "FriendPendingConfirmPanelCtrl_EventButtonNo";
public UnityEngine.GameObject buttonObjectYes;
public UnityEngine.GameObject buttonObjectNo;
private UIPopupList popupList;

public PlayerSimple playerSimple {get; private set;}

public FriendPendingConfirmPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();

	UIEventListener listener = UIEventListener.Get(this.gameObject);
	listener.onInput += this.OnInputOrg;
	buttonObjectYes = Util.findChildRecursion(base.transform, "bt_yes");
	buttonObjectNo = Util.findChildRecursion(base.transform, "bt_no");
	popupList = base.gameObject.GetComponentInChildren<UIPopupList>();
}

public void init(string greet_text)
{
	// The bracketed hex codes are NGUI colour tags, so the greeting shows in yellow and the text
	// after it in white.
	string text = string.Format("フレンド申請が来ています\n「[ffff00]{0}[ffffff]」",greet_text);
	setLabel("label_body", text);

	// さえずりを初期設定する
	int default_idx = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentTypeToIdx(2);
	popupList.items = new System.Collections.Generic.List<string>(SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentList());
	// The default index must fall inside the phrase list, or this lookup throws.
	popupList.selection = popupList.items[default_idx];

	setEvent();
}

public void setEvent()
{
	// Both buttons use intVal 0, so only the event name tells them apart.
	buttonObjectYes.GetComponent<CtrlObject>().intVal = 0;
	buttonObjectYes.GetComponent<CtrlObject>().strVal = EVENT_BT_YES;
	buttonObjectNo.GetComponent<CtrlObject>().intVal = 0;
	buttonObjectNo.GetComponent<CtrlObject>().strVal = EVENT_BT_NO;
}

public string getGreetText()
{
	return popupList.selection;
}

private void OnInputOrg(GameObject obj, string input)
{
}
}
