/*
 * Holds user experience rows sorted by level in ascending order, and gives the exp for a level and
 * the highest level.
 */
using Cymemex.Server.Response;
using System;
using System.Collections;

public class MstUserExperienceAll : BaseMstData<MstUserExperience>
{
	public const string SAVE_HASH_KEY = "mst_user_experience_hash";
	public const string SAVE_FILE_NAME = "eb5daf9bd509e2f4c8dce5615a38a949";

	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstUserExperience>(json_list);
		mDataList.Sort(delegate(MstUserExperience x, MstUserExperience y){
			return x.level - y.level;
		});
		setHash(hash);
	}

	public int getExp( int level )
	{
		// The level must be in the table, because the found row is dereferenced directly.
		MstUserExperience master = mDataList.Find(delegate(MstUserExperience x){ 
			return x.level == level; 
		});

		return master.exp;
	}


	public int getMaxLevel()
	{
		// Relies on the ascending sort, so the last row holds the highest level; the table must
		// not be empty.
		return mDataList[mDataList.Count-1].level;
	}
}
