/*
 * Abstract base for a scrolling NGUI list. Awake finds the panel, then the grid inside it, then a
 * template item inside the grid, all by name. It moves the template out of the grid and
 * deactivates it. Subclasses call createItem to copy a template into the grid, and the list tracks
 * the copies for removal and counting. Sorting and scroll methods call the standard or _Ex NGUI
 * grid and panel components, whichever are present on the found objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UIGridとUIDraggablePanelがくっついているクラスに簡単アクセスするだけの機能をつけてあるクラス
/// </summary>
public abstract class ListView : MonoBehaviour
{
	/// <summary>
	/// Searched for recursively: the grid within the panel, and the item within the grid. Values
	/// changed in the Inspector take effect because the search runs in Awake.
	/// </summary>
	public		string		panelObjName		= "FlickPanel";
	public		string		gridObjName			= "Grid";
	public		string		itemObjName			= "Item";
	
	//-------------------------------------
	private GameObject mPanelObj;
	public GameObject panelObj { get { return this.mPanelObj; } }
	
	//-------------------------------------
	private GameObject mGridObj;
	public GameObject gridObj { get { return this.mGridObj; } }

	//-------------------------------------
	private GameObject mBaseItemObj;
	public GameObject baseItemObj { get { return this.mBaseItemObj; } }
	
	//-------------------------------------
	private List<GameObject> mItemList;
	/// <summary>
	/// Valid only after Awake has created the list.
	/// </summary>
	public	int	itemCount	{ get{ return this.mItemList.Count; } }

	//標準的な足りない部分や関数を実装
	protected virtual void Awake()
	{
		this.mPanelObj		= Util.findChildRecursion(gameObject.transform, this.panelObjName);
		this.mGridObj		= Util.findChildRecursion(this.mPanelObj.transform, this.gridObjName);
		this.mBaseItemObj	= Util.findChildRecursion(this.mGridObj.transform, this.itemObjName);
		// Moving the template under the list root keeps it out of the grid's children, so grid
		// layout ignores it.
		this.mBaseItemObj.transform.parent = gameObject.transform; // Cloneが無難だから先にハケさせる
		NGUITools.SetActive(this.mBaseItemObj, false);
		
		this.mItemList			= new List<GameObject>();
	}
	
	//アイテムを増やしたり、移動したり
	/// <summary>
	/// Creates the item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="_temp_obj">_temp_obj.</param>
	protected GameObject createItem(GameObject _temp_obj)
	{
		// AddChild makes a copy of the template under the grid. The template is inactive, so the
		// copy is activated on the next line.
		GameObject item = NGUITools.AddChild( this.mGridObj, _temp_obj );
		NGUITools.SetActive(item, true);
		this.mItemList.Add(item);
		
		return item;
	}
	protected void removeItem( GameObject _obj )
	{
		// Only objects this list created are destroyed; any other object is ignored.
		if( this.mItemList.Remove(_obj))
		{
			// Detaching first removes the object from the grid at once, because Destroy only takes
			// effect at the end of the frame.
			_obj.transform.parent = null;
			UnityEngine.Object.Destroy( _obj );
		}
	}
	public void clearList()
	{
		int	num = this.mItemList.Count;
		// Iterates from the end so removing entries does not shift the indices still to be
		// visited.
		for(int i=num-1; i>=0; i--)
		{
			NGUITools.Destroy( this.mItemList[i] );
			this.mItemList.Remove(this.mItemList[i]);
		}
		this.mItemList.Clear();
	}

	public void sortList()
	{
		// When both a UIGrid and a UIGrid_Ex are present, both are repositioned.
		UIGrid grid = this.mGridObj.GetComponent<UIGrid>();
		if (grid)  grid.Reposition();
		
		UIGrid_Ex gridEx = this.mGridObj.GetComponent<UIGrid_Ex>();
		if (gridEx) gridEx.Reposition();
	}
	
	public void resetScrollPosition()
	{
		//DraggablePanelがあれば、スクロールできるのでそれぞれ開始位置に戻してあげるメソッド
		UIDraggablePanel draggable_panel = mPanelObj.GetComponent<UIDraggablePanel>();
		if (draggable_panel) draggable_panel.ResetPosition();
		
		UIDraggablePanel_Ex draggable_panelEx = mPanelObj.GetComponent<UIDraggablePanel_Ex>();
		if (draggable_panelEx) draggable_panelEx.ResetPosition();
	}

	public void setDraggablePageForcus( int _page, bool _is_scroll )
	{
		UIDraggablePanel_Ex draggable_panel = this.mPanelObj.GetComponent<UIDraggablePanel_Ex>();
		if( draggable_panel )
		{
			draggable_panel.setPageForcus(_page, _is_scroll);
		}
	}
	public int getDraggablePageIdx()
	{
		// Returns -1 when the panel has no UIDraggablePanel_Ex.
		int _ret = -1;
		UIDraggablePanel_Ex draggable_panel = this.mPanelObj.GetComponent<UIDraggablePanel_Ex>();
		if( draggable_panel )
		{
			_ret = draggable_panel.pageIndex;
		}
		return _ret;
	}
	
	protected GameObject getForcusItem()
	{
		GameObject _ret = null;
		UIDraggablePanel_Ex draggable_panel = this.mPanelObj.GetComponent<UIDraggablePanel_Ex>();
		UIGrid_Ex grid = this.mGridObj.GetComponent<UIGrid_Ex>();
		// Requires UIDraggablePanel_Ex on the panel and UIGrid_Ex on the grid. It maps the current
		// page index to the grid cell at that index and returns null when there are no pages or no
		// items.
		if( draggable_panel.pageMaxCount > 0 && this.mItemList.Count > 0 )
		{
			int _idx = draggable_panel.pageIndex;
			GameObject _obj = grid.getCellObject(_idx);
			_ret = _obj;
		}
		return _ret;
	}
}
