/*
 * Stores a race reward row linking race_id, reward_id and item_id, filled by a private bind during
 * construction, plus a dump that formats those three for logging.
 */
using System.Collections;
using UnityEngine;

public class MstRaceRewardBase : Cymemex.Server.Response.Data {
	public MstRaceRewardBase(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}
	
	// ID
	public int race_id {
		get;
		private set;
	}
	
	// 報酬ID
	public int reward_id {
		get;
		private set;
	}

	// アイテムID
	public int item_id {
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
			case "race_id":
				this.race_id = int.Parse(value.ToString());
				break;
			case "reward_id":
			// Three key names feed reward_id so the boss reward subclasses can share this parser;
			// if a row holds more than one, the last one enumerated wins.
			case "boss_reward_id":
			case "boss_rare_reward_id":
				this.reward_id = int.Parse(value.ToString());
				break;
			case "item_id":
				this.item_id = int.Parse(value.ToString());
				break;
			}
		}
	}

	// ダンプ
	public override string dump(bool output) {
		string str = string.Format("race_id:{0} reward_id:{1} item_id:{2}", race_id, reward_id, item_id);
		if(output) Debug.Log(str);
		return str;
	}
}
