/*
 * Adds an ace card to the PlayerBase fields. The base constructor binds the shared fields, and
 * bind here builds ace_card as a CardBase from a nested dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤー情報（簡易）
/// </summary>
[System.Serializable]
public class PlayerSimple : PlayerBase
{
	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json_dic">プレイヤー情報（簡易）json</param>
	public PlayerSimple(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}
	#endregion

	#region パブリック変数
	public CardBase ace_card { get; private set; }		// エースカード

	#endregion

	#region パブリックメソッド
	/// <summary>
	/// 複製
	/// </summary>
	public PlayerSimple clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}
	#endregion

	#region privateメソッド
	/// <summary>
	/// 実データバインド
	/// </summary>
	/// <param name="json_dic">プレイヤー情報（簡易）json</param>
	private void bind(IDictionary json_dic)
	{
		if ( json_dic == null )
		{
			return;
		}

		Dictionary<string, object> tmp_dic = json_dic as Dictionary<string, object>;

		foreach(KeyValuePair<string, object> data in tmp_dic)
		{
			switch (data.Key)
			{
			case "ace_card":
				// A direct cast: a value that is not an IDictionary throws InvalidCastException.
				// Without an ace_card key, ace_card stays null.
				ace_card = new CardBase((IDictionary)data.Value);
				break;
			}
		}
	}
	#endregion

	#region デバック
	/// <summary>
	/// 内容ダンプ
	/// </summary>
	public override string dump(bool output)
	{
		string ret_txt = "";

		ret_txt = base.dump(false);

		return ret_txt;
	}
	#endregion
}
