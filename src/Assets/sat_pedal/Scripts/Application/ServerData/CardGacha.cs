/*
 * Extends a parsed CardBag with an is_new flag. The base constructor reads the card fields, and
 * bind here reads only is_new, either at construction or again when update is given a later
 * dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class CardGacha : CardBag
{
	public bool is_new { get; private set; }


	public CardGacha(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}
	
	public void update(
		IDictionary json_dic
	)
	{
		this.bind(json_dic);
	}
	
	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "is_new":
					is_new = Boolean.Parse(kvp.Value.ToString());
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
