/*
 * Describes one event bonus parsed from a server dictionary: the parameter it targets and the rate
 * applied to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class EventParam : Data
{
	/// <summary>
	/// A rate is a fraction of this maximum: rate 5000 means 50% and 10000 means 100%.
	/// </summary>
	public const int RATE_MAX = 10000;	//!< レートの割合の最大(10,000=100%)

	public enum TARGET_PARAM_TYPE
	{
		NONE 						= 0,	//!< 指定なし
		MONEY_UP					= 1,	//!< ゲームマネー
		CARD_DROP_RATE_UP			= 2,	//!< カードドロップ率
		STAMINA_COST_DOWN			= 3,	//!< スタミナ半減
		RACE_SUPPORT_FRIENDS_POINT_UP	= 4,	//!< 補助選手フレンドポイント
		GREETING_FRIENDS_POINT_UP	= 5,	//!< あいさつフレンドポイント
		SYNTHETIC_COST_DOWN			= 6,	//!< 合成コスト低下
		SYNTHETIC_SUCCESS_RATE_UP	= 7,	//!< 合成成功率
	}

	public TARGET_PARAM_TYPE target_param_type {get; private set;}	//!< 対象となるパラメーターの種類
	public uint rate {get; private set;}	//!< 上昇・低下の割合

	public EventParam(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}
	
	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "target_param_type":
					// The cast keeps any integer, so an id above 7 yields an enum value with no
					// named member.
					target_param_type = (TARGET_PARAM_TYPE)Int32.Parse(kvp.Value.ToString());
					break;
				case "rate":
					// UInt32.Parse throws on negative numbers, so rate is never below zero.
					rate = UInt32.Parse(kvp.Value.ToString());
					break;
			}
		}
	}

	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}
}
