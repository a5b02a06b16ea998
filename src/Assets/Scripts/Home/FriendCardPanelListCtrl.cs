/*
 * Manages the scrolling list of friend rows. init destroys the existing rows, toggles the
 * empty-list message and the header sort button, and creates one FriendCardPanelCtrl per friend
 * named with a zero-padded index. It then scrolls back to the first page. sort reorders
 * mFriendList and, instead of rebuilding, finds each existing row by user id, renames it to its
 * new index and retags its events before the grid repositions. The index-based getters read
 * mFriendList, so they follow the order set by the latest init or sort.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendCardPanelListCtrl : MonoBehaviour
{
	public const string ITEM_PREFIX = "Friend_";

	public static string PREFAB_NAME = "FriendCardPanelList";
	private UIDraggablePanel_Ex mDragPanel;
	private UIGrid_Ex mGrid;
	/// <summary>
	/// Holds the list reference given to init until sort replaces it with the sorted result.
	/// </summary>
	private List<PlayerFriend> mFriendList;

	public FriendCardPanelListCtrl()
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
		if(mFriendList != null)
		{
			mFriendList.Clear();
			mFriendList = null;
		}
	}

	public void init(List<PlayerFriend> friend_list)
	{
		mFriendList = friend_list;

		List<FriendCardPanelCtrl> friend_panel_list = new List<FriendCardPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<FriendCardPanelCtrl>());
		foreach(FriendCardPanelCtrl friend_panel in friend_panel_list)
		{
			NGUITools.Destroy(friend_panel.gameObject);
		}
		mGrid.Reposition();

		// リストが空だったら説明を表示
		GameObject no_list_msg = Util.findChildRecursion(transform, "label_empty_msg");
		// The explanatory message is shown only when there are no friends.
		NGUITools.SetActive(no_list_msg, mFriendList.Count == 0);

		// リストが空だったら、ソートボタンを無効にします
		HeaderSort header_sort = (HeaderSort)SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT);
		// The header sort button is disabled when the list is empty.
		header_sort.setEnableBtSort(mFriendList.Count > 0);

		for(int tmp_panel_idx=0; tmp_panel_idx<friend_list.Count; ++tmp_panel_idx)
		{
			UnityEngine.Object resource_prefab = Resources.Load(FriendCardPanelCtrl.PREFAB_PATH, typeof(GameObject));
			GameObject resource = NGUITools.AddChild(mGrid.gameObject, resource_prefab as GameObject);
			// D10 pads the index to ten digits, so index 7 becomes "Friend_0000000007" and name
			// order equals index order.
			resource.name = string.Format("{0}{1:D10}", ITEM_PREFIX, tmp_panel_idx);
			NGUITools.SetActive(resource, true);
			
			FriendCardPanelCtrl friend_panel_ctrl = resource.GetComponent<FriendCardPanelCtrl>();
			friend_panel_ctrl.init(tmp_panel_idx, friend_list[tmp_panel_idx], friend_list[tmp_panel_idx].is_favorite);
		}
		
		mGrid.sorted = true;
		mGrid.Reposition();

		// Moves the draggable panel back to its first page after a rebuild.
		mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0, false);
	}

	public void sort(SortDialog.SORT_TYPE sort_type)
	{
		mFriendList = PlayerFriend.sortList(mFriendList, sort_type);

		for(int tmp_panel_idx=0; tmp_panel_idx<mFriendList.Count; ++tmp_panel_idx)
		{
			// 対象のパネルを探す
			PlayerFriend tmp_friend = mFriendList[tmp_panel_idx];
			// Rows keep their objects across sorts. Only their names and event tags change here.
			GameObject panel_object = getPanelObject(tmp_friend);
			// The new zero-padded name carries the row's new position into the repositioning that
			// follows.
			panel_object.name = string.Format("{0}{1:D10}", ITEM_PREFIX, tmp_panel_idx);

			FriendCardPanelCtrl friend_panel_ctrl = panel_object.GetComponent<FriendCardPanelCtrl>();
			friend_panel_ctrl.setEvent(tmp_panel_idx);
		}

		mGrid.sorted = true;
		mGrid.Reposition();
	}

	// 対象のFriendpanelを返します
	public GameObject getPanelObject(PlayerFriend friend)
	{
		// Scans the grid's children linearly, comparing user_id, and returns null when no row
		// holds that friend.
		for(int tmp_panel_idx=0; tmp_panel_idx<mGrid.gameObject.transform.childCount; ++tmp_panel_idx)
		{
			GameObject panel_object = mGrid.gameObject.transform.GetChild(tmp_panel_idx).gameObject;
			FriendCardPanelCtrl friend_panel_ctrl = panel_object.GetComponent<FriendCardPanelCtrl>();;
			if(friend_panel_ctrl.playerSimple.user_id.Equals(friend.user_id))
			{
				return panel_object;
			}
		}
		
		return null;
	}
	
	public FriendCardPanelCtrl getFriendCardPanelCtrl(int panel_idx)
	{
		return mGrid.getCellObject(panel_idx).GetComponent<FriendCardPanelCtrl>();
	}

	/// <summary>
	/// Indexes the current order, which after sort is the sorted order.
	/// </summary>
	public PlayerFriend getPlayerFriendData(int panel_idx)
	{
		return mFriendList[panel_idx];
	}
}
