/*
 * Manages the scrolling list of greeting rows. init clears old rows, shows the empty message when
 * there are no comments, and creates one FriendGreetPanelCtrl per comment named by zero-padded
 * index. It then scrolls to the first page. sort reorders mCommentList, then renames and retags
 * the existing rows rather than rebuilding them. Unlike the friend list, this list does not touch
 * the header sort button.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendGreetPanelListCtrl : MonoBehaviour
{
	public const string ITEM_PREFIX = "Friend_";
	public static string PREFAB_PATH = "FriendGreetPanelList";
	private UIDraggablePanel_Ex mDragPanel;
	private UIGrid_Ex mGrid;
	/// <summary>
	/// Holds the list reference given to init until sort replaces it with the sorted result.
	/// </summary>
	private List<Comment> mCommentList;

	public FriendGreetPanelListCtrl()
	{
		return;
	}

	// -----------------------------------------
	// Unity function
	// -----------------------------------------
	void Awake()
	{
		mDragPanel = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
		mGrid = mDragPanel.GetComponentInChildren<UIGrid_Ex>();
	}

	void OnDestroy()
	{
		mDragPanel = null;
		mGrid = null;
		if(mCommentList != null)
		{
			mCommentList.Clear();
			mCommentList = null;
		}
	}

	public void init(List<Comment> comment_list)
	{
		mCommentList = comment_list;

		List<FriendGreetPanelCtrl> friend_panel_list = new List<FriendGreetPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<FriendGreetPanelCtrl>());
		foreach(FriendGreetPanelCtrl friend_panel in friend_panel_list)
		{
			NGUITools.Destroy(friend_panel.gameObject);
		}
		mGrid.Reposition();

		// リストが空だったら説明を表示
		GameObject no_list_msg = Util.findChildRecursion(transform, "label_empty_msg");
		// The empty message shows only when the comment list has no entries.
		NGUITools.SetActive(no_list_msg, mCommentList.Count == 0);

		for(int tmp_panel_idx=0; tmp_panel_idx<mCommentList.Count; ++tmp_panel_idx)
		{
			UnityEngine.Object resource_prefab = Resources.Load(FriendGreetPanelCtrl.PREFAB_PATH, typeof(GameObject));
			GameObject resource = NGUITools.AddChild(mGrid.gameObject, resource_prefab as GameObject);
			// The index is padded to ten digits, for example index 12 becomes "Friend_0000000012",
			// so names order like indexes.
			resource.name = string.Format("{0}{1:D10}", ITEM_PREFIX, tmp_panel_idx);
			NGUITools.SetActive(resource, true);
			
			FriendGreetPanelCtrl friend_panel_ctrl = resource.GetComponent<FriendGreetPanelCtrl>();
			friend_panel_ctrl.init(tmp_panel_idx, mCommentList[tmp_panel_idx]);
		}
		
		mGrid.sorted = true;
		mGrid.Reposition();

		// Returns the draggable panel to its first page.
		mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
	}

	public void sort(SortDialog.SORT_TYPE sort_type)
	{
		mCommentList = Comment.sortList(mCommentList, sort_type);
		
		for(int tmp_panel_idx=0; tmp_panel_idx<mCommentList.Count; ++tmp_panel_idx)
		{
			// 対象のパネルを探す
			Comment tmp_comment = mCommentList[tmp_panel_idx];
			// Finds the row already showing this comment, so the row is reused rather than
			// recreated.
			GameObject panel_object = getPanelObject(tmp_comment);
			panel_object.name = string.Format("{0}{1:D10}", ITEM_PREFIX, tmp_panel_idx);
			
			FriendGreetPanelCtrl friend_panel_ctrl = panel_object.GetComponent<FriendGreetPanelCtrl>();
			friend_panel_ctrl.setEvent(tmp_panel_idx);
		}

		mGrid.sorted = true;
		mGrid.Reposition();
	}

	// 対象のFriendpanelを返します
	public GameObject getPanelObject(Comment comment)
	{
		// Compares each row's stored comment with Equals and returns null when no row matches.
		for(int tmp_panel_idx=0; tmp_panel_idx<mGrid.gameObject.transform.childCount; ++tmp_panel_idx)
		{
			GameObject panel_object = mGrid.gameObject.transform.GetChild(tmp_panel_idx).gameObject;
			FriendGreetPanelCtrl friend_panel_ctrl = panel_object.GetComponent<FriendGreetPanelCtrl>();;
			if(friend_panel_ctrl.comment.Equals(comment))
			{
				return panel_object;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Indexes the current order, which after sort is the sorted order.
	/// </summary>
	public Comment getCommentData(int panel_idx)
	{
		return mCommentList[panel_idx];
	}
}
