/*
 * Holds one fixed-comment master row parsed from a JSON dictionary: its type number and text.
 * Other keys are ignored.
 */
using System.Collections;

// 定型コメント(さえずり)のマスターデータ格納クラス
public class MstUserComment : Cymemex.Server.Response.Data {
	public MstUserComment(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// コメント種別
	public int comment_type {
		get;
		private set;
	}

	// 本文
	public string text {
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
			case "comment_type":
				// int.Parse reads the value's text, so numeric and string JSON values both work,
				// but non-integer text throws.
				this.comment_type = int.Parse(value.ToString());
				break;
			case "text":
				this.text = value.ToString();
				break;
			}
		}
	}
}
