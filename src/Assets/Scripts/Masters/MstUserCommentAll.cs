/*
 * Holds user comment rows and keeps two parallel lists, one of texts and one of comment types.
 * Index i in each list comes from the same row, which lets getCommentTypeToIdx map a type to a
 * text index.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class MstUserCommentAll : BaseMstData<MstUserComment>
{
	public const string SAVE_HASH_KEY = "mst_user_comment_hash";
	public const string SAVE_FILE_NAME = "55e4ed08c1ce701fbc47be82c7923bd8";

	private List<string> mCommentList;
	private List<int> mCommentTypeList;

	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstUserComment>(json_list);
		if( mCommentList == null )
		{
			mCommentList = new List<string>();
		}
		if( mCommentTypeList == null )
		{
			mCommentTypeList = new List<int>();
		}
		// Both lists are cleared before refilling, so a reload replaces their contents rather than
		// appending. They stay null until the first createDataList, so getCommentList returns null
		// before that call.
		mCommentList.Clear();
		mCommentTypeList.Clear();
		foreach( var comment in mDataList )
		{
			mCommentList.Add( comment.text );
			mCommentTypeList.Add( comment.comment_type );
		}
		setHash(hash);
	}

	public List<string> getCommentList()
	{
		return mCommentList;
	}

	public int getCommentTypeToIdx( int _type )
	{
		// Returns the first index holding the type; an unknown type also gives 0, the same as a
		// match at index 0.
		for( int i = 0; i < mCommentTypeList.Count; i++ )
		{
			if( mCommentTypeList[i] == _type )
			{
				return i;
			}
		}
		return 0;
	}
}
