/*
 * Stores the rank a race gives for a battle point border, filled by bind during construction. It
 * also maps a rank and clear state to a sprite name through two fixed tables, one for large icons
 * and one for small icons.
 */
using System.Collections.Generic;
using System.Collections;

public class MstRaceRank : Cymemex.Server.Response.Data {
	public const string RACE_RANK_NONE_L = "rank_l_0";
	public const string RACE_RANK_NONE_S = "rank_s_0";
	private static readonly Dictionary<RANK, string> RACE_RANK_L_SPRITE_NAME_DIC = 
	new Dictionary<RANK, string>(){
		{RANK.C, "rank_l_c"},
		{RANK.B, "rank_l_b"},
		{RANK.A, "rank_l_a"},
		{RANK.S, "rank_l_s"},
		{RANK.SS, "rank_l_ss"},
		{RANK.SSS, "rank_l_sss"},
	};
	private static readonly Dictionary<RANK, string> RACE_RANK_S_SPRITE_NAME_DIC = 
	new Dictionary<RANK, string>(){
		{RANK.C, "rank_s_c"},
		{RANK.B, "rank_s_b"},
		{RANK.A, "rank_s_a"},
		{RANK.S, "rank_s_s"},
		{RANK.SS, "rank_s_ss"},
		{RANK.SSS, "rank_s_sss"},
	};

	public MstRaceRank(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

	// ランク
	public enum RANK {
		C = 0,
		B = 1,
		A = 2,
		S = 3,
		SS = 4,
		SSS = 5,
	}
	
	// レースID(イベントIDと値が一致する)
	public int race_id {
		get;
		private set;
	}
	
	// ランク
	public RANK rank {
		get;
		private set;
	}
	
	// ランク結果を決定するバトルポイント値
	public int border_battle_point {
		get;
		private set;
	}

	// ランクの画像を取得
	public static string getRankSpriteName(RANK rank, bool is_clear, bool is_small) {
		// An uncleared race gets the placeholder sprite whatever its rank, so no table lookup
		// happens.
		if (!is_clear) {
			return (is_small) ? RACE_RANK_NONE_S : RACE_RANK_NONE_L;
		}
		
		// Example: rank SS, cleared, small gives "rank_s_ss"; a rank outside C to SSS, which bind
		// can store, throws KeyNotFoundException here.
		return (is_small) ? RACE_RANK_S_SPRITE_NAME_DIC[rank] : RACE_RANK_L_SPRITE_NAME_DIC[rank];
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
			case "rank":
				// The cast does not check the number, so 6 is stored as an unnamed RANK value, and
				// a row without this key reads as C.
				this.rank = (RANK) (int.Parse(value.ToString()));
				break;
			case "border_battle_point":
				this.border_battle_point = int.Parse(value.ToString());
				break;
			}
		}
	}
}
