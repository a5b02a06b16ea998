/*
 * Holds one battle inside a race stage, addressed by the combination of race_id, stage_idx and
 * battle_idx. The constructor calls bind once, which walks the JSON keys and sets each read-only
 * property. Numbers go through int.Parse, the two type fields are cast from them, and image file
 * names are kept as strings. The exp and money values are only stored as bounds here, and nothing
 * in this class draws from them. Like MstRaceStageBattleBoss, it reads a boss_id key and low,
 * middle and high attack rates.
 */
using System.Collections;

public class MstRaceStageBattle : Cymemex.Server.Response.Data {
	public MstRaceStageBattle(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}
	
	/// <summary>
	/// bind casts the parsed battle_type number to this enum, so these values must match the
	/// integers in the data.
	/// </summary>
	public enum BATTLE_TYPE {
		SPRINT = 0,			// スプリント
		KOM = 1,			// KOM
		GOAL_SPRINT = 2,	// ゴールスプリント
		GOAL_KOM = 3,		// ゴールKOM
	}

	//----------------------------
	//パラメータの更新
	//----------------------------
	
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
	
	// バトルインデックス
	public int battle_idx {
		get;
		private set;
	}
	
	// ボスID
	public int boss_id {
		get;
		private set;
	}
	
	// ボス出現順位
	public int boss_appear_rank {
		get;
		private set;
	}

	// バトル種別
	public BATTLE_TYPE battle_type {
		get;
		private set;
	}

	// ゲームオーバー順位
	public int gameover_order {
		get;
		private set;
	}

	// アタック力
	public int attack {
		get;
		private set;
	}

	// 低ダメージ確率
	public int low_attack_rate {
		get;
		private set;
	}

	// 中ダメージ確率
	public int middle_attack_rate {
		get;
		private set;
	}

	// 高ダメージ確率
	public int high_attack_rate {
		get;
		private set;
	}

	// バトル結果
	// S
	public int get_battle_point1 {
		get;
		private set;
	}
	
	// A
	public int get_battle_point2 {
		get;
		private set;
	}
	
	// B
	public int get_battle_point3 {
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

	// ゴール背景
	public string background1_filename {
		get;
		private set;
	}

	// ゴール背景
	public string background2_filename {
		get;
		private set;
	}

	// ゴール背景
	public string background3_filename {
		get;
		private set;
	}

	// ゴール背景
	public string background4_filename {
		get;
		private set;
	}

	// ゴールライン
	public string goal_line_filename {
		get;
		private set;
	}

	// ゴール背景
	public string goal_filename {
		get;
		private set;
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Keys are matched exactly; an unlisted key is skipped and a missing one leaves its
		// property at 0 or null, so a row without battle_type reads as SPRINT.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "race_id":
				this.race_id = int.Parse(value.ToString());
				break;
			case "stage_idx":
				this.stage_idx = int.Parse(value.ToString());
				break;
			case "battle_idx":
				this.battle_idx = int.Parse(value.ToString());
				break;
			case "boss_id":
				this.boss_id = int.Parse(value.ToString());
				break;
			case "boss_appear_rank":
				this.boss_appear_rank = int.Parse(value.ToString());
				break;
			case "battle_type":
				// There is no range check, so a parsed 4 becomes an unnamed BATTLE_TYPE value.
				this.battle_type = (BATTLE_TYPE) (int.Parse(value.ToString()));
				break;
			case "gameover_order":
				this.gameover_order = int.Parse(value.ToString());
				break;
			case "attack":
				this.attack = int.Parse(value.ToString());
				break;
			case "low_attack_rate":
				// The three damage rates are kept as separate integers and are not checked against
				// each other or against any total.
				this.low_attack_rate = int.Parse(value.ToString());
				break;
			case "middle_attack_rate":
				this.middle_attack_rate = int.Parse(value.ToString());
				break;
			case "high_attack_rate":
				this.high_attack_rate = int.Parse(value.ToString());
				break;
			case "get_battle_point1":
				// The three battle point awards are stored independently of each other, and
				// nothing here puts them in order.
				this.get_battle_point1 = int.Parse(value.ToString());
				break;
			case "get_battle_point2":
				this.get_battle_point2 = int.Parse(value.ToString());
				break;
			case "get_battle_point3":
				this.get_battle_point3 = int.Parse(value.ToString());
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
			case "background1_filename":
				// File names are copied as text through ToString, so a numeric JSON value becomes
				// its string form and a null value throws.
				this.background1_filename = value.ToString();
				break;
			case "background2_filename":
				this.background2_filename = value.ToString();
				break;
			case "background3_filename":
				this.background3_filename = value.ToString();
				break;
			case "background4_filename":
				this.background4_filename = value.ToString();
				break;
			case "goal_line_filename":
				this.goal_line_filename = value.ToString();
				break;
			case "goal_filename":
				this.goal_filename = value.ToString();
				break;
			}
		}
	}
}
