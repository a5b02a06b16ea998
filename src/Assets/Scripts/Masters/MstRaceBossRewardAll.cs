/*
 * Holds race boss reward rows and returns all the rows for one race_id.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class MstRaceBossRewardAll : BaseMstData<MstRaceBossReward>
{
	public const string SAVE_HASH_KEY = "mst_race_boss_rewawrd_hash";
	public const string SAVE_FILE_NAME = "514b81e2735925731ae85da8bc68ef6a";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceBossReward>(json_list);
		setHash(hash);
	}
	
	public List<MstRaceBossReward> getDataList( int race_id )
	{
		// FindAll returns a new list of every matching row in table order, which is empty when the
		// race has none, so adding to or removing from it leaves the master list unchanged.
		List<MstRaceBossReward> list = mDataList.FindAll(delegate(MstRaceBossReward x){ 
			return x.race_id == race_id;  
		});
		if( list == null )
		{
			list = new List<MstRaceBossReward>();
		}
		return list;
	}
}
