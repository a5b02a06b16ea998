/*
 * Carries the item_id shared by item types, either parsed from a server dictionary or copied from
 * another ItemBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class ItemBase : Data
{
	public int item_id {get; private set;}	//!< 種類を表すIDA

	public ItemBase(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	/// <summary>
	/// Item's copy constructors chain here, so item_id is the only value copied at this level.
	/// </summary>
	public ItemBase(
		ItemBase item_base
	) : base(null)
	{
		item_id = item_base.item_id;
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "item_id":
					item_id = Int32.Parse(kvp.Value.ToString());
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
