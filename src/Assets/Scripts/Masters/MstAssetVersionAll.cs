/*
 * Holds the asset version master table, rebuilt from a server JSON list together with its hash,
 * and answers version lookups by file name and the subset of rows flagged for pre-download.
 * master_version is stored separately through setMasterVersion, and createDataList does not change
 * it.
 */
using Cymemex.Server.Response;
using System;
using System.Collections;
using System.Collections.Generic;

public class MstAssetVersionAll : BaseMstData<MstAssetVersion>
{
	public const string SAVE_HASH_KEY = "mst_asset_version_hash";
	public const string SAVE_FILE_NAME = "d6cea1c7d8b498a873572cb7c4b9e245";

	public int master_version {
		get;
		private set;
	}

	public void setMasterVersion( int version )
	{
		master_version = version;
	}
	
	override public void createDataList( string hash, IList json_list )
	{
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstAssetVersion>(json_list);
		setHash(hash);
	}
	
	public int getAssetVersion( string filename )
	{
		// Takes the first entry whose filename compares equal under the culture-sensitive
		// CompareTo; a file with no entry gets version 0.
		MstAssetVersion master = mDataList.Find(delegate(MstAssetVersion x){ 
			return x.filename.CompareTo(filename) == 0; 
		});
		
		if( null == master )
		{
			return 0;
		}
		
		return master.version;
	}


	// プレダウンロードするアセットリストを返す
	public List<MstAssetVersion> getPreDownloadAssetVersion()
	{
		// FindAll returns a new list of the flagged rows in table order, which is empty when no
		// row is flagged.
		return mDataList.FindAll(delegate(MstAssetVersion x){ 
			return x.is_pre_download; 
		});
	}
}
