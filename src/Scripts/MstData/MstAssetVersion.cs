/*
 * Builds one asset-version record from a JSON dictionary, reading only filename, version and
 * is_pre_download and ignoring any other key.
 */
using System.Collections;

public class MstAssetVersion : Cymemex.Server.Response.Data
{
	public MstAssetVersion(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public string	filename { get; private set; }
	public int		version { get; private set; }
	public bool		is_pre_download { get; private set; }

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "filename":			filename			= val.ToString();		break;
			case "version":				version				= int.Parse(val.ToString());break;
			// Only a value that parses to 1 gives true; 0 or 2 give false.
			case "is_pre_download":		is_pre_download		= int.Parse(val.ToString())==1; break;
			}
		}
	}
}
