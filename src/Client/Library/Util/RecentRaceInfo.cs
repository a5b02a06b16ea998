/*
 * Holds a race entry from a response dictionary. The race id is parsed as an int, while the info
 * and point values are kept as their raw strings. bind copies only those three keys and skips a
 * null dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;
using static Util;

[Serializable]
public class RecentRaceInfo : Data
{
	
	//===========================================
	//	プロパティ
	//===========================================
	#region property
	public int 		race_id 		{ private set; get; }
	public string 		race_info 			{ private set; get; }
	public string 		race_point 			{ private set; get; }

	
	#endregion

	public RecentRaceInfo (IDictionary json_dic)
        : base (json_dic)
    {
        bind (json_dic);
    }

	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
	/**
  *	レース情報の設定
  */
	private void bind (IDictionary json_dic)
	{
		if( json_dic == null ){	return; }
		
		// This requires a Dictionary<string, object>, because the as-cast gives null for any other
		// IDictionary and foreach then throws.
		foreach (var p in json_dic as Dictionary<string,System.Object>) {
			var data = p.Value;
			
			switch (p.Key) {
			case "race_id":		race_id		= int.Parse(data.ToString());		break;
			case "race_info":			race_info			= data.ToString();		break;
			// race_point is stored as text without any numeric parsing.
			case "race_point":			race_point			= data.ToString();		break;
			}
		}
	}
	
	#endregion
	
	public override string dump( bool output )
	{
		// Passes false to the base whatever the caller asks for, and adds none of this type's
		// fields.
		var dump 	= base.dump( false );
		
		return dump;
	}

}
