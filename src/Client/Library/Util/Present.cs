/*
 * Holds one present entry taken from a response dictionary. bind fills the id, type, name,
 * description, file name and two long timestamps. The type is marked Serializable, and clone
 * returns the copy made by DeepCopyHelper. dump returns only the base text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;
using static Util;

[Serializable]
public class Present : Data
{
	//===========================================
	//	プロパティ
	//===========================================
	#region property
	
	public enum PRESENT_TYPE
	{
		CARD,
		ETC			// チケットやスタミナなど
	}
	public string 		present_idx		{ private set; get; }
	public PRESENT_TYPE 	present_type		{ private set; get; }
	public string 		present_name 			{ private set; get; }
	public string		description		{ private set; get; }
	public string			filename					{ private set; get; }
	
	public long 	regdate 			{ private set; get; }
	public long 	limitdate			{ private set; get; }
	
	#endregion
	
	public Present (IDictionary json_dic)
		: base (json_dic)
	{
		bind (json_dic);
	}


	

	public Present clone ()
	{
		return DeepCopyHelper.DeepCopy<Present> (this);
	}
	
	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
	/**
  *	プレゼント情報の設定
  */
	private void bind (IDictionary json_dic)
	{
		// A null dictionary leaves every property at its default.
		if( json_dic == null ){	return; }
		
		// The input must be a Dictionary<string, object>. The as-cast gives null for any other
		// IDictionary, and foreach over null throws NullReferenceException.
		foreach (var p in json_dic as Dictionary<string,System.Object>) {
			var data = p.Value;
			
			
			switch (p.Key) {
			case "present_idx":		present_idx		= data.ToString();		break;
			// 0 maps to CARD and 1 to ETC. Other integers are cast without a range check.
			case "present_type":		present_type		= ( PRESENT_TYPE )int.Parse(data.ToString());		break;
			case "present_name":			present_name			= data.ToString();		break;
			case "description":		description		= data.ToString();		break;
			case "filename":					filename					= data.ToString();		break;
			case "regdate":				regdate				= long.Parse( data.ToString() );		break;
			case "limitdate":			limitdate			= long.Parse( data.ToString() );		break;
			}
		}
	}
	
	#endregion
	
	public override string dump( bool output )
	{
		// The output argument is ignored, false is always passed to the base, and no Present field
		// is added to the text.
		var dump 	= base.dump( false );
		
		return dump;
	}
}
