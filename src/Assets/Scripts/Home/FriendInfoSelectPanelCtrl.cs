/*
 * Sets up the action panel for one chosen friend. It stores the player and tags the favorite,
 * release and greet buttons with their event names. The favorite button's sprite and label switch
 * on is_favorite, between an already-favorite state and an add-to-favorites state.
 */
using UnityEngine;

public class FriendInfoSelectPanelCtrl : MonoBehaviour
{
public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendInfoSelectPanel";

public const string EVENT_BT_FAVORITE = "FriendInfoSelectPanelCtrl_EventButtonFavorite";
public const string EVENT_BT_RELEASE = "FriendInfoSelectPanelCtrl_EventButtonRelease";
public const string EVENT_BT_GREET = "FriendInfoSelectPanelCtrl_EventButtonGreet";

/// <summary>
/// Holds the friend passed to init so it can be read after a button event.
/// </summary>
public PlayerSimple playerSimple { get; private set;}

public FriendInfoSelectPanelCtrl()
{
	return;
}

// ------------------------------------------------------------
// Unity function
// ------------------------------------------------------------
void Awake()
{
}

public void init(PlayerSimple player_simple, bool is_favorite)
{
	playerSimple = player_simple;

	GameObject button_object = Util.findChildRecursion(base.transform, "bt_friend_favorite");
	// Each button uses intVal 0, so the event name alone identifies which one was pressed.
	button_object.GetComponent<CtrlObject>().intVal = 0;
	button_object.GetComponent<CtrlObject>().strVal = EVENT_BT_FAVORITE;
	// Uses "but_8" when the friend is already a favorite and "but_10" otherwise.
	button_object.GetComponentInChildren<UISprite>().spriteName = is_favorite ? "but_8" : "but_10";
	button_object.GetComponentInChildren<UILabel>().text = is_favorite ? "お気に入り中" : "お気に入りに追加";

	button_object = Util.findChildRecursion(base.transform, "bt_friend_release");
	button_object.GetComponent<CtrlObject>().intVal = 0;
	button_object.GetComponent<CtrlObject>().strVal = EVENT_BT_RELEASE;

	button_object = Util.findChildRecursion(base.transform, "bt_friend_greet");
	button_object.GetComponent<CtrlObject>().intVal = 0;
	button_object.GetComponent<CtrlObject>().strVal = EVENT_BT_GREET;
}
}
