/*
 * Holds race stage rows keyed by race_id and stage_idx. getData returns one stage or null, and
 * getDataAll returns every stage of a race, in table order, as a new list.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class MstRaceStageAll : BaseMstData<MstRaceStage>
{
	public const string SAVE_HASH_KEY = "mst_race_stage_hash";
	public const string SAVE_FILE_NAME = "ab296bc5d7a1376693d77b2c57ffcaf5";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceStage>(json_list);
		setHash(hash);
	}
	
	public MstRaceStage getData( int race_id, int stage_idx )
	{
		// Both race_id and stage_idx must match, and the first match wins.
		MstRaceStage master = mDataList.Find(delegate(MstRaceStage x){ 
			return x.race_id == race_id && x.stage_idx == stage_idx; 
		});
		return master;
	}

	public List<MstRaceStage> getDataAll( int race_id )
	{
		List<MstRaceStage> master_list = mDataList.FindAll(delegate(MstRaceStage x){ 
			return x.race_id == race_id; 
		});
		return master_list;
	}
}
