/*
 * Builds a bonus result from a JSON dictionary: the dialog caption and message, plus a reward list
 * whose entries become Reward objects. Each Reward reads only its title and image file name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

// ログインボーナス等の獲得結果
[Serializable]
public class Bonus : Data
{
	// ボーナスの報酬1つ
	[Serializable]
	public class Reward : Data
	{
		public string title {get; private set;}	//!< 報酬名
		public string filename_s {get; private set;}	//!< 画像ファイル名(S)

		public Reward(
			IDictionary json_dic
		) : base(json_dic)
		{
			// A null dictionary leaves both fields null, and any key other than the two handled
			// here is skipped.
			if(json_dic == null) return;
			foreach(string key in json_dic.Keys) {
				object value = json_dic[key];
				switch(key) {
					case "title":
						title = value.ToString();
						break;
					case "filename_s":
						filename_s = value.ToString();
						break;
				}
			}
		}
	}

	public string result_caption {get; private set;}	//!< ダイアログの見出し
	public string result_message {get; private set;}	//!< ダイアログの本文
	public List<Reward> bonus_reward_list {get; private set;}	//!< 報酬一覧

	public Bonus(
		IDictionary json_dic
	) : base(json_dic)
	{
		// The list is created before binding, so it is empty rather than null when the key is
		// missing or the dictionary is null.
		bonus_reward_list = new List<Reward>();
		this.bind(json_dic);
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(string key in json_dic.Keys) {
			object value = json_dic[key];
			switch(key) {
				case "result_caption":
					result_caption = value.ToString();
					break;
				case "result_message":
					result_message = value.ToString();
					break;
				case "bonus_reward_list":
					bonus_reward_list = createResponseDataList<Reward>(value as IList);
					break;
			}
		}
	}
}
