/*
 * Holds one row pairing a player level with its required experience, parsed from a JSON
 * dictionary. Other keys are ignored.
 */
using System.Collections;

// プレイヤーレベルと必要経験値のマスターデータ格納クラス
public class MstUserExperience : Cymemex.Server.Response.Data {
	public MstUserExperience(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// レベル
	public int level {
		get;
		private set;
	}

	// 必要経験値
	public int exp {
		get;
		private set;
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "level":
				// int.Parse reads the value's text, so numeric and string JSON values both work,
				// but non-integer text throws.
				this.level = int.Parse(value.ToString());
				break;
			case "exp":
				this.exp = int.Parse(value.ToString());
				break;
			}
		}
	}
}
