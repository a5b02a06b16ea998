/*
 * Drives the player-ID search header. It shows the local player's own user_id, prefills the ID
 * input from an optional earlier search target, and enables the search button only while an ID is
 * present. Awake hooks submit and caches the UIInput. init looks up searchBtObject, which
 * OnSubmitOrg then uses, so init should run before any submit. getInputUserId hands the typed text
 * to whatever handles EVENT_BT_SEARCH.
 */
using UnityEngine;
using Cymemex.Server;
using Cymemex.Server.Response;

/// <summary>
/// プレイヤー検索パネル
/// </summary>
public class FriendSearchInfoPanelCtrl : WidgetCollectionCtrl {
    // 定数定義
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/FriendSearchInfoPanel";

    // 押下イベント文字列
    public const string EVENT_BT_SEARCH = "FriendSearchInfoPanelCtrl_EventButtonSearch";

    // プレイヤー情報簡易リスト
    public PlayerSimple playerSimple { get; private set; }

    /// <summary>
    /// Cached once in Awake and shared by init, getInputUserId and OnSubmitOrg.
    /// </summary>
    private UIInput mInput;

    // 外部変数
    public GameObject searchBtObject = null;    // 仲間情報検索ボタン

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
    //--------------------------------------------------------------------------------
    protected override void Awake() {
        base.Awake();

        // 入力が変更された時に検索ボタンを有効/無効にする
        UIEventListener listener = UIEventListener.Get(gameObject);
        listener.onSubmit += OnSubmitOrg;

        // アクティブ表示かが良く分からなくなるのでここで参照をキャッシュにしておく
        mInput = gameObject.GetComponentInChildren<UIInput>();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    //--------------------------------------------------------------------------------
    public void init(PlayerSimple player_simple) {
        // playerSimple may be null; it decides both the prefilled text and the initial button
        // state.
        playerSimple = player_simple;

        // ヘッダーのプレイヤーID表示を更新
        setLabel("label_player_id",
                "[ffffff][" + "[ffff00]" + SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.user_id + "[ffffff]]"
        );

        // プレイヤー情報のリクエストをした場合は送信時のIDを編集ボックスに表示しておく
        var bInput = (playerSimple != null);
        // Without a player_simple the box gets placeholder text. The button set below then stays
        // disabled even though that text is not empty, because the check requires bInput as well.
        mInput.text = bInput ? playerSimple.user_id : "プレイヤーID";

        // 仲間情報取得ボタン
        searchBtObject = Util.findChildRecursion(transform, "bt_search");
        // intVal is fixed at 0, so strVal alone identifies this button's event.
        searchBtObject.GetComponent<CtrlObject>().intVal = 0;
        searchBtObject.GetComponent<CtrlObject>().strVal = EVENT_BT_SEARCH;

        // 初期化時の入力IDがあるかどうかで検索ボタンを操作できるか初期化する
        searchBtObject.GetComponent<UIButton_EX>().isEnabled = bInput && mInput.text.Length > 0;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// プレイヤーID入力編集ボックスの入力文字列を取得する
    /// </summary>
    //--------------------------------------------------------------------------------
    public string getInputUserId() {
        return mInput.text;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 入力が変更された時に検索ボタンを有効/無効にする
    /// </summary>
    //--------------------------------------------------------------------------------
    private void OnSubmitOrg(GameObject obj) {
        // Re-evaluated on every submit. Any non-empty text, including the placeholder, enables the
        // button, and empty text disables it.
        searchBtObject.GetComponent<UIButton_EX>().isEnabled = (mInput.text.Length > 0);
    }

} // end class
