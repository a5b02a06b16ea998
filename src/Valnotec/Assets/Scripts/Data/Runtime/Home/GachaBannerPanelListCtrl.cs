/*
 * Builds a paged, draggable list of gacha banners for one GachaGroup. init clears the grid's
 * existing banners and adds one banner per group entry, using that entry's first gacha. It then
 * has the grid sort and lay them out and jumps back to the first page; pageIdx reports which page
 * the drag panel shows.
 */
using UnityEngine;
using System.Collections.Generic;

//  ガチャバナーパネルリストコントロール.
public class GachaBannerPanelListCtrl : MonoBehaviour
{
    public const string         ITEM_PREFIX = "GachaBanner_";

    //-- Constant definition --
    public static string        PREFAB_PATH = "Prefabs/Home/Ctrl/GachaBannerPanelListCtrl";
    //-- Properties --
    public GachaGroup	gachaGroup
    {
        get;
        private set;
    }

    //-- Member value definition --
    private UIDraggablePanel_Ex		mDragPanel      = null;
    private UIGrid_Ex               mGrid           = null;

    public int pageIdx
    {
        get { return mDragPanel.pageIndex; }
    }
    //-- Public methods --
    //-- MonoBehaviour methods --

    void Awake()
    {
        mDragPanel  = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
        mGrid		= mDragPanel.GetComponentInChildren<UIGrid_Ex>();
        gachaGroup	= null;
    }

    void OnDestroy()
    {
        mDragPanel	= null;
        mGrid		= null;
        gachaGroup	= null;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(GachaGroup gacha_group)
    {
        gachaGroup	 = gacha_group;
    
        // Old banners are removed and the grid repositioned before new ones are added, so calling
        // init again replaces the list instead of appending to it.
        List<GachaBannerPanelCtrl> destroyNameComboItemCtrlList = new List<GachaBannerPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<GachaBannerPanelCtrl>());
        foreach(GachaBannerPanelCtrl ctrl in destroyNameComboItemCtrlList)
        {
            NGUITools.Destroy(ctrl.gameObject);
        }
        mGrid.Reposition();

        for(int i = 0; i < gacha_group.gachaGroupList.Count; i++)
        {
            GachaGroupItem group_item   = gacha_group.gachaGroupList[i];
            Gacha gacha = group_item.gachaList[0];              // 表示するのは１つ目

            // Friend-point entries get no banner while the group has a free gacha enabled; the
            // loop simply moves on to the next index.
            if( gacha_group.isEnableFreeGacha && group_item.gacha_type == Gacha.GACHA_TYPE.FRIEND_POINT ) continue;

            GameObject prefab   = Resources.Load(GachaBannerPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
    
            GameObject obj      = NGUITools.AddChild(mGrid.gameObject, prefab);
    
            // The two-digit padded sort_idx makes name order match sort_idx order: 3 gives
            // GachaBanner_03, which sorts before GachaBanner_10.
            obj.name            = string.Format("{0}{1:D2}", ITEM_PREFIX, group_item.sort_idx );
            NGUITools.SetActive(obj, true);
    
            //  ヘッダーコントロール.
            GachaBannerPanelCtrl ctrl   = obj.GetComponent<GachaBannerPanelCtrl>();
            ctrl.init(gacha);    
        }
        mGrid.sorted = true;    // ソートする
        mGrid.Reposition();

        mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
    }
}
