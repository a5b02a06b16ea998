/*
 * Holds one assist skill master row from a JSON dictionary, including the effect amount and count
 * at level 1 and at the top level. getValue1, getValue2 and getDescription interpolate these
 * linearly for a given level. getEmptyData builds a placeholder with id -1 and max level 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// アシストスキル(応援スキル)のマスターデータ格納クラス
public class MstSkillAssist : Cymemex.Server.Response.Data {
	public MstSkillAssist(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// スキル効果タイプ
	public enum SKILL_EFFECT_TYPE {
		NONE = 0,			// 効果なし
		ATTACK_UP,			// 攻撃力アップ
		STAMINA_RECOVERY,	// スタミナ回復
		CRITICAL_RATE_UP,	// クリティカル率アップ
		SKILL_CAHRGE,		// スキルチャージ
		ATTACK_DOWN,		// (敵の)攻撃力ダウン
		STAMINA_DOWN,		// (敵の)スタミナダウン
	}

	// アシストスキルID
	public int assist_skill_id {
		get;
		private set;
	}

	// スキル名
	public string skill_name {
		get;
		private set;
	}

	// 説明文 ({0} に効果量 {1} に効果回数が入る)
	public string description {
		get;
		private set;
	}

	// スキル効果タイプ
	public SKILL_EFFECT_TYPE skill_effect_type {
		get;
		private set;
	}

	// スキルレベル最大
	public int assist_skill_lv_max {
		get;
		private set;
	}

	// 効果量 (レベル1)
	public int value1_min {
		get;
		private set;
	}

	// 効果量 (最大レベル)
	public int value1_max {
		get;
		private set;
	}

	// 効果回数 (レベル1)
	public int value2_min {
		get;
		private set;
	}

	// 効果回数 (最大レベル)
	public int value2_max {
		get;
		private set;
	}

	// 効果対象 (MstSkillAce.TARGET_TYPE)
	public int value3_min {
		get;
		private set;
	}

	// スキルレベルに対応した効果量
	public int getValue1(int lv) {
		return getLevelValue(value1_min, value1_max, lv);
	}

	// スキルレベルに対応した効果回数
	public int getValue2(int lv) {
		return getLevelValue(value2_min, value2_max, lv);
	}

	// スキルレベルに対応した説明文
	public string getDescription(int lv) {
		// The template gets the amount and count for the given level, not the stored level-1
		// values.
		return string.Format(description ?? string.Empty, getValue1(lv), getValue2(lv));
	}

	// レベル1で min、最大レベルで max になる様に補間する
	private int getLevelValue(int min, int max, int lv) {
		// A max level of 1 or less, or a level of 1 or lower, returns min; this also keeps the
		// division below from using zero.
		if (assist_skill_lv_max <= 1 || lv <= 1) {
			return min;
		}
		// Levels above the maximum are capped at max.
		if (lv >= assist_skill_lv_max) {
			return max;
		}
		// Example: min 10, max 30, max level 5 and level 3 give 10 + round(20 * 2 / 4) = 20.
		// Mathf.RoundToInt sends halves to the even number, so 0.5 gives 0.
		return min + Mathf.RoundToInt((float)(max - min) * (lv - 1) / (assist_skill_lv_max - 1));
	}

	// 空のデータを作成する
	public static MstSkillAssist getEmptyData() {
		// With max level 0, every getValue call returns its min, which here is 0.
		return new MstSkillAssist(new Dictionary<string, object>()) {
			assist_skill_id = -1,
			skill_name = "-",
			description = "-",
			skill_effect_type = SKILL_EFFECT_TYPE.NONE,
			assist_skill_lv_max = 0,
		};
	}

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		// Unlisted keys are ignored. A missing key leaves its default, and non-integer text makes
		// int.Parse throw.
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
			case "assist_skill_id":
				this.assist_skill_id = int.Parse(value.ToString());
				break;
			case "skill_name":
				this.skill_name = value.ToString();
				break;
			case "description":
				this.description = value.ToString();
				break;
			case "skill_effect_type":
				// The number is cast without a range check, so an unknown code keeps its raw
				// value.
				this.skill_effect_type = (SKILL_EFFECT_TYPE) (int.Parse(value.ToString()));
				break;
			case "assist_skill_lv_max":
				this.assist_skill_lv_max = int.Parse(value.ToString());
				break;
			case "value1_min":
				this.value1_min = int.Parse(value.ToString());
				break;
			case "value1_max":
				this.value1_max = int.Parse(value.ToString());
				break;
			case "value2_min":
				this.value2_min = int.Parse(value.ToString());
				break;
			case "value2_max":
				this.value2_max = int.Parse(value.ToString());
				break;
			case "value3_min":
				this.value3_min = int.Parse(value.ToString());
				break;
			}
		}
	}
}
