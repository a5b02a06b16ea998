/*
 * Fills one row of the pending friend-request list from a FriendRequest. It shows the sender's
 * name and rank, their message, the request time and a rebuilt ace-card icon. setEvent writes the
 * row index and separate event names into the CtrlObject of the row, its card image and its
 * confirm button. It can be called again on its own to retag a row after it moves.
 */
using UnityEngine;

public class FriendPendingPanelCtrl : WidgetCollectionCtrl
{
public const string ITEM_PREFIX = "CardIcon";
public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendPendingPanel";

public const string EVENT_PANEL = "FriendPendingPanelCtrl_EventPanel";
public const string EVENT_CARD_ICON = "FriendPendingPanelCtrl_EventCardIcon";
public const string EVENT_BT_CONFIRM = "FriendPendingPanelCtrl_EventButtonConfirm";

/// <summary>
/// Null after Awake until init assigns the request shown in this row.
/// </summary>
public FriendRequest friendRequest {get; private set;}

public FriendPendingPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();
	friendRequest = null;
}

public void init(int panel_idx, FriendRequest friend_request)
{
	// フレンド申請
	friendRequest = friend_request;

	// 時間表記へ変換
	System.DateTime datetime = Util.getUnixToDatetime(friendRequest.reqdate);

	// 各パラメータを設定
	setLabel("label_name", friendRequest.player.player_name);
	setLabel("label_rank", friendRequest.player.level);
	setLabel("label_greet_msg", friendRequest.text);
	setLabel("label_greet_date", datetime.ToString("yyyy/MM/dd HH:mm"));

	// エースカード
	CardIconCtrl card_icon_ctrl = base.gameObject.GetComponentInChildren<CardIconCtrl>();
	// Removes any earlier icon first, so repeated init keeps a single ace-card icon.
	if(card_icon_ctrl != null)
	{
		NGUITools.Destroy(card_icon_ctrl.gameObject);
	}

	GameObject parent = Util.findChildRecursion(base.transform, "Card");
	UnityEngine.Object resource_prefab = Resources.Load("Prefabs/Home/Ctrl/CardIcon", typeof(GameObject));
	GameObject resource = NGUITools.AddChild(parent, resource_prefab as GameObject);
	resource.name = resource_prefab.name;
	NGUITools.SetActive(resource, true);
	card_icon_ctrl = resource.GetComponent<CardIconCtrl>();
	card_icon_ctrl.init(friendRequest.player.ace_card);
	
	// イベント設定
	setEvent(panel_idx);
}

/// <summary>
/// Only retags widgets, leaving labels and icon as they are.
/// </summary>
public void setEvent(int panel_idx)
{
	// フレンドパネル
	base.gameObject.GetComponent<CtrlObject>().intVal = panel_idx;
	base.gameObject.GetComponent<CtrlObject>().strVal = EVENT_PANEL;

	// カード画像
	GameObject widget_object = Util.findChildRecursion(base.transform, "Card");
	widget_object.GetComponent<CtrlObject>().intVal = panel_idx;
	widget_object.GetComponent<CtrlObject>().strVal = EVENT_CARD_ICON;	

	// 確認ボタン
	widget_object = Util.findChildRecursion(base.transform, "bt_confirm");
	widget_object.GetComponent<CtrlObject>().intVal = panel_idx;
	widget_object.GetComponent<CtrlObject>().strVal = EVENT_BT_CONFIRM;	
}
}
