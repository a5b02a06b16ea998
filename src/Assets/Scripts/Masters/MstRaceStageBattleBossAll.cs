/*
 * Holds final boss rows and finds one by boss_id.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

// 最終ボスデータ
public class MstRaceStageBattleBossAll : BaseMstData<MstRaceStageBattleBoss>
{
	public const string SAVE_HASH_KEY = "mst_race_stage_battle_boss_hash";
	public const string SAVE_FILE_NAME = "fb3d1eac3840d81cb09e191e8234c411";

	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceStageBattleBoss>( json_list );
		setHash(hash);
	}
	
	public MstRaceStageBattleBoss getData( int boss_id )
	{
		// Returns the first row with the id, or null when it is absent.
		MstRaceStageBattleBoss master = mDataList.Find(delegate(MstRaceStageBattleBoss x){ 
			return x.boss_id == boss_id; 
		});
		return master;
	}
}
