/*
 * Keeps the card album master table sorted by idx in ascending order, so list readers see album
 * order, and finds an album entry by item_id.
 */
using Cymemex.Server.Response;
using System;
using System.Collections;
using System.Collections.Generic;

public class MstCardAlbumAll : BaseMstData<MstCardAlbum>
{
	public const string SAVE_HASH_KEY = "mst_card_album_hash";
	public const string SAVE_FILE_NAME = "6f0e87901878f298af8b1dd5c79d30c0";
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstCardAlbum>(json_list);
		// Sorting right after parsing means getCardAlbumList and albumList, which both return the
		// internal list itself and not a copy, are already in idx order; for example, idx 3, 1, 2
		// becomes 1, 2, 3.
		mDataList.Sort(delegate(MstCardAlbum x, MstCardAlbum y){
			return x.idx - y.idx;
		});
		setHash(hash);
	}
	
	public MstCardAlbum getCardAlbum( int item_id )
	{
		// Returns the first matching entry, or null when the item has no album row.
		return mDataList.Find(delegate(MstCardAlbum x){ 
			return x.item_id == item_id;
		});
	}
	
	public List<MstCardAlbum> getCardAlbumList()
	{
		return mDataList;
	}

	public int albumListCount {
		get {
			return mDataList.Count;
		}
	}

	public List<MstCardAlbum> albumList {
		get {
			return mDataList;
		}
	}
}
