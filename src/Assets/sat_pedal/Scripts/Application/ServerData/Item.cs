/*
 * Extends ItemBase with a per-item index and a count. The dictionary constructor lets ItemBase
 * read item_id and then reads the two extra keys. The Item copy constructor copies all three
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class Item : ItemBase
{
	public long item_idx {get; private set;}	//!< 個体ID
	public int num {get; private set;}	//!< 個数

	public Item(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	public Item(
		Item item
	) : base(item)
	{
		item_idx = item.item_idx;
		num = item.num;
	}

	/// <summary>
	/// Only item_id comes from the base; item_idx and num stay 0.
	/// </summary>
	public Item(
		ItemBase item_base
	) : base(item_base)
	{
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "item_idx":
					item_idx = Int64.Parse(kvp.Value.ToString());
					break;
				case "num":
					num = Int32.Parse(kvp.Value.ToString());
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
