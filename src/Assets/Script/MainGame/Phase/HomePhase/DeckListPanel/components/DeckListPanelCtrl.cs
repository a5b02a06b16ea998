/*
 * Scrollable, paged list of deck panels. Awake finds the drag panel and its grid. init destroys
 * the existing DeckPanelCtrl children and builds one DeckPanel prefab per deck, passing the friend
 * card along. It then repositions the grid and snaps to the current deck. sort automatically fills
 * one deck with five cards chosen greedily under the player's deck cost limit, then refreshes that
 * deck's panel.
 */
using UnityEngine;
using System.Collections.Generic;

// ================================================================================
// DeckListPanelCtrl
// ================================================================================
/// <summary>
/// DeckListPanelCtrl
/// </summary>
public class DeckListPanelCtrl : MonoBehaviour {

	/// <summary>
	/// プレハブパス
	/// </summary>
	public static string PREFAB_NAME = "DeckListPanel";
	/// <summary>
	/// アイテム名prefix名
	/// </summary>
	public const string ITEM_PREFIX			= "Deck_";
	/// <summary>
	/// ドラッグスクロールパネル
	/// </summary>
	private UIDraggablePanel_Ex mDragPanel;
	/// <summary>
	/// 表示リストのグリッド
	/// </summary>
	private UIGrid_Ex mGrid;
	/// <summary>
	/// デッキの配列
	/// </summary>
	private List<Deck> mDeckList;
	/// <summary>
	/// Kept so that sort can rebuild a deck panel with the same friend card that init received.
	/// </summary>
	private CardBase mFriendData;
	/// <summary>
	/// 扱っているデッキのmax数
	/// </summary>
	public int pageMaxCount { get { return mDragPanel.pageMaxCount ;}}
	/// <summary>
	/// 現在の位置
	/// </summary>
	public int pageIndex    { get { return mDragPanel.pageIndex ;}}
	/// <summary>
	/// パネルを有効にした時に呼ばれる
	/// </summary>
	private void Awake ()
	{
		// GridPanelを取得
		mDragPanel = gameObject.GetComponentInChildren<UIDraggablePanel_Ex> ();
		// The grid is searched for under the drag panel, not under this object directly.
		mGrid = mDragPanel.GetComponentInChildren<UIGrid_Ex> ();
	}
	
	/// <summary>
	/// 表示リストの初期化
	/// </summary>
	/// <param name="deck_list">渡されたデッキ一覧集合情報</param>
	/// <param name="current_deck_idx">初期化するデッキ番号</param>
	public void init (List<Deck> deck_list, int current_deck_idx, CardBase friend_data)
	{
		mDeckList = deck_list;
		mFriendData = friend_data;
		// The panels are copied into a list before they are destroyed, so destroying objects does
		// not affect the loop.
		var deck_item_list = new List<DeckPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<DeckPanelCtrl>());

		foreach (var deckItem in deck_item_list)
		{
			NGUITools.Destroy (deckItem.gameObject);
		}

		mGrid.Reposition ();

		for (var i = 0; i < deck_list.Count; i++) 
		{
			Deck targetDeck = deck_list [i];
			GameObject prefab = Resources.Load (DeckPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject instance = NGUITools.AddChild (mGrid.gameObject, prefab);
			// Names carry the deck index padded to two digits, e.g. deck_idx 3 gives "Deck_03".
			instance.name = string.Format ("{0}{1:D2}", ITEM_PREFIX, targetDeck.deck_idx);
			NGUITools.SetActive (instance, true);
			DeckPanelCtrl targetCtrl = instance.GetComponent<DeckPanelCtrl> ();
			targetCtrl.init (targetDeck, friend_data);
		}
		
		// グリッドの再配置
		mGrid.sorted = true;
		// The new panels are laid out with sorting enabled before the page focus is set.
		mGrid.Reposition ();

		// 画面位置をスナップ(装備中のキャラを表示するため)する。
		mGrid.transform.parent.GetComponent<UIDraggablePanel_Ex> ().setPageForcus (current_deck_idx, false);
	}
	/// <summary>
	/// フォーカスがあたっているデッキオブジェクトの取得
	/// </summary>
	/// <returns>現在フォーカスしているオブジェクト</returns>
	public GameObject getFocusDeckObj()
	{
		// The focused page number is used as the grid cell index, so pages and cells line up one
		// to one.
		return mGrid.getCellObject (mDragPanel.pageIndex);
	}
	/// <summary>
	/// パネルページ位置のセッター
	/// </summary>
	/// <param name="page_idx">ページid</param>
	/// <param name="is_scroll">アニメーションありFlg</param>
	public void setPageForcus(int page_idx, bool is_scroll)
	{
		mDragPanel.setPageForcus (page_idx, is_scroll);
	}
	/// <summary>
	/// デッキのリストをゲットする
	/// </summary>
	/// <returns>ゲットしたデッキリスト集合</returns>
	public List<Deck> getDeckList()
	{
		return mDeckList;
	}
	/// <summary>
	/// ソート実行
	/// </summary>
	/// <param name="deck_idx">デッキインデックス</param>
	/// <param name="sort_type">ソート方法</param>
	public void sort(int deck_idx, SortDialog.SORT_TYPE sort_type)
	{
		// The player's maximum deck cost is the total budget shared by the five slots.
		int cost = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max;
		// When no deck has deck_idx, targetDeck is null.
		Deck targetDeck = mDeckList.Find (delegate(Deck x) {
			return (x.deck_idx == deck_idx);
		});
		List<CardBag> target_card_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(sort_type);

		// 平均コスト
		int avg_cost = Mathf.FloorToInt((float)(cost / 5));

		// 各カードを配置するコスト
		int[] select_cost = new int[5];
		for ( int i = 0; i < 5; i++)
		{
			// Every slot starts with the same base budget; leftovers are added to later slots as
			// cards are picked.
			select_cost[i] = avg_cost;
		}

		// 編成予定リスト
		List<CardBag> select_card_list = new List<CardBag> ();
		// 編成済みidリスト
		List<long> select_id_list = new List<long> ();

		// For each of the 5 slots, the first card in sort order that is not yet chosen and costs
		// no more than that slot's budget is picked.
		for (int i = 0; i < 5; i++)
		{
			foreach(CardBag card_bag in target_card_list)
			{
				// カードのコスト
				int card_cost = card_bag.getMstItemCard().cost;

				// 選出済み
				bool alreadySelected = false;
				// Already chosen cards are found by a linear scan of the chosen card indexes.
				foreach (long selectID in select_id_list)
				{
					if (selectID == card_bag.card_idx)
					{
						alreadySelected = true;
						break;
					}
				}

				// 編成済みはスキップ
				if (alreadySelected)
				{
					continue;
				}

				if (card_cost <= select_cost[i])
				{
					// 編成
					select_card_list.Add (card_bag);
					select_id_list.Add (card_bag.card_idx);
					// Unspent budget moves to the next slot, e.g. slot budget 10 and a card
					// costing 7 add 3 to slot i+1; nothing is carried past the last slot. If no
					// card fits, nothing is picked and that slot's budget is not carried.
					if (i < 4)
					{
						// 余りコストの計上
						select_cost[i+1] += (select_cost[i] - card_cost );
					}
					break;
				}
			}
		}

		// The chosen cards are sorted again with the same sort type before being placed in slots
		// 0–4.
		CardBag.sortBagCardList (select_card_list, sort_type);

		// The deck is changed only when all 5 slots found a card; otherwise it is left as it was.
		if (select_card_list.Count >= 5)
		{
			for(var i = 0; i < 5; ++i)
			{
				targetDeck.setCard( i, select_card_list[i] );
			}

			// Only the panel whose deckData has the same deck_idx is rebuilt, so the other decks
			// keep their display.
			for (var i = 0; i < mGrid.cellMax; ++i)
			{
				GameObject deckObj = mGrid.getCellObject (i);
				DeckPanelCtrl deckCtrl = deckObj.GetComponent<DeckPanelCtrl> ();
				if (deckCtrl.deckData.deck_idx == deck_idx)
				{
					deckCtrl.init (targetDeck, mFriendData );
				}
			}
		}
	}
}
