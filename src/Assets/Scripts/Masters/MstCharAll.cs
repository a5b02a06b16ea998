/*
 * Holds the character master table, rebuilt from a server JSON list and its hash, and looks up one
 * character by char_id.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class MstCharAll : BaseMstData<MstChar>
{
	public const string SAVE_HASH_KEY = "mst_char_hash";
	public const string SAVE_FILE_NAME = "232dc66ccb23a081d2e966ce86515d14";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstChar>(json_list);
		setHash(hash);
	}
	
	public MstChar getData( int char_id )
	{
		// A linear search for the first match, which gives null when the id is absent.
		MstChar master = mDataList.Find(delegate(MstChar x){ 
			return x.char_id == char_id; 
		});
		return master;
	}
}
