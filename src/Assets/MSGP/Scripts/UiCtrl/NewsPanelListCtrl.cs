/*
 * Fills a draggable scroll grid with one NewsPanelCtrl per news item. Awake finds the drag panel
 * and the grid inside it, so init must run after Awake. init removes the old panels and shows the
 * empty message when the list has no items. It then adds a panel per item from the prefab, sorts
 * and repositions the grid, and scrolls back to the first page.
 */
using UnityEngine;
using System;using System.Collections;
using System.Collections.Generic;


public class NewsPanelListCtrl : MonoBehaviour {
    public static string PREFAB_NAME      = "NewsPanelListCtrl";
    public const  string ITEM_PREFIX      = "News_";

    private UIDraggablePanel_Ex mDragPanel = null;  //!< ドラッグパネル.
    private UIGrid_Ex           mGrid      = null;  //!< グリッド.

    private List<News> mNewsList;

    private void Awake() {
        mNewsList    = null;
        mDragPanel   = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
        mGrid        = mDragPanel.GetComponentInChildren<UIGrid_Ex>();
    }

    private void OnDestroy() {
        mDragPanel = null;
        mGrid = null;

        if (mNewsList != null) {
            mNewsList.Clear();
            mNewsList = null;
        }
    }

    public void init(List<News> news_list) {
        mNewsList = news_list;

        List<NewsPanelCtrl> list_ctrl =
            new List<NewsPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<NewsPanelCtrl>());
        // Existing panels are removed first so repeated init calls do not stack entries.
        foreach (NewsPanelCtrl ctrl in list_ctrl) {
            NGUITools.Destroy(ctrl.gameObject);
        }
        
        mGrid.Reposition();
        GameObject nullMsg = Util.findChildRecursion(transform, "label_empty_msg");
        NGUITools.SetActive(nullMsg, mNewsList.Count == 0);

        for (int idx = 0; idx < news_list.Count; ++idx) {
            GameObject full_prefab = Resources.Load(NewsPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
            GameObject item_panel = NGUITools.AddChild(mGrid.gameObject, full_prefab);
            // Twenty-digit padding, e.g. idx 5 gives "News_00000000000000000005", so the names
            // compare in list order when the grid sorts.
            item_panel.gameObject.name = string.Format("{0}{1:D20}", ITEM_PREFIX, (idx));
            NGUITools.SetActive(item_panel, true);

            NewsPanelCtrl ctrl = item_panel.GetComponent<NewsPanelCtrl>();
            ctrl.init(news_list[idx]);
        }

        mGrid.sorted = true;
        mGrid.Reposition();

        // After repositioning, the view jumps back to page 0.
        mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
    }
}
