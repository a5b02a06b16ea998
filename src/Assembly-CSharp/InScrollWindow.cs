/*
 * Runs a dialog whose list is filled by cloning a template row. Before the base Awake runs, Awake
 * takes the "Item" child out of the grid, renames it BaseItem, parents it to the window and parks
 * it two screen heights up. createItem clones that template, or a given prefab, into the grid and
 * rescans its widgets. clearList empties the grid and also runs when the window is destroyed.
 */
using UnityEngine;

public class InScrollWindow : DialogWindow
{
    protected override void Awake()
    {
        this.mListPanelObj = Util.findChildRecursion(base.gameObject.transform, "ListPanel");
        this.mListGridObj = Util.findChildRecursion(this.mListPanelObj.transform, "Grid");
        this.mListBaseItemObj = Util.findChildRecursion(this.mListGridObj.transform, "Item");
        this.mListBaseItemObj.name = "BaseItem";
        this.mListBaseItemObj.transform.parent = base.gameObject.transform;
        // The template no longer sits under the grid, so clearList never destroys it, and it is
        // placed above the screen so it stays out of view.
        this.mListBaseItemObj.transform.localPosition = Vector3.up * (float)AspectUtility.screenHeight * 2f;
        base.Awake();
    }

    private void OnDestroy()
    {
        this.clearList();
    }

    public GameObject createItem()
    {
        GameObject gameObject = NGUITools.AddChild(this.mListGridObj, this.mListBaseItemObj);
        WidgetCollectionCtrl component = gameObject.GetComponent<WidgetCollectionCtrl>();
        if (component)
        {
            component.scanWidgets(gameObject);
        }
        return gameObject;
    }

    public GameObject createItem(GameObject preafab)
    {
        GameObject gameObject = NGUITools.AddChild(this.mListGridObj, preafab);
        WidgetCollectionCtrl component = gameObject.GetComponent<WidgetCollectionCtrl>();
        if (component)
        {
            component.scanWidgets(gameObject);
        }
        return gameObject;
    }

    public void clearList()
    {
        // The loop relies on each destroyed child leaving the grid's transform straight away;
        // otherwise childCount would not fall.
        while (this.mListGridObj.transform.childCount > 0)
        {
            NGUITools.Destroy(this.mListGridObj.transform.GetChild(this.mListGridObj.transform.childCount - 1).gameObject);
        }
    }

    public void resetScrollPosition()
    {
        UIGrid_Ex component = this.mListGridObj.GetComponent<UIGrid_Ex>();
        component.Reposition();
    }

    public void setDraggablePageForcus(int _page, bool _is_scroll)
    {
        UIDraggablePanel_Ex component = this.mListPanelObj.GetComponent<UIDraggablePanel_Ex>();
        component.setPageForcus(_page, _is_scroll);
    }

    public const string PREFAB_PATH = "Prefabs/Home/Dialog/InScrollWindow";

    private GameObject mListPanelObj;

    private GameObject mListGridObj;

    private GameObject mListBaseItemObj;
}
