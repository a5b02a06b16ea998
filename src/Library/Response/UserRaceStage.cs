/*
 * Holds one stage result within a race: the race id, the stage index and the battle points needed
 * to clear it. UserRace keeps these in a list and, in getStageClearBattlePoint, matches on both
 * race_id and stage_idx, so both keys must be present for a stage to be found.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

public class UserRaceStage : Data
{
	//===========================================
	//	外部から取れる値
	//===========================================
	public int		race_id					{ private set; get; }
	public int		stage_idx				{ private set; get; }
	public int		clear_battle_point		{ private set; get; }
	
	//===========================================
	//	コンストラクタ
	//===========================================
    public UserRaceStage (IDictionary json_data)
        : base (json_data)
    {
        bind (json_data);
    }
	
	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method

	/**
	 *	ユーザー情報の設定
	 */
	private void bind (IDictionary json_dic)
	{
		// Keys other than the three below are ignored. A missing key leaves its value at 0, and a
		// non-integer value throws FormatException.
		foreach (string _key in json_dic.Keys) {
			
			// 各ステータスの設定
			var data = json_dic [_key];
			
			switch (_key) {
			// UserRace compares this value with its own race_id, so an entry whose race_id differs
			// is never returned, even when its stage_idx matches.
			case "race_id":				race_id				= int.Parse (data.ToString());		break;
			case "stage_idx":			stage_idx			= int.Parse (data.ToString());		break;
			case "clear_battle_point":	clear_battle_point	= int.Parse (data.ToString());		break;
			}
		}
	}
	
	#endregion
}
