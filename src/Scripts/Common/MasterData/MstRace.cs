/*
 * Holds one race master row from a parsed JSON dictionary: the constructor passes it to bind,
 * which copies each recognised key into a read-only property. exp_rand and money_rand then draw a
 * fresh amount from the stored ranges on every read.
 */
using System.Collections;
using UnityEngine;

public class MstRace : Cymemex.Server.Response.Data {
	public MstRace(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// レース種別
	public enum RACE_TYPE {
		NOMAL = 0,		// 通常レース
		WEEK = 1,		// 週間レース
		EVENT = 2,		// イベントレース
		TUTORIAL = 3,	// チュートリアルレース
	}

	// ホームのレースボタン種別 (直近レース情報の並び)
	public enum RACE_CATEGORY_TYPE {
		MAIN = 0,		// メインレース
		EVENT = 1,		// イベントレース
		DAILY = 2,		// デイリーレース
		TOKOJILUCK = 3,	// 4つ目のボタン
	}
	
	// ID
	public int race_id {
		get;
		private set;
	}

	// 名前
	public string race_name {
		get;
		private set;
	}

	// 獲得ポイント
	public int race_point {
		get;
		private set;
	}
	
	// 獲得経験値下限
	public int exp_min {
		get;
		private set;
	}
	
	// 獲得経験値上限
	public int exp_max {
		get;
		private set;
	}

	// 獲得経験値
	public int exp_rand {
		get {
			// Unity's integer Random.Range excludes the upper bound, so exp_min 10 and exp_max 20
			// give 10 to 19, equal bounds give exp_min, and each read draws anew.
			return Random.Range(exp_min, exp_max);
		}
	}

	// 獲得マネー下限
	public int money_min {
		get;
		private set;
	}
	
	// 獲得マネー上限
	public int money_max {
		get;
		private set;
	}

	// 獲得マネー
	public int money_rand {
		get {
			return Random.Range(money_min, money_max);
		}
	}

	// 初回クリア時アイテム付与フラグ
	public bool is_first_clear_reward {
		get;
		private set;
	}

	// BGM
	public int bgm_id {
		get;
		private set;
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unlisted keys are skipped and absent ones stay 0, null or false; a non-integer value
		// makes int.Parse throw.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "race_id":
				this.race_id = int.Parse(value.ToString());
				break;
			case "race_name":
				this.race_name = value.ToString();
				break;
			case "race_point":
				this.race_point = int.Parse(value.ToString());
				break;
			case "exp_min":
				this.exp_min = int.Parse(value.ToString());
				break;
			case "exp_max":
				this.exp_max = int.Parse(value.ToString());
				break;
			case "money_min":
				this.money_min = int.Parse(value.ToString());
				break;
			case "money_max":
				this.money_max = int.Parse(value.ToString());
				break;
			case "is_first_clear_reward":
				// Only a value parsing to 1 sets the flag; 0 or 2 leave it false.
				this.is_first_clear_reward = int.Parse(value.ToString()) == 1;
				break;
			case "bgm_id":
				this.bgm_id = int.Parse(value.ToString());
				break;
			}
		}
	}
}
