using System.Collections;

// サウンドのマスターデータ格納クラス
public class MstSound : Cymemex.Server.Response.Data
{
	public MstSound(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public int		sound_id { get; private set; }		// サウンドID
	public string	filename { get; private set; }		// AssetBundle名

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "sound_id":			sound_id			= int.Parse(val.ToString());	break;
			case "filename":			filename			= val.ToString();				break;
			}
		}
	}
}
