/*
 * Builds a home banner from a parsed JSON dictionary, reading banner_id and text and ignoring
 * other keys.
 */
using System;
using System.Collections;

using Cymemex.Server.Response;

// ホームのお知らせバナー
[Serializable]
public class Banner : Data
{
	public int banner_id {get; private set;}	//!< バナーID
	public string text {get; private set;}	//!< 文言

	public Banner(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	private void bind(
		IDictionary json_dic
	)
	{
		// A null dictionary leaves the id at 0 and the text null.
		if(json_dic == null) return;
		foreach(string key in json_dic.Keys) {
			object value = json_dic[key];
			switch(key) {
				case "banner_id":
					// Parsing the value's text accepts both numeric and string JSON values.
					banner_id = Int32.Parse(value.ToString());
					break;
				case "text":
					text = value.ToString();
					break;
			}
		}
	}
}
