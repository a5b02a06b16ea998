/*
 * Fills one friend row with the name, rank, ace card level and attack, days since last login, a
 * stamina gauge and a freshly built ace-card icon. setEvent writes the row index and an event name
 * into the CtrlObject of the row and of its card image. Because it is separate from init, the list
 * can call it again after sorting so the tags follow the new order.
 */
using UnityEngine;

public class FriendCardPanelCtrl : WidgetCollectionCtrl
{
public const string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendCardPanel";

public const string EVENT_CARD_PANEL = "FriendCardPanelCtrl_EventCardPanel";
public const string EVENT_CARD_ICON = "FriendCardPanelCtrl_EventCardIcon";
private ScaleGaugeCtrl mScaleGaugeCtrl;

/// <summary>
/// Holds the friend shown in this row. The list controller finds rows again by comparing its
/// user_id.
/// </summary>
public PlayerSimple playerSimple {get; private set;}
public bool isFavorite {get; private set;}

public FriendCardPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
protected override void Awake()
{
	base.Awake();
	mScaleGaugeCtrl = Util.findChildRecursion(base.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
	playerSimple = null;
}

public void init(int panel_idx, PlayerSimple player_data, bool is_favorite)
{
	playerSimple = player_data;
	isFavorite = is_favorite;

	// 最終ログイン日時を計算
	System.TimeSpan time_span = new System.TimeSpan(0, 0, (int)player_data.logindate);
	// The day count is capped at 999 before formatting.
	int date_count = time_span.Days > 999 ? 999 : time_span.Days;
	string login_date = string.Format("{0}日前", date_count);

	// 各パラメータを設定
	setLabel("label_name", player_data.player_name);
	setLabel("label_rank", player_data.level);
	setLabel("label_card_lv", player_data.ace_card.level);
	setLabel("label_attack", player_data.ace_card.attack);
	setLabel("label_login_date", login_date);
	// Stamina is scaled by one tenth for the gauge value, for example 7 becomes 0.7.
	mScaleGaugeCtrl.value = player_data.ace_card.stamina / 10.0f;

	// エースカード
	CardIconCtrl card_icon_ctrl = base.gameObject.GetComponentInChildren<CardIconCtrl>();
	// Any earlier icon is destroyed first, so initialising the row again does not stack icons
	// under it.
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
	card_icon_ctrl.init(playerSimple.ace_card);
	
	// イベント設定
	setEvent(panel_idx);
}

/// <summary>
/// Only rewrites the index and event tags, so it can retag a row without rebuilding its labels or
/// icon.
/// </summary>
public void setEvent(int panel_idx)
{
	// フレンドパネル
	base.gameObject.GetComponent<CtrlObject>().intVal = panel_idx;
	base.gameObject.GetComponent<CtrlObject>().strVal = EVENT_CARD_PANEL;

	// カード画像
	GameObject widget_object = Util.findChildRecursion(base.transform, "Card");
	widget_object.GetComponent<CtrlObject>().intVal = panel_idx;
	widget_object.GetComponent<CtrlObject>().strVal = EVENT_CARD_ICON;	
}
}
