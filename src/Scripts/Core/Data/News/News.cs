/*
 * One news entry from the server. bind copies the order index, type, image file name, text and
 * count text out of the dictionary, and clone returns a deep copy through Util.DeepCopyHelper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

/// <summary>
/// ニュースデータクラス
/// </summary>
[System.Serializable]
public class News : Data
{
	#region enum
	public enum NEWS_TYPE		// ニュース種別
	{
		FREE_GACHA 			= 0,
		PRESENT				= 1,
		COMMENT				= 2,
		REQUEST_FRIEND		= 3,
		DICTIONARY_REWARD	= 4,
	}
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json_dic">ニュースjson</param>
	public News(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}
	#endregion


	#region パブリック変数
	public int					order_idx { get; private set; }		// 並び順インデックス
	public NEWS_TYPE			news_type { get; private set; }		// ニュース種別
	public string				filename { get; private set; }		// 画像ファイル名
	public string				text { get; private set; }			// テキスト
	public string				count_text { get; private set; }	// テキスト末尾のカウント表示部分
	#endregion


	#region パブリックメソッド

	/// <summary>
	/// 複製
	/// </summary>
	public News clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}
	#endregion

	#region privateメソッド
	/// <summary>
	/// 実データバインド
	/// </summary>
	private void bind(IDictionary json_dic)
	{
		if ( json_dic == null )
		{
			return;
		}

		// json_dic must be a Dictionary<string, object>, or this is null and the loop throws.
		Dictionary<string, object> tmp_dic = json_dic as Dictionary<string, object>;

		foreach(KeyValuePair<string, object> data in tmp_dic)
		{
			switch (data.Key)
			{
			case "order_idx":
				order_idx = int.Parse( data.Value.ToString());
				break;
			case "news_type":
				// A numeric cast with no range check, so a value outside 0 to 4 is stored as an
				// unnamed NEWS_TYPE.
				news_type = (NEWS_TYPE)int.Parse( data.Value.ToString());
				break;
			case "filename":
				// String fields stay null when their key is absent.
				filename = data.Value.ToString();
				break;
			case "text":
				text = data.Value.ToString();
				break;
			case "count_text":
				count_text = data.Value.ToString();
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
