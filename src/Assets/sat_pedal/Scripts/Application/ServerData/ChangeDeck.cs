/*
 * Builds a deck-change payload: a deck number and a list of pairs, each linking a slot order to a
 * card number and kept sorted by order. It is filled either from a server dictionary or from an
 * existing Deck. After that, setCard edits one slot and clone gives a deep copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class ChangeDeck : Data
{
	public int deck_idx {get; private set;}	//!< デッキ番号
	public List<ChangeDeckCard>  card_list {get; private set;}	//!< カードIDの配列

	public ChangeDeck(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic, false);
	}

	public ChangeDeck(
		Deck deck
	) : base(null)
	{
		deck_idx = deck.deck_idx;
		card_list = new List<ChangeDeckCard>();
		foreach(var card_deck in deck.card_list)
		{
			// card_list must exist before setCard runs, which the line above ensures.
			setCard(card_deck.deck_order, card_deck.card);
		}
	}

	public ChangeDeck clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	public void update(IDictionary json_dic)
	{
		bind(json_dic, true);
	}

	public void setCard(int deck_order, CardBag card)
	{
		// An existing slot with this order only has its card number replaced; otherwise a new
		// entry is added.
		int index = card_list.FindIndex(x => x.deck_order == deck_order);
		if(index != -1)	// 置き換え
		{
			card_list[index].setCardIdx(card.card_idx);
		}
		else	// 新規
		{
			ChangeDeckCard change_deck_card = new ChangeDeckCard(
				new Dictionary<string, object>() {
					{ "deck_order", deck_order },
					{ "card_idx", card.card_idx },
				} 
			);

			card_list.Add(change_deck_card);
		}
		// Re-sorting after every change keeps the list ascending by order. For example, adding
		// order 0 after orders 1 and 2 moves the new entry to the front.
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
					// An update keeps the original deck number and replaces only the card list.
					if(is_update == false)
						deck_idx = Int32.Parse(kvp.Value.ToString());
					break;
				case "card_list":
					card_list = createResponseDataList<ChangeDeckCard>(kvp.Value as IList);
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
