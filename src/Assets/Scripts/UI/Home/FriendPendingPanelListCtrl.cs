/*
 * Builds and keeps a scrollable grid of pending friend-request panels, one FriendPendingPanelCtrl
 * per FriendRequest. Awake caches the draggable panel and the grid inside it. init destroys the
 * old panels and creates one panel per entry, named and indexed by its position. sort reorders the
 * stored list, then renames the panels and refreshes their events so each panel's index again
 * matches its place. getFriendRequestData depends on that match to turn a panel index back into a
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymemex.Server;
using Cymemex.Server.Response;

/// <summary>
/// 仲間承認内容表示リスト
/// </summary>
public class FriendPendingPanelListCtrl : MonoBehaviour {
    // 定数定義
    public static string PREFAB_PATH = "FriendPendingPanelList";

    // アイテム生成プレフィックス
    public const string ITEM_PREFIX = "Friend_";

    // 内部変数

    // 操作判定用ドラッグパネル
    private UIDraggablePanel_Ex mDragPanel;

    // アイテム表示用グリッド
    private UIGrid_Ex mGrid;

    // 仲間リクエスト
    private List<FriendRequest> mFriendRequestList;

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
    //--------------------------------------------------------------------------------
    void Awake() {
        // The grid is searched under the drag panel, not under this object. If the layout has no
        // UIGrid_Ex under the UIDraggablePanel_Ex, mGrid is left null.
        mDragPanel = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
        mGrid = mDragPanel.GetComponentInChildren<UIGrid_Ex>();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 破棄処理
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnDestroy() {
        mDragPanel = null;
        mGrid = null;
        // init stores the caller's list instance rather than a copy. This Clear therefore also
        // empties that list for the caller, unless sort has since replaced the reference.
        if(mFriendRequestList != null) {
            mFriendRequestList.Clear();
            mFriendRequestList = null;
        }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name='friend_request_list'>
    /// 仲間リクエスト一覧
    /// </param>
    //--------------------------------------------------------------------------------
    public void init(List<FriendRequest> friend_request_list) {
        mFriendRequestList = friend_request_list;

        // 生成済みの要素を削除
        List<FriendPendingPanelCtrl> panelList = new List<FriendPendingPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<FriendPendingPanelCtrl>());
        foreach(FriendPendingPanelCtrl panel in panelList) {
            NGUITools.Destroy(panel.gameObject);
        }
        mGrid.Reposition();

        // ラベルの表示切り替え
        GameObject label_empty_msg = Util.findChildRecursion(transform, "label_empty_msg");
        // The empty-list message shows only when the new list has zero entries, and the loop below
        // then creates nothing. A null list throws here.
        NGUITools.SetActive(label_empty_msg, mFriendRequestList.Count == 0);

        // 項目の生成処理
        for(int i = 0; i < mFriendRequestList.Count; i++) {
            // 項目のゲームオブジェクト生成
            GameObject prefab = Resources.Load(FriendPendingPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
            GameObject panel = NGUITools.AddChild(mGrid.gameObject, prefab);
            // Names are zero-padded to ten digits so text order equals index order. For example, i
            // = 2 gives Friend_0000000002, which sorts before Friend_0000000010; unpadded, "10"
            // would come before "2".
            panel.name = string.Format("{0}{1:D10}", ITEM_PREFIX, i);
            NGUITools.SetActive(panel, true);

            // 情報初期化処理
            FriendPendingPanelCtrl panel_ctrl = panel.GetComponent<FriendPendingPanelCtrl>();
            // The loop index i is the panel's position in mFriendRequestList, which
            // getFriendRequestData later uses to look the request up.
            panel_ctrl.init(i, mFriendRequestList[i]);
        } // for

        // リポジショニング処理
        mGrid.sorted = true;
        // Sorting is turned on before Reposition so the layout follows the names set above. The
        // scroll position is then reset to its start.
        mGrid.Reposition();

        // スクロール位置初期化
        mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// ソート処理
    /// </summary>
    //--------------------------------------------------------------------------------
    public void sort(SortDialog.SORT_TYPE sort_type) {
        // ソート処理
        mFriendRequestList = FriendRequest.sortList(mFriendRequestList, sort_type);

        // 表示更新
        for(int i = 0; i < mFriendRequestList.Count; i++) {
            FriendRequest friend_request = mFriendRequestList[i];
            // Panels are found by request equality rather than by name, because the names still
            // carry the pre-sort index at this point. Each lookup scans every grid child, so the
            // refresh is quadratic in the list length.
            GameObject panel = getPanelObject(friend_request);              // リストからパネルインスタンスを探し出す

            // 更新
            panel.name = string.Format("{0}{1:D10}", ITEM_PREFIX, i);       // ゲームオブジェクト名の変更
            panel.GetComponent<FriendPendingPanelCtrl>().setEvent(i);   // 索引もイベント情報も再登録しないと不正な値のままイベントが作動する
        }
        mGrid.sorted = true;
        // The layout runs once, after every panel has its new name.
        mGrid.Reposition();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 仲間リクエストパネルインスタンスを取得する
    /// </summary>
    //--------------------------------------------------------------------------------
    public GameObject getPanelObject(FriendRequest friend_request) {
        // Walks the grid's direct children in transform order and returns the first whose
        // FriendPendingPanelCtrl reports an equal request, or null when none matches. Every child
        // must carry that component with a non-null friendRequest.
        for(int i = 0; i < mGrid.gameObject.transform.childCount; i++) {
            GameObject obj = mGrid.gameObject.transform.GetChild(i).gameObject;
            FriendPendingPanelCtrl ctrl = obj.GetComponent<FriendPendingPanelCtrl>();
            if(ctrl.friendRequest.Equals(friend_request) == true) {
                return obj;
            }
        }
        return null;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 仲間リクエストデータを取得
    /// </summary>
    //--------------------------------------------------------------------------------
    public FriendRequest getFriendRequestData(int panel_idx) {
        // panel_idx is not range-checked, so an index outside the stored list throws
        // ArgumentOutOfRangeException.
        return mFriendRequestList[panel_idx];
    }

} // end class
