/*
 * Holds sound master rows, looked up either by numeric sound_id or by exact filename; getAllData
 * hands back the internal list itself.
 */
using Cymemex.Server.Response;
using System;
using System.Collections;
using System.Collections.Generic;

public class MstSoundAll : BaseMstData<MstSound>
{
	public const string SAVE_HASH_KEY = "mst_sound_hash";
	public const string SAVE_FILE_NAME = "35d662f7a76eb79ec5c792695eec178f";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstSound>(json_list);
		setHash(hash);
	}
	
	public MstSound getData( int sound_id )
	{
		MstSound master = mDataList.Find(delegate(MstSound x){ 
			return x.sound_id == sound_id; 
		});
		return master;
	}
	
	public MstSound getData( string filename )
	{
		// Equals is ordinal and case-sensitive, so "BGM" and "bgm" do not match; the result is
		// null when nothing matches.
		MstSound master = mDataList.Find(delegate(MstSound x){ 
			return x.filename.Equals(filename); 
		});
		return master;
	}
	
	public List<MstSound> getAllData()
	{
		return mDataList;
	}
}
