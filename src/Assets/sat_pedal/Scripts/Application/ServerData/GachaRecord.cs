/*
 * Holds one entry of a gacha's play record list: a user id, player name, file name, text and a
 * time stored as a long, all parsed from a server dictionary. update reads a later dictionary into
 * the same object and overwrites only the keys that dictionary contains. clone returns a deep
 * copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class GachaRecord : Data
{
	public int user_id { get; private set; }
	public string player_name { get; private set; }
	public string filename { get; private set; }
	public string text { get; private set; }
	public long time { get; private set; }


	public GachaRecord(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}
	
	public GachaRecord clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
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
				case "user_id":
					user_id = Int32.Parse(kvp.Value.ToString());
					break;
				case "player_name":
					player_name = kvp.Value.ToString();
					break;
				case "filename":
					filename = kvp.Value.ToString();
					break;
				case "text":
					text = kvp.Value.ToString();
					break;
				case "time":
					// Parsed as Int64, so values too large for an int are kept.
					time = Int64.Parse(kvp.Value.ToString());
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
