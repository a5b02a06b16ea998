/*
 * Holds a named deck: a deck number and its card slots, kept sorted by slot order. A deck is built
 * from a server dictionary or copied from another deck. update replaces the slots and the name but
 * keeps the number, setCard fills or replaces one slot, and getAce returns the card in the ace
 * slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class Deck : Data
{
	public int deck_idx {get; private set;}	//!< デッキ番号
	public List<CardDeck>  card_list {get; private set;}
	public const int DECK_MAX = 5;
	public const int DECK_ORDER_MAX = 5;
	public string deck_name {get; private set;}	//!< デッキパック名
	
	public Deck(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic, false);
	}

	/// <summary>
	/// A new CardDeck is made for each slot, so setCard on the copy does not alter the source
	/// deck's slots.
	/// </summary>
	public Deck(
		Deck deck
	) : base(null)
	{
		deck_idx = deck.deck_idx;
		card_list = new List<CardDeck>();
		for(int i = 0; i < deck.card_list.Count; i++)
		{
			card_list.Add(new CardDeck(deck.card_list[i]));
		}
		deck_name = deck.deck_name;
	}

	public void update(IDictionary json_dic)
	{
		bind(json_dic, true);
	}

	public CardBag getAce()
	{
		// Find returns the first slot whose order equals ACE_DECK_ORDER, which is 0.
		var card_deck = card_list.Find(x => x.deck_order == CardDeck.ACE_DECK_ORDER);
		return card_deck.card;
	}

	public void setCard(int deck_order, CardBag card)
	{
		int index = card_list.FindIndex(x => x.deck_order == deck_order);
		if(index != -1)	// 置き換え
		{
			card_list[index].setCard(card);
		}
		else	// 新規
		{
			// The dictionary for the new slot has no card key, so the card is attached afterwards
			// with setCard.
			CardDeck card_deck = new CardDeck(
				new Dictionary<string, object>() {
					{ "deck_order", deck_order },
				} 
			);
			card_deck.setCard(card);

			card_list.Add(card_deck);
		}
		card_list.Sort((x, y) => x.deck_order - y.deck_order);	// deck_orderでソート
	}

	private void bind(
		IDictionary json_dic,
		bool is_update
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "deck_idx":
					if(is_update == false)
						deck_idx = Int32.Parse(kvp.Value.ToString());
					break;
				case "card_list":
					card_list = createResponseDataList<CardDeck>(kvp.Value as IList);
					// Sorting on every bind keeps the order that setCard also maintains.
					card_list.Sort((x, y) => x.deck_order - y.deck_order);	// deck_orderでソート
					break;
				case "deck_name":
					deck_name = kvp.Value.ToString();
					break;
			}
		}
	}

	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}
}
