/*
 * Holds the character talk master table and finds the row for an ordered pair of characters.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class MstCharTalkAll : BaseMstData<MstCharTalk>
{
	public const string SAVE_HASH_KEY = "mst_char_talk_hash";
	public const string SAVE_FILE_NAME = "4b01f01138c293e7adba1400ceb623f6";

	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstCharTalk>(json_list);
		setHash(hash);
	}
	
	public MstCharTalk getData( int char_id, int target_char_id )
	{
		// Both ids must match in order, so the pairs (1,2) and (2,1) are different rows; the
		// result is null when the pair has no row.
		MstCharTalk master = mDataList.Find(delegate(MstCharTalk x){ 
			return x.char_id == char_id && x.target_char_id == target_char_id;
		});
		return master;
	}
}
