/*
 * Holds one ace skill master row parsed from a JSON dictionary: its id, name, description
 * template, effect type and three integer values. getDescription puts the three values into the
 * template. getEmptyData builds a placeholder with id -1 and "-" as its name and description.
 */
using System.Collections;
using System.Collections.Generic;

// エーススキル(必殺スキル)のマスターデータ格納クラス
public class MstSkillAce : Cymemex.Server.Response.Data {
	public MstSkillAce(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// スキル効果タイプ
	public enum SKILL_EFFECT_TYPE {
		NONE = 0,				// 効果なし
		ATTACK_UP,				// 攻撃力アップ
		ATTACK_DOWN,			// 攻撃力ダウン
		TEAM_NUM_PARAM_UP,		// チーム人数で攻撃力アップ
		SUNNY_ATTACK_UP,		// 晴れの時攻撃力アップ
		RAIN_ATTACK_UP,			// 雨の時攻撃力アップ
		STRONG_WIND_ATTACK_UP,	// 強風の時攻撃力アップ
		GET_MONEY_UP,			// 獲得マネーアップ
		CARD_DROP_RATE_UP,		// カードドロップ率アップ
		GET_EXP_UP,				// 獲得経験値アップ
		INIT_STAMINA_UP,		// 初期スタミナアップ
		RAIN_DISABLE,			// 雨の影響を受けない
		STRONG_WIND_DISABLE,	// 強風の影響を受けない
		CRITICAL_RATE_UP,		// クリティカル率アップ
	}

	// 効果対象
	public enum TARGET_TYPE {
		NONE = 0,			// 対象なし
		OWN,				// 自分
		ACE,				// エース
		SPRINTER,			// スプリンター
		CLIMBER,			// クライマー
		ALLROUNDER,			// オールラウンダー
		ALL_TEAM,			// チーム全員
		SOUHOKU,			// 総北
		HAKONE,				// 箱根学園
		KYOTO_HUSHIMI,		// 京都伏見
		ENEMY,				// 敵
		BOSS,				// ボス
	}

	// エーススキルID
	public int ace_skill_id {
		get;
		private set;
	}

	// スキル名
	public string skill_name {
		get;
		private set;
	}

	// 説明文 ({0}～{2} に value1～3 が入る)
	public string description {
		get;
		private set;
	}

	// スキル効果タイプ
	public SKILL_EFFECT_TYPE skill_effect_type {
		get;
		private set;
	}

	// 効果量
	public int value1 {
		get;
		private set;
	}

	// 効果回数(バトル数)
	public int value2 {
		get;
		private set;
	}

	// 効果対象 (TARGET_TYPE)
	public int value3 {
		get;
		private set;
	}

	// 説明文を取得
	public string getDescription() {
		// A null description gives an empty string; e.g. "{0}% up for {1} battles" with value1 10
		// and value2 3 gives "10% up for 3 battles".
		return string.Format(description ?? string.Empty, value1, value2, value3);
	}

	// 空のデータを作成する
	public static MstSkillAce getEmptyData() {
		// The initializer runs after the constructor has bound the empty dictionary, so these
		// values are the ones kept; value1 to value3 stay 0.
		return new MstSkillAce(new Dictionary<string, object>()) {
			ace_skill_id = -1,
			skill_name = "-",
			description = "-",
			skill_effect_type = SKILL_EFFECT_TYPE.NONE,
		};
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unlisted keys are ignored, and a missing key leaves its property at its default. A value
		// whose text is not an integer makes int.Parse throw.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "ace_skill_id":
				this.ace_skill_id = int.Parse(value.ToString());
				break;
			case "skill_name":
				this.skill_name = value.ToString();
				break;
			case "description":
				this.description = value.ToString();
				break;
			case "skill_effect_type":
				// The number is cast without a range check, so a code outside the enum keeps its
				// raw integer value.
				this.skill_effect_type = (SKILL_EFFECT_TYPE) (int.Parse(value.ToString()));
				break;
			case "value1":
				this.value1 = int.Parse(value.ToString());
				break;
			case "value2":
				this.value2 = int.Parse(value.ToString());
				break;
			case "value3":
				this.value3 = int.Parse(value.ToString());
				break;
			}
		}
	}
}
