/*
 * Holds one slot of a deck-change payload, pairing a slot order with a card number, both parsed
 * from a server dictionary. ChangeDeck creates these entries and calls setCardIdx to replace the
 * card in a slot that already exists. clone returns a deep copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class ChangeDeckCard : Data
{
	public int deck_order {get; private set;}	//!< デッキ内でのカードの配置順序
	public long card_idx {get; private set;}	//!< カード番号

	public ChangeDeckCard(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	public ChangeDeckCard clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	public void setCardIdx(long card_idx)
	{
		this.card_idx = card_idx;
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "deck_order":
					deck_order = Int32.Parse(kvp.Value.ToString());
					break;
				case "card_idx":
					// Parsed as Int64, matching the long card_idx of CardBag.
					card_idx = Int64.Parse(kvp.Value.ToString());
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
