/*
 * Holds one sound master row parsed from a JSON dictionary: the sound id and the asset bundle name
 * it is loaded from. Other keys are ignored.
 */
using System.Collections;

// サウンドのマスターデータ格納クラス
public class MstSound : Cymemex.Server.Response.Data {
	public MstSound(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// サウンドID
	public int sound_id {
		get;
		private set;
	}

	// AssetBundle名
	public string filename {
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
			case "sound_id":
				// int.Parse reads the value's text, so numeric and string JSON values both work,
				// but non-integer text throws.
				this.sound_id = int.Parse(value.ToString());
				break;
			case "filename":
				this.filename = value.ToString();
				break;
			}
		}
	}
}
