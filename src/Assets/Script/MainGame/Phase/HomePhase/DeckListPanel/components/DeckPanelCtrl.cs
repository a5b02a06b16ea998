/*
 * Draws one deck. init stores the deck, labels it with a letter from its index and destroys the
 * existing card slots. It then adds one DeckCardPanel per card in the deck, keyed by each card's
 * deck_order, and finally one more slot for the friend card. Each slot's CtrlObject and change
 * button carry the slot index so that input can be traced back to it. The grid is repositioned
 * with sorting on at the end.
 */
using UnityEngine;
using System.Collections.Generic;

// ================================================================================
// DeckPanelCtrl
// ================================================================================
/// <summary>
/// DeckPanelCtrl
/// </summary>
public class DeckPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// アイテム名prefix名
	/// </summary>
	public const string ITEM_PREFIX			= "DeckCard_";
	/// <summary>
	/// Gridパネル
	/// </summary>
	private UIGrid_Ex mGrid;
	/// <summary>
	/// デッキパネルのプレハブへのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/DeckPanel";
	/// <summary>
	/// デッキデータ
	/// </summary>
	public Deck deckData;

	/// <summary>
	/// 最初に１回呼ばれます
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		// The card slots live under this grid, and init clears and refills them there.
		mGrid = gameObject.GetComponentInChildren<UIGrid_Ex> (); 
		deckData = null;
	}

	/// <summary>
	/// デッキパネルコントロールの初期化
	/// </summary>
	/// <param name="deck">渡してくるデッキ情報</param>
	public void init (Deck deck, CardBase friend_data) 
	{
		deckData = deck;
		// The deck name is a letter counted from 'A', e.g. deck_idx 2 gives "C".
		setLabel ("label_deck_name", string.Format("{0}", (char)((int)'A' + deckData.deck_idx)) );

		// The slots are copied into a list before they are destroyed, so the loop is not affected
		// by the removals.
		var item_list = new List<DeckCardPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<DeckCardPanelCtrl>());

		foreach (var targetItem in item_list)
		{
			NGUITools.Destroy (targetItem.gameObject);
		}

		mGrid.Reposition ();
		// カードリストを生成
		for (int i = 0; i < deck.card_list.Count; i++) 
		{
			CardDeck targetDeck = deck.card_list [i];
			// The card's deck_order, not its position in card_list, sets the slot's name, tags and
			// member badge.
			int         targetIndex = targetDeck.deck_order;
			GameObject  prefab      = Resources.Load (DeckCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject  instance    = NGUITools.AddChild (mGrid.gameObject, prefab);
			instance.name           = string.Format ("{0}{1:D2}", ITEM_PREFIX, targetIndex);

			NGUITools.SetActive (instance, true);
			CtrlObject cObj = instance.GetComponent<CtrlObject>();
			// The slot's own CtrlObject carries its name-like string and index, so a tap on it
			// identifies the slot.
			cObj.strVal = string.Format ("{0}{1:D2}", ITEM_PREFIX, targetIndex);
			cObj.intVal = targetIndex;
			DeckCardPanelCtrl targetCtrl = instance.GetComponent<DeckCardPanelCtrl> ();
			targetCtrl.setDeckCard (targetIndex, targetDeck.card);
			targetCtrl.changeButtonIntValue = targetIndex;
			// The change button reports "bt_card_change" as its string value, with the slot index
			// as its int value.
			targetCtrl.changeButtonStrValue = "bt_card_change";
		}
		// リストの最後尾に友情カードを用意する
		int last_index = deck.card_list.Count;
		GameObject friendPrefab = Resources.Load (DeckCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
		GameObject friendInstance = NGUITools.AddChild (mGrid.gameObject, friendPrefab);
		friendInstance.name = string.Format ("{0}{1:D2}", ITEM_PREFIX, last_index);
		NGUITools.SetActive (friendInstance, true);
		CtrlObject cObj1 = friendInstance.GetComponent<CtrlObject>();
		cObj1.strVal = string.Format ("{0}{1:D2}", ITEM_PREFIX, last_index);
		cObj1.intVal = last_index;
		DeckCardPanelCtrl friendCtrl = friendInstance.GetComponent<DeckCardPanelCtrl> ();
		// setFriendCard hides this slot's change button, although its int value is still set just
		// below.
		friendCtrl.setFriendCard (friend_data);
		friendCtrl.changeButtonIntValue = last_index;

		// グリッドの再配置
		mGrid.sorted = true;
		// The final reposition lays out the deck cards and the friend slot with sorting enabled.
		mGrid.Reposition ();
	}
}
