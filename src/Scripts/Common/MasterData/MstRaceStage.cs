/*
 * Holds one stage row of a race, keyed by race_id and stage_idx, filled during construction by
 * bind, which copies recognised JSON keys into read-only properties. Unlike MstRace, it keeps the
 * exp and money ranges only as bounds and draws nothing from them.
 */
using System.Collections;

public class MstRaceStage : Cymemex.Server.Response.Data {
	public MstRaceStage(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	/// <summary>
	/// Member values must stay equal to the integers in the data, since bind casts the parsed
	/// number straight to this enum.
	/// </summary>
	public enum STAGE_TYPE {
		MASSED_START = 0,			// 集団スタート
		INDIVIDUAL_TIME_TRIAL = 1,	// 個人スタート
		TEAM_TIME_TRIAL = 2,		// チームスタート
	}
	
	// ID
	public int race_id {
		get;
		private set;
	}
	
	// ステージID
	public int stage_idx {
		get;
		private set;
	}

	// ステージ種別
	public STAGE_TYPE stage_type {
		get;
		private set;
	}

	// クリアランク
	public int clear_rank {
		get;
		private set;
	}

	// エントリー出場数
	public int entry_enemy_num {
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

	// チームパイント取得
	public int reward_get_battle_point {
		get;
		private set;
	}

	// 晴れ確率
	public int sunny_rate {
		get;
		private set;
	}

	// 雨確率
	public int rain_rate {
		get;
		private set;
	}

	// 強風確率
	public int strong_wind_rate {
		get;
		private set;
	}

	// 参加人数
	public int join_num {
		get;
		private set;
	}

	// ジングルID
	public int jingle_id {
		get;
		private set;
	}
	
	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unlisted keys are ignored and absent keys leave 0, so a row without stage_type reads as
		// MASSED_START; int.Parse throws FormatException on text such as "1.5" or an empty string.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "race_id":
				this.race_id = int.Parse(value.ToString());
				break;
			case "stage_idx":
				this.stage_idx = int.Parse(value.ToString());
				break;
			case "stage_type":
				// An unknown number such as 5 is cast without error and matches no STAGE_TYPE
				// member.
				this.stage_type = (STAGE_TYPE) (int.Parse(value.ToString()));
				break;
			case "clear_rank":
				this.clear_rank = int.Parse(value.ToString());
				break;
			case "entry_enemy_num":
				this.entry_enemy_num = int.Parse(value.ToString());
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
			case "reward_get_battle_point":
				this.reward_get_battle_point = int.Parse(value.ToString());
				break;
			// The three weather rates are stored as separate raw integers; nothing here checks
			// that they add up to any total.
			case "sunny_rate":
				this.sunny_rate = int.Parse(value.ToString());
				break;
			case "rain_rate":
				this.rain_rate = int.Parse(value.ToString());
				break;
			case "strong_wind_rate":
				this.strong_wind_rate = int.Parse(value.ToString());
				break;
			case "join_num":
				this.join_num = int.Parse(value.ToString());
				break;
			case "jingle_id":
				this.jingle_id = int.Parse(value.ToString());
				break;
			}
		}
	}
}
