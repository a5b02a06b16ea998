/*
 * Holds a correction value with a lower and an upper limit, read from a JSON dictionary by bind
 * during construction; the three numbers are stored as given and are not compared to each other.
 */
using System.Collections;

public class MstRaceBattleBonusCorrectValue : Cymemex.Server.Response.Data {
	public MstRaceBattleBonusCorrectValue(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// 補正値
	public int value {
		get;
		private set;
	}
	
	// 最低値
	public int min_value {
		get;
		private set;
	}
	
	// 最大値
	public int max_value {
		get;
		private set;
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unknown keys are skipped and missing ones stay 0.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "value":
				this.value = int.Parse(value.ToString());
				break;
			case "min_value":
				this.min_value = int.Parse(value.ToString());
				break;
			case "max_value":
				this.max_value = int.Parse(value.ToString());
				break;
			}
		}
	}
}
