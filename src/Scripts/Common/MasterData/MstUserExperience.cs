using System.Collections;

// プレイヤーレベルと必要経験値のマスターデータ格納クラス
public class MstUserExperience : Cymemex.Server.Response.Data
{
	public MstUserExperience(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public int		level { get; private set; }		// レベル
	public int		exp { get; private set; }		// 必要経験値

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "level":				level				= int.Parse(val.ToString());	break;
			case "exp":					exp					= int.Parse(val.ToString());	break;
			}
		}
	}
}
