using System.Collections;

// 定型コメント(さえずり)のマスターデータ格納クラス
public class MstUserComment : Cymemex.Server.Response.Data
{
	public MstUserComment(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}

	public int		comment_type { get; private set; }	// コメント種別
	public string	text { get; private set; }			// 本文

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "comment_type":		comment_type		= int.Parse(val.ToString());	break;
			case "text":				text				= val.ToString();				break;
			}
		}
	}
}
