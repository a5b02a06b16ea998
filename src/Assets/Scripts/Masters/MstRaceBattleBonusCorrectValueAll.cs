/*
 * Holds bonus point correction ranges sorted by min_value and maps a bonus point to the value of
 * the range that contains it.
 */
using Cymemex.Server.Response;
using System;
using System.Collections;
using System.Collections.Generic;

public class MstRaceBattleBonusCorrectValueAll : BaseMstData<MstRaceBattleBonusCorrectValue>
{
	public const string SAVE_HASH_KEY = "mst_battle_bonus_correct_value_hash";
	public const string SAVE_FILE_NAME = "c7ad5e05d6426ca41a9224b2b64f215f";

	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceBattleBonusCorrectValue>(json_list);
		mDataList.Sort(delegate(MstRaceBattleBonusCorrectValue x, MstRaceBattleBonusCorrectValue y){ 
			return x.min_value - y.min_value; 
		});
		setHash(hash);
	}

	public int getCorrectValue( int bonus_point )
	{
		// An empty table, or a point below or between the ranges, returns 10000. For example, with
		// ranges 0-99 giving a and 100-199 giving b, 150 gets b, and 250, which is above the last
		// max, also takes b.
		if( 0 == mDataList.Count )
		{
			return 10000;
		}
		foreach( var data in mDataList )
		{
			if( bonus_point >= data.min_value && bonus_point <= data.max_value )
			{
				return data.value;
			}
		}
		if( bonus_point > mDataList[mDataList.Count-1].max_value )
		{
			return mDataList[mDataList.Count-1].value;
		}
		return 10000;
	}
}
