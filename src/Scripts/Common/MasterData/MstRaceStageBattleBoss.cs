/*
 * Holds one boss definition with its MstItemCard team and racer types, combat numbers, skill
 * chance, exp and money payouts, reward ids, and the messages and image shown for it. The
 * constructor runs bind once, copying each recognised JSON key into a read-only property.
 * boss_reward_id and boss_rare_reward_id use the same key names that MstRaceRewardBase accepts for
 * its reward_id.
 */
using System.Collections;

public class MstRaceStageBattleBoss : Cymemex.Server.Response.Data {
	public MstRaceStageBattleBoss(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// ボスID
	public int boss_id {
		get;
		private set;
	}

	// 名前
	public string enemy_name {
		get;
		private set;
	}
	
	// チーム
	public MstItemCard.TEAM_TYPE team_type {
		get;
		private set;
	}

	// アタック力
	public int attack {
		get;
		private set;
	}

	// ライダー敵
	public MstItemCard.RACER_TYPE racer_type {
		get;
		private set;
	}

	// スタミナ
	public int stamina {
		get;
		private set;
	}

	// スキル名称
	public string skill_name {
		get;
		private set;
	}

	// スキル発動確率
	public int skill_rate {
		get;
		private set;
	}

	// スキル発動時のアタック上昇値
	public int skill_attack_up {
		get;
		private set;
	}

	// 獲得経験値
	public int exp {
		get;
		private set;
	}

	// 獲得マネー
	public int money {
		get;
		private set;
	}

	// ボスレアリティ報酬マスタID
	public int boss_rare_reward_id {
		get;
		private set;
	}

	// ボス報酬マスタID
	public int boss_reward_id {
		get;
		private set;
	}

	// ボスレアリティ報酬確率
	public int rare_reward_rate {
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

	// 画像ファイル名
	public string filename {
		get;
		private set;
	}

	// 出現メッセージ
	public string appear_message {
		get;
		private set;
	}

	// 勝利メッセージ
	public string win_message {
		get;
		private set;
	}

	// 敗北メッセージ
	public string lose_message {
		get;
		private set;
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unlisted keys are ignored; an absent key leaves 0 or null, so a boss without team_type
		// or racer_type gets whichever MstItemCard member has value 0, if any.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "boss_id":
				this.boss_id = int.Parse(value.ToString());
				break;
			case "enemy_name":
				this.enemy_name = value.ToString();
				break;
			case "team_type":
				// Both enum fields are cast from the parsed integer without validation, so the
				// numbers must follow MstItemCard's enums.
				this.team_type = (MstItemCard.TEAM_TYPE) (int.Parse(value.ToString()));
				break;
			case "attack":
				this.attack = int.Parse(value.ToString());
				break;
			case "racer_type":
				this.racer_type = (MstItemCard.RACER_TYPE) (int.Parse(value.ToString()));
				break;
			case "stamina":
				this.stamina = int.Parse(value.ToString());
				break;
			case "skill_name":
				this.skill_name = value.ToString();
				break;
			case "skill_rate":
				this.skill_rate = int.Parse(value.ToString());
				break;
			case "skill_attack_up":
				this.skill_attack_up = int.Parse(value.ToString());
				break;
			case "exp":
				this.exp = int.Parse(value.ToString());
				break;
			case "money":
				this.money = int.Parse(value.ToString());
				break;
			case "boss_rare_reward_id":
				this.boss_rare_reward_id = int.Parse(value.ToString());
				break;
			case "boss_reward_id":
				this.boss_reward_id = int.Parse(value.ToString());
				break;
			case "rare_reward_rate":
				// rare_reward_rate is stored raw; this class does not draw against it or pick
				// between the two reward ids.
				this.rare_reward_rate = int.Parse(value.ToString());
				break;
			case "low_attack_rate":
				// These damage rates share their key names with MstRaceStageBattle; each one is an
				// independent integer.
				this.low_attack_rate = int.Parse(value.ToString());
				break;
			case "middle_attack_rate":
				this.middle_attack_rate = int.Parse(value.ToString());
				break;
			case "high_attack_rate":
				this.high_attack_rate = int.Parse(value.ToString());
				break;
			case "filename":
				// The messages and the file name keep the JSON value's ToString text; a null value
				// throws NullReferenceException.
				this.filename = value.ToString();
				break;
			case "appear_message":
				this.appear_message = value.ToString();
				break;
			case "win_message":
				this.win_message = value.ToString();
				break;
			case "lose_message":
				this.lose_message = value.ToString();
				break;
			}
		}
	}
}
