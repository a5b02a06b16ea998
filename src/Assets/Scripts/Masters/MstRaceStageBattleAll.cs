/*
 * Holds battle rows keyed by race_id, stage_idx and battle_idx, and returns either one battle (or
 * null) or all the battles of a stage.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

// バトルデータ全リスト
public class MstRaceStageBattleAll : BaseMstData<MstRaceStageBattle>
{
	public const string SAVE_HASH_KEY = "mst_race_stage_battle_hash";
	public const string SAVE_FILE_NAME = "9b9a39a1043216806c3ce7f63d57c331";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceStageBattle>( json_list );
		setHash(hash);
	}
	
	public MstRaceStageBattle getData( int race_id, int stage_idx, int battle_idx )
	{
		// All three keys must match; the result is null when the battle is absent.
		MstRaceStageBattle master = mDataList.Find(delegate(MstRaceStageBattle x){ 
			return x.race_id == race_id && x.stage_idx == stage_idx && x.battle_idx == battle_idx; 
		});
		return master;
	}

	public List<MstRaceStageBattle> getDataAll( int race_id, int stage_idx )
	{
		// Returns a new list of every battle in the given stage, in table order, which is empty
		// when none match.
		List<MstRaceStageBattle> master_list = mDataList.FindAll(delegate(MstRaceStageBattle x){ 
			return x.race_id == race_id && x.stage_idx == stage_idx; 
		});
		return master_list;
	}
}
