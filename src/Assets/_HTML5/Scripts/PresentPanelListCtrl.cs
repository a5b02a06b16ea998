using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレゼントパネルリストパネルコントロール.
/// </summary>
public class PresentPanelListCtrl : BaseItemCtrl
{
	/// <summary>
	/// プレハブパス
	/// </summary>
	public const string PREFAB_PATH				= "Prefabs/Home/Ctrl/PresentPanelListCtrl";

	/// <summary>
	/// 項目名のプレフィックス
	/// </summary>
	public const string ITEM_PREFIX				= "Present_";

	/// <summary>
	/// ドラッグパネル
	/// </summary>
	private UIDraggablePanel_Ex	mDragPanel;

	/// <summary>
	/// テーブル
	/// </summary>
	private UIGrid_Ex			mGrid;

	/// <summary>
	/// プレゼントリスト
	/// </summary>
	private List<Present>		mPresentList;
	/// <summary>
	/// This is the same list instance that was given to init, not a copy.
	/// </summary>
	public List<Present> presentList { get { return mPresentList; } }


	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.mDragPanel = this.gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
		this.mGrid		= this.mDragPanel.GetComponentInChildren<UIGrid_Ex>();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		this.mDragPanel = null;
		this.mGrid = null;

		if( this.mPresentList != null ) {
			this.mPresentList.Clear();
			this.mPresentList = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="present_list">Present list.</param>
	public void init( List<Present> present_list )
	{
		this.mPresentList = present_list;

		// All existing panels are removed first, so the new cells are numbered from 0.
		List<PresentPanelCtrl> del_objects = new List<PresentPanelCtrl>( this.mGrid.gameObject.GetComponentsInChildren<PresentPanelCtrl>() );
		foreach( PresentPanelCtrl del_obj in del_objects ) {
			NGUITools.Destroy( del_obj.gameObject );
		}

		// 座標を初期化
		this.mGrid.Reposition();
		
		for( int i = 0; i < present_list.Count; i++ ) {
			// プレゼントパネルのプレハブを呼び出し
			GameObject presentpanelCtrl_prefab = Resources.Load( PresentPanelCtrl.PREFAB_PATH, typeof(GameObject) ) as GameObject;
			
			// セルにアタッチしたい物体を子要素としてアタッチ
			GameObject CellObj = NGUITools.AddChild( this.mGrid.gameObject, presentpanelCtrl_prefab );
			// The index is zero-padded to 20 digits: i = 7 gives "Present_00000000000000000007".
			// Sorting by name then keeps numeric order; unpadded, "Present_10" would sort before
			// "Present_2".
			CellObj.name = ITEM_PREFIX + string.Format( "{0:D" + 20 + "}", i );

			// 表示する
			NGUITools.SetActive( CellObj, true );
			
			// 項目に名前と値を設定
			PresentPanelCtrl panel_ctrl = CellObj.GetComponent<PresentPanelCtrl>();
			// The cell's index equals its position in present_list, which getPresentPanelCtrl
			// relies on.
			panel_ctrl.init( present_list[i], i );
		}
		
		// グリッドを再描画
		this.mGrid.sorted = true;
		this.mGrid.Reposition();
		
		// 表示中のパネルを切り替え
		this.mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex>().setPageForcus(0,false);
	}

	/// <summary>
	/// プレゼントパネル取得
	/// </summary>
	/// <returns>The present panel ctrl.</returns>
	/// <param name="list_idx">List index.</param>
	public PresentPanelCtrl getPresentPanelCtrl( int list_idx )
	{
		// list_idx is a position in the grid, which matches the list index only because of the
		// sorted, padded names.
		return this.mGrid.getCellObject( list_idx ).GetComponent<PresentPanelCtrl>();
	}

}
