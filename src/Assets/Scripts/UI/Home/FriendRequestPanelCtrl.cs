/*
 * Fills one friend-request row. init stores the request, shows the player's name, level and
 * request time, replaces any card icon with a fresh one built from the player's ace card, and then
 * calls setEvent. setEvent tags the row, its card node and its cancel button with the same index
 * and with distinct event strings, so a single receiver can tell which row and which part was
 * tapped. It is also called on its own when a list reorders its rows.
 */
using UnityEngine;
using Cymemex.Server;
using Cymemex.Server.Response;

/// <summary>
/// フレンド情報表示パネルコントローラ
/// </summary>
public class FriendRequestPanelCtrl : WidgetCollectionCtrl {
    // パネルプレハブパス
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendRequestPanel";

    // アイテム生成プレフィックス
    public const string ITEM_PREFIX = "CardIcon";

    // 仲間リクエスト
    public FriendRequest friendRequest { get; private set; }

    // イベント文字列定義
    public const string EVENT_PANEL = "FriendRequestPanelCtrl_EventPanel";
    public const string EVENT_CARD_ICON = "FriendRequestPanelCtrl_EventCardIcon";
    public const string EVENT_BT_CANCEL = "FriendRequestPanelCtrl_EventButtonCancel";

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    //--------------------------------------------------------------------------------
    protected override void Awake() {
        base.Awake();

        // 情報を初期化しておく
        friendRequest = null;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// パネルの初期化
    /// </summary>
    /// <param name='friend_request'>仲間リクエスト</param>
    //--------------------------------------------------------------------------------
    public void init(int panel_idx, FriendRequest friend_request) {
        friendRequest = friend_request;

        // reqdate is read as Unix time by Util.getUnixToDatetime and shown below with a four-digit
        // year and a 24-hour clock.
        System.DateTime result_date = Util.getUnixToDatetime(friend_request.reqdate);

        setLabel("label_name", friend_request.player.player_name);       // プレイヤー名
        setLabel("label_rank", friend_request.player.level);             // ランク
        setLabel("label_date", result_date.ToString("yyyy/MM/dd HH:mm"));          // リクエスト日時

        // 以前の選手カードを削除
        CardIconCtrl card_icon = (CardIconCtrl)gameObject.GetComponentInChildren<CardIconCtrl>();
        // Removing any existing icon first lets init run again on the same panel without stacking
        // two cards under the Card node. Only the first CardIconCtrl found is removed.
        if(card_icon != null) {
            NGUITools.Destroy(card_icon.gameObject);
        }

        // エースカード情報の生成
        GameObject card_icon_node = Util.findChildRecursion(transform, "Card");
        GameObject prefab = Resources.Load("Prefabs/Home/Ctrl/CardIcon", typeof(GameObject)) as GameObject;
        GameObject obj = NGUITools.AddChild(card_icon_node, prefab);
        // The clone is renamed to the prefab's own name, which drops the "(Clone)" suffix Unity
        // adds to instantiated copies.
        obj.name = prefab.name;
        NGUITools.SetActive(obj, true);

        card_icon = obj.GetComponent<CardIconCtrl>();
        card_icon.init(friend_request.player.ace_card);

        // イベント定義
        setEvent(panel_idx);
    } // init()

    //--------------------------------------------------------------------------------
    /// <summary>
    /// イベント定義
    /// </summary>
    //--------------------------------------------------------------------------------
    public void setEvent(int panel_idx) {
        // パネルイベント
        gameObject.GetComponent<CtrlObject>().intVal = panel_idx;
        // intVal carries the row index and strVal carries the event name. Both are overwritten on
        // every call, so the most recent index wins.
        gameObject.GetComponent<CtrlObject>().strVal = EVENT_PANEL;

        // カード
        GameObject bt_card = Util.findChildRecursion(transform, "Card");
        // The card node gets the same index as the row, so a tap on the card and a tap on the row
        // resolve to the same request.
        bt_card.GetComponent<CtrlObject>().intVal = panel_idx;
        bt_card.GetComponent<CtrlObject>().strVal = EVENT_CARD_ICON;

        // キャンセルボタン
        GameObject bt_cancel = Util.findChildRecursion(transform, "bt_cancel");
        bt_cancel.GetComponent<CtrlObject>().intVal = panel_idx;
        bt_cancel.GetComponent<CtrlObject>().strVal = EVENT_BT_CANCEL;
    }

} // end class
