/*
 * Binds one talk row from a JSON dictionary: two character ids as ints and two serif strings; any
 * key outside these four is ignored.
 */
using System.Collections;

public class MstCharTalk : Cymemex.Server.Response.Data
{
	public MstCharTalk(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public int		char_id {get; private set;}
	public int		target_char_id {get; private set;}
	public string	serif1 {get; private set;}
	public string	serif2 {get; private set;}

	/// <summary>
	/// A missing key leaves its id at 0 or its serif null.
	/// </summary>
	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "char_id":				char_id				= int.Parse(val.ToString());break;
			case "target_char_id":		target_char_id		= int.Parse(val.ToString());break;
			case "serif1":				serif1				= val.ToString();			break;
			case "serif2":				serif2				= val.ToString();			break;
			}
		}
	}
}
