/*
 * Extends the PlayerSimple data with add_friend_point, which bind parses from the same dictionary
 * the base receives. Keys other than add_friend_point are ignored, and the value stays 0 when the
 * key is absent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSupport : PlayerSimple
{
	
	public PlayerSupport(IDictionary json_dic) : base (json_dic)
	{
		bind(json_dic);
	}

	public int add_friend_point { private set; get; }

	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
	/**
	*	コンフィグデータの設定
	*/
	private void bind (IDictionary json_dic)
	{
		foreach (string _key in json_dic.Keys) {
			
			var data = json_dic [_key];
			
			switch (_key) {
				// A non-integer value throws FormatException from int.Parse.
				case "add_friend_point":		add_friend_point		= int.Parse (data.ToString());		break;
				
				default:
				break;
			}
		}
	}
	
	#endregion
}
