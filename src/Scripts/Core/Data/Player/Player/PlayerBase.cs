/*
 * Player fields shared by the full and the short player records: user id, name, level and login
 * time. They are bound from a server dictionary in the constructor and bound again by update,
 * which leaves user_id unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

/// <summary>
/// プレイヤー情報（ベース）
/// </summary>
[System.Serializable]
public class PlayerBase : Data
{
	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json_dic">プレイヤー情報（ベース）json</param>
	public PlayerBase(IDictionary json_dic) : base(json_dic)
	{
		// First bind, so user_id is accepted here.
		bind(json_dic, false);
	}
	#endregion


	#region パブリック変数
	public string				user_id		{ get; private set; }	// ユーザーID
	public string				player_name	{ get; private set; }	// プレイヤー名
	public int					level		{ get; private set; }	// レベル
	public long					logindate	{ get; private set; }	// ログイン日時
	#endregion

	#region パブリックメソッド
	/// <summary>
	/// 複製
	/// </summary>
	public PlayerBase clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	/// <summary>
	/// バインド更新
	/// </summary>
	/// <param name="json_dic">プレイヤー情報（ベース）json</param>
	public virtual void update(IDictionary json_dic)
	{
		// is_update is true, so the user_id set at construction is kept.
		bind(json_dic, true);
	}
	#endregion

	#region privateメソッド
	/// <summary>
	/// 実データバインド
	/// </summary>
	/// <param name="json_dic">プレイヤー情報（ベース）json</param>
	/// <param name="is_update">更新？</param>
	private void bind(IDictionary json_dic, bool is_update)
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
			case "user_id":
				// user_id is fixed after construction; a different user_id in a later update is
				// ignored.
				if (!is_update)
				{
					user_id = data.Value.ToString();
				}
				break;
			case "player_name":
				player_name = data.Value.ToString();
				break;
			case "level":
				level = int.Parse( data.Value.ToString());
				break;
			case "logindate":
				logindate = long.Parse( data.Value.ToString());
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
