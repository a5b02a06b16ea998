/*
 * Holds one card slot of a deck as parsed from a server dictionary: the slot's position in the
 * deck and the card placed there. The dictionary constructor fills the properties through bind,
 * the copy constructor builds a separate slot around a new CardBag, and setCard swaps the card in
 * place. The static sortList reorders a list of slots in place and returns that same list. The
 * racer-type comparers read each card's master record through the DataFrameCtrl singleton, so that
 * master data must be loaded before sorting by racer type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class CardDeck : Data
{
	/// <summary>
	/// Slot position of the ace; Deck.getAce searches for a slot with this order.
	/// </summary>
	public const int ACE_DECK_ORDER = 0;	//!< エースとして登録された配置順序
	public int deck_order {get; private set;}	//!< デッキ内での配置順序
	public CardBag card { get; private set; }	//!< カード

	public CardDeck(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	/// <summary>
	/// Each slot gets its own CardBag reference, so a later setCard on either slot leaves the other
	/// slot's card unchanged.
	/// </summary>
	public CardDeck(
		CardDeck card_deck
	) : base(null)
	{
		deck_order = card_deck.deck_order;
		card = new CardBag(card_deck.card);
	}

	public void setCard(CardBag card_bag)
	{
		card = card_bag;
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		// Keys other than deck_order and card are skipped. A missing deck_order stays 0, which
		// equals ACE_DECK_ORDER.
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "deck_order":
					deck_order = Int32.Parse(kvp.Value.ToString());
					break;
				case "card":
					card = new CardBag(kvp.Value as IDictionary);
					break;
			}
		}
	}

	public static List<CardDeck> sortList(List<CardDeck> card_list, SortDialog.SORT_TYPE sort_type)
	{
		switch(sort_type)
		{
			case SortDialog.SORT_TYPE.NONE:// なし
				break;

			case SortDialog.SORT_TYPE.ALL_PARAM_HIGH:// 全部平均降順
				// Orders by attack alone, highest first: attack 120 sorts before attack 90.
				card_list.Sort( (x, y) => y.card.attack - x.card.attack );
				break;
			
			case SortDialog.SORT_TYPE.SPRINTER_HIGH:// スプリンター降順
				card_list.Sort( CompareSprinterHigh );
				break;
			
			case SortDialog.SORT_TYPE.CLIMBER_HIGH:// クライマー降順
				card_list.Sort( CompareClimberHigh );
				break;

			case SortDialog.SORT_TYPE.ALLROUNDER_HIGH:// オールラウンダー降順
				card_list.Sort( CompareAllrounderHigh );
				break;
		}
		return card_list;
	}

	/// <summary>
	/// Puts allrounder cards ahead of every other type, and orders cards in the same group (both
	/// allrounder or both not) by attack, highest first. For example, an allrounder with attack 50
	/// sorts before a climber with attack 200.
	/// </summary>
	private static int CompareAllrounderHigh(CardDeck card_deck_a, CardDeck card_deck_b)
	{
		MstItemCard item_a = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_a.card.item_id);
		MstItemCard item_b = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_b.card.item_id);
		
		if(item_a.racer_type != MstItemCard.RACER_TYPE.ALLROUNDER && item_b.racer_type == MstItemCard.RACER_TYPE.ALLROUNDER){
			return 1;
		}
		else if(item_a.racer_type == MstItemCard.RACER_TYPE.ALLROUNDER && item_b.racer_type != MstItemCard.RACER_TYPE.ALLROUNDER){
			return -1;
		}
		else{
			return card_deck_b.card.attack - card_deck_a.card.attack;
		}
	}
	/// <summary>
	/// Same pattern as CompareAllrounderHigh, with climbers placed first.
	/// </summary>
	private static int CompareClimberHigh(CardDeck card_deck_a, CardDeck card_deck_b)
	{
		MstItemCard item_a = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_a.card.item_id);
		MstItemCard item_b = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_b.card.item_id);
		
		if(item_a.racer_type != MstItemCard.RACER_TYPE.CLIMBER && item_b.racer_type == MstItemCard.RACER_TYPE.CLIMBER){
			return 1;
		}
		else if(item_a.racer_type == MstItemCard.RACER_TYPE.CLIMBER && item_b.racer_type != MstItemCard.RACER_TYPE.CLIMBER){
			return -1;
		}
		else{
			return card_deck_b.card.attack - card_deck_a.card.attack;
		}
	}
	/// <summary>
	/// Same pattern as CompareAllrounderHigh, with sprinters placed first.
	/// </summary>
	private static int CompareSprinterHigh(CardDeck card_deck_a, CardDeck card_deck_b)
	{
		MstItemCard item_a = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_a.card.item_id);
		MstItemCard item_b = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_deck_b.card.item_id);
		
		if(item_a.racer_type != MstItemCard.RACER_TYPE.SPRINTER && item_b.racer_type == MstItemCard.RACER_TYPE.SPRINTER){
			return 1;
		}
		else if(item_a.racer_type == MstItemCard.RACER_TYPE.SPRINTER && item_b.racer_type != MstItemCard.RACER_TYPE.SPRINTER){
			return -1;
		}
		else{
			return card_deck_b.card.attack - card_deck_a.card.attack;
		}
	}

	/// <summary>
	/// Ignores the output argument, always passes false to the base dump and returns its string.
	/// </summary>
	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}
}
