/*
 * Builds a scrolling grid of card album panels, one per entry in the album master list, and marks
 * a panel as owned when the list handed to init holds the same item_id. init clears the grid and
 * creates the first maxPerLine × maxPerLine panels at once. Update then adds one more panel per
 * frame until the count reaches albumListCount, which spreads the work of a long album over many
 * frames. mPanelObjectList is shared by both paths and is the index that getCardPanelCtrl reads.
 * It stays null until init runs, so Update does nothing before then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cymemex.Server;

/// <summary>
/// カード図鑑カードパネルリスト制御.
/// </summary>
public class DictionaryCardPanelListCtrl : MonoBehaviour {

	/// <summary>カードパネルプレファブパス.</summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/DictionaryCardPanel";

	/// <summary>パネルアイテム接頭文字.</summary>
	public const string ITEM_PREFIX			= "DictionaryCard_";	
	public const int DEFAULT_MAX_CARD_SELECT = 99;

	// アイテムリスト.
	public List<ItemBase> itemList {
		get {return mItemList;}
	}

	private UIDraggablePanel_Ex mDragPanel;				// ドラッグパネル.
	private UIGrid_Ex mGrid;							// グリッド.
	/// <summary>
	/// Holds the same list object that was passed to init, not a copy, and Update checks ownership
	/// against it as well.
	/// </summary>
	private List<ItemBase> mItemList;					// 図鑑カードデータリスト
	private GameObject mPanelPrefab;					// カードパネルのプレファブ.
	private List<GameObject> mPanelObjectList;

	//--------------------------------------------------------------
	/// <summary>
	/// 初期化呼び出し.
	/// </summary>
	void Awake() {
		mDragPanel = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
		mGrid      = mDragPanel.GetComponentInChildren<UIGrid_Ex>();
		mItemList = null;
	}

    /// <summary>
    /// 破棄処理.
    /// </summary>
    void OnDestroy() {
        mDragPanel = null;
        mGrid = null;
        if (mItemList != null) {
            // Clear empties the list object that init received, and the caller holds that same
            // object.
            mItemList.Clear();
            mItemList = null;
        }
    }

    /// <summary>
    /// アップデート.
    /// </summary>
    void Update() {
    	DataFrameCtrl data_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        // Runs only after init. Each frame builds the panel at index Count: with maxPerLine 4,
        // init made 0 to 15, so the first call here builds index 16.
        if (mPanelObjectList != null && mPanelObjectList.Count < data_ctrl.mstCardAlbumAll.albumListCount) {
        	int idx = mPanelObjectList.Count;
			MstCardAlbum mst_album = data_ctrl.mstCardAlbumAll.albumList[idx];
			ItemBase item_base = new ItemBase(new Dictionary<string,object>() {
				{"item_id",mst_album.item_id},
			});

        	GameObject add_object = NGUITools.AddChild(mGrid.gameObject, mPanelPrefab);
			// The index is zero-padded to six digits, so idx 5 gives DictionaryCard_000005. The
			// phase's receiver matches the prefix at position 0.
			add_object.name = string.Format("{0}{1:D6}", ITEM_PREFIX, idx);
			NGUITools.SetActive(add_object, true);
			// The column is idx % maxPerLine and the row is idx / maxPerLine, using integer
			// division. With maxPerLine 4, idx 5 lands at x = cellWidth, y = -cellHeight.
			add_object.transform.localPosition = new Vector3((idx % mGrid.maxPerLine) * mGrid.cellWidth, -(idx / mGrid.maxPerLine * mGrid.cellHeight), 0f);
			// 初期化
			CardPanelCtrl panel_ctrl = add_object.GetComponent<CardPanelCtrl>();
			panel_ctrl.init(idx, item_base, mItemList.FindIndex(x => x.item_id == mst_album.item_id) >= 0);
			panel_ctrl.setAlbumIdx(mst_album.idx);
			panel_ctrl.setBottomInfo(SortDialog.SORT_TYPE.ITEM_ID_LOW);
			// パネルリスト
			mPanelObjectList.Add(add_object);

			// After the last panel the grid is sorted and repositioned once, and the prefab
			// reference is dropped because no more panels are made.
			if (mPanelObjectList.Count == data_ctrl.mstCardAlbumAll.albumListCount) {
				mGrid.sorted = true;
				mGrid.Reposition();
				mPanelPrefab = null;
			}
	    }
    }

	//------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="item_list">UIに渡すアイテムリスト.</param>
	public void init(List<ItemBase> item_list) {
		// Keeps the reference so that panels built later in Update use the same ownership list.
		mItemList = item_list;

		// 現在のグリッドアイテムをDestroyして新しく生成する	
		List<CardPanelCtrl> panel_list = new List<CardPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<CardPanelCtrl>());
		// Destroys every existing panel, so a repeated init rebuilds the grid from index 0.
		foreach (CardPanelCtrl item in panel_list) {
			NGUITools.Destroy(item.gameObject);
		}
		mGrid.Reposition();
		mDragPanel.setPageForcus(0);

    	DataFrameCtrl    data_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		mPanelPrefab = Resources.Load(CardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
		
		mPanelObjectList = new List<GameObject>();

		// Builds only the first maxPerLine squared panels here, for example 16 when maxPerLine is
		// 4. Update creates the rest.
		for (int i = 0; i < mGrid.maxPerLine * mGrid.maxPerLine; ++i) {
			MstCardAlbum mst_album = data_ctrl.mstCardAlbumAll.albumList[i];
			ItemBase item_base = new ItemBase(new Dictionary<string,object>() {
				{"item_id",mst_album.item_id},
			});
			
			GameObject add_object = NGUITools.AddChild(mGrid.gameObject, mPanelPrefab);
			add_object.name = string.Format("{0}{1:D6}", ITEM_PREFIX, i);
			NGUITools.SetActive(add_object, true);
			add_object.transform.localPosition = new Vector3((i % mGrid.maxPerLine) * mGrid.cellWidth, -(i / mGrid.maxPerLine * mGrid.cellHeight), 0f);
			// 初期化
			CardPanelCtrl panel_ctrl = add_object.GetComponent<CardPanelCtrl>();
			// A panel counts as owned when item_list has an entry with the album's item_id, so an
			// empty list marks every panel unowned.
			panel_ctrl.init(i, item_base, item_list.FindIndex(x => x.item_id == mst_album.item_id) >= 0);
			panel_ctrl.setAlbumIdx(mst_album.idx);
			panel_ctrl.setBottomInfo(SortDialog.SORT_TYPE.ITEM_ID_LOW);
			// パネルリスト
			mPanelObjectList.Add(add_object);
		}
		mGrid.sorted = true;
		mGrid.Reposition();
		mDragPanel.setPageForcus(0);
	}
	
	//--------------------------------------------------------------
	/// <summary>
	/// ソート.
	/// </summary>
	/// <param name="sort_type">ソートタイプ.</param>
	public void sort(SortDialog.SORT_TYPE sort_type) {
	}

	/// <summary>
	/// アイテムデータを取得する.
	/// </summary>
	/// <returns>アイテムデータあればアイテムデータ・無ければNULL.</returns>
	public GameObject getObject(long album_idx) {
		// A negative album index never matches and returns null straight away.
		if (album_idx < 0) {
			return null;
		}

		// Linear scan over the grid's children that returns the first one whose panel albumIdx
		// matches, or null when none do.
		for (int i = 0; i < mGrid.gameObject.transform.childCount; i++) {
			GameObject item_object = mGrid.gameObject.transform.GetChild(i).gameObject;
			CardPanelCtrl panel_ctrl = item_object.GetComponent<CardPanelCtrl>();
			if (panel_ctrl.albumIdx == album_idx) {
				return item_object;
			}
		}
		return null;
	}

	/// <summary>
	/// ユーザーカードデータを取得する.
	/// </summary>
	/// <returns>ユーザーカードデータあればユーザーカードデータ・無ければNULL.</returns>
	public ItemBase getItemBase(int panel_idx) {
		// Indexes the list given to init directly, so an index past its end throws.
		return mItemList[panel_idx];
	}

	/// <summary>
	/// カード図鑑用パネル制御クラスを取得する.
	/// </summary>
	/// <returns>カード図鑑用パネル制御クラス.</returns>
	public CardPanelCtrl getCardPanelCtrl(int panel_idx) {
		// panel_idx is the position in mPanelObjectList, which equals the index each panel was
		// given when it was created.
		return mPanelObjectList[panel_idx].GetComponent<CardPanelCtrl>();
	}
}
