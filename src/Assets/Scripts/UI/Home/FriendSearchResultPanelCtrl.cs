/*
 * Lets the player choose a greeting to send with a friend request. Awake caches the request button
 * and the popup list. init fills the popup from the master greeting data, preselects the entry for
 * comment type 1, and tags the button with EVENT_BT_REQUEST. getGreetText returns whatever is
 * currently selected.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymemex.Server;
using Cymemex.Server.Response;

/// <summary>
/// プレイヤー検索パネル
/// </summary>
public class FriendSearchResultPanelCtrl : WidgetCollectionCtrl {
    // 定数定義
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendSearchResultPanel";

    // 押下イベント文字列
    public const string EVENT_BT_REQUEST = "FriendSearchResultPanelCtrl_EventButtonRequest";

    private UIPopupList popupList;

    // プレイヤー情報簡易リスト
    public PlayerSimple playerSimple { get; private set; }

    // 外部変数
    public GameObject requestBtObject = null;       // 仲間情報要求ボタン

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
    //--------------------------------------------------------------------------------
    protected override void Awake() {
        base.Awake();

        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onInput += OnInputOrg;

        requestBtObject = Util.findChildRecursion(transform, "bt_request");
        // Both lookups happen in Awake, so init depends on the prefab containing a bt_request
        // child and a UIPopupList.
        popupList = gameObject.GetComponentInChildren<UIPopupList>();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    //--------------------------------------------------------------------------------
    public void init() {
        //デフォ挨拶文
        int init = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentTypeToIdx(1);
        // The items are copied into a new list, so later changes to the popup's items leave the
        // master data's list untouched.
        popupList.items = new List<string>(SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentList());
        // The index from getCommentTypeToIdx(1) goes straight into items, so it must fall within
        // the list's bounds or this line throws.
        popupList.selection = popupList.items[init];

        // フレンド追加ボタン
        requestBtObject.GetComponent<CtrlObject>().intVal = 0;
        // intVal stays 0; the handler tells this event apart by strVal alone.
        requestBtObject.GetComponent<CtrlObject>().strVal = EVENT_BT_REQUEST;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 選択中の挨拶文を取得する
    /// </summary>
    //--------------------------------------------------------------------------------
    public string getGreetText() {
        // Returns the selected text itself, not an index, so the receiver gets the greeting as
        // displayed.
        return popupList.selection;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 入力内容が変更されたときに呼ばれる
    /// </summary>
    //--------------------------------------------------------------------------------
    private void OnInputOrg(GameObject obj, string input) {
        // NOP
    }

} // end class
