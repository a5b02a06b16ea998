/*
 * Builds a scrollable grid of invited-player panels. init destroys any panels already in the grid
 * and shows the empty message when the list is empty. It then adds one InvitedCardPanel per
 * player, named Invited_ plus a zero-padded index, and finally sorts, repositions and scrolls to
 * the first page. Lookup helpers find a panel by user id or by index, and getPlayerFriendData
 * reads the list kept from the last init.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 招待相手パネル一覧コントローラクラス
/// </summary>
public class InvitedCardPanelListCtrl : MonoBehaviour
{
	public static string PREFAB_NAME = "InvitedCardPanelList";
	public const string ITEM_PREFIX = "Invited_";

	private UIDraggablePanel_Ex mDragPanel;
	private UIGrid_Ex mGrid;
	private List<PlayerSimple> mFriendList;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		mDragPanel = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
		mGrid = mDragPanel.GetComponentInChildren<UIGrid_Ex>();
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	void OnDestroy()
	{
		mDragPanel = null;
		mGrid = null;
		if ( mFriendList != null )
		{
			mFriendList.Clear();
			mFriendList = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void init( List<PlayerSimple> friend_list )
	{
		// フレンド情報（全て）
		mFriendList = friend_list;

		// 既に作られてた場合削除
		List<InvitedCardPanelCtrl> panel_list = new List<InvitedCardPanelCtrl>( mGrid.gameObject.GetComponentsInChildren<InvitedCardPanelCtrl>() );
		foreach ( InvitedCardPanelCtrl panel in panel_list )
		{
			NGUITools.Destroy( panel.gameObject );
		}
		mGrid.Reposition();

		// グループの見出し（未設定、お気に入り、すれ違いカードなど）の該当が無いときのメッセージ
		GameObject empty_msg = Util.findChildRecursion( transform, "label_empty_msg" );
		NGUITools.SetActive( empty_msg, mFriendList.Count == 0 );

		// フレンドカードリスト生成
		for ( int i = 0; i < friend_list.Count; i++ )
		{
			string card_necklace_path = "Prefabs/Home/Ctrl/InvitedCardPanel";
			GameObject obj_prefab = Resources.Load( card_necklace_path, typeof( GameObject ) ) as GameObject;
			GameObject obj = NGUITools.AddChild( mGrid.gameObject, obj_prefab );
			// Ten-digit zero padding makes alphabetical order match list order: index 12 becomes
			// Invited_0000000012 and sorts after Invited_0000000002.
			obj.name = string.Format( "{0}{1:D10}", ITEM_PREFIX, i );
			NGUITools.SetActive( obj, true );

			InvitedCardPanelCtrl panel_ctrl = obj.GetComponent<InvitedCardPanelCtrl>();
			panel_ctrl.init( friend_list[ i ] );
		}

		// 並び替え
		mGrid.sorted = true;
		mGrid.Reposition();
		mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus( 0, false );
	}

	/// <summary>
	/// オブジェクトを取得する
	/// </summary>
	public GameObject getPanelObject( PlayerFriend friend )
	{
		// グリッドの中から対象のオブジェクトを探す
		for ( int i = 0; i < mGrid.gameObject.transform.childCount; i++ )
		{
			GameObject obj = mGrid.gameObject.transform.GetChild( i ).gameObject;
			InvitedCardPanelCtrl panel_ctrl = obj.GetComponent<InvitedCardPanelCtrl>();
			// Returns the first child whose player user_id equals the friend's, or null when none
			// matches.
			if ( panel_ctrl.playerSimple.user_id.Equals( friend.user_id ) )
			{
				return obj;
			}
		}

		return null;
	}

	public InvitedCardPanelCtrl getInvitedCardPanelCtrl( int panel_idx )
	{
		return mGrid.getCellObject( panel_idx ).GetComponent<InvitedCardPanelCtrl>();
	}

	public PlayerSimple getPlayerFriendData( int panel_idx )
	{
		// panel_idx must be within the list passed to the last init; that list is held by
		// reference, not copied.
		return mFriendList[ panel_idx ];
	}

}
