/*
 * Binds a character row (id, character name, school name) from a JSON dictionary and offers a
 * placeholder for a missing character.
 */
using System.Collections;

public class MstChar : Cymemex.Server.Response.Data
{
	public MstChar(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public int		char_id {get; private set;}
	public string	char_name {get; private set;}
	public string	school_name {get; private set;}

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "char_id":				char_id			= int.Parse(val.ToString());break;
			case "char_name":			char_name		= val.ToString();			break;
			case "school_name":			school_name		= val.ToString();			break;
			}
		}
	}

	/// <summary>
	/// Hides the base getEmptyData. The empty dictionary gives bind nothing to set, and the
	/// initializer gives id -1 and "-" for both names.
	/// </summary>
	public new static MstChar getEmptyData(){
		var dic = new System.Collections.Generic.Dictionary<string, object>();

		MstChar empty_data = new MstChar(dic){ char_id = -1,
											   char_name = "-",
											   school_name = "-",};
		return empty_data;
	}
}
