/*
 * Holds one race reward entry: an id and whether it has been received. UserRace builds these from
 * its reward lists and checks is_get in isGetReward after finding the first entry with the
 * requested reward_id.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

public class UserRaceReward : Data
{
	//===========================================
	//	外部から取れる値
	//===========================================
	public int	reward_id	{ private set; get; }
	public bool	is_get		{ private set; get; }
	
	//===========================================
	//	コンストラクタ
	//===========================================
    public UserRaceReward (IDictionary json_data)
        : base (json_data)
    {
        bind (json_data);
    }
	
	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method

	/**
	 *	ユーザー情報の設定
	 */
	private void bind (IDictionary json_dic)
	{
		// Only reward_id and is_get are read. If either key is missing, the value stays 0 or
		// false, which isGetReward then reports as not received.
		foreach (string _key in json_dic.Keys) {
			
			// 各ステータスの設定
			var data = json_dic [_key];
			
			switch (_key) {
			case "reward_id":				reward_id			= int.Parse (data.ToString());		break;
			// bool.Parse accepts only "true" or "false" in any letter case, so any other text
			// throws FormatException.
			case "is_get":					is_get				= bool.Parse(data.ToString());		break;
			}
		}
	}
	
	#endregion
}
