/*
 * The logged-in player's full state: race points and their recovery timer, money, friend points,
 * the current deck, tutorial progress, and three Item objects for the charge items and gacha
 * tickets. PlayerBase binds the shared fields first; this constructor then seeds the Items with
 * zero-valued placeholders and binds its own keys. update repeats both binds for a later server
 * response. recoveryRacePoint moves the race point timer forward locally between updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤー情報
/// </summary>
[System.Serializable]
public class Player : PlayerBase
{
	#region クラス定数
	public const int GET_FRIEND_PT	= 10;		// フレンド送信時のpt
	public const int	MONEY_MAX		= 99999999;	// 所持金数
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json_dic">プレイヤー情報json</param>
	public Player(IDictionary json_dic) : base(json_dic)
	{
		// Each Item gets its own fresh dictionary with idx, id and num set to 0, so the count
		// getters work even when the json lacks the item keys. bind below replaces any item the
		// json does contain.
		Dictionary<string, object> tmp_dic	= new Dictionary<string, object>();
		tmp_dic.Add("item_idx", 0);
		tmp_dic.Add("item_id", 0);
		tmp_dic.Add("num", 0);

		// Playerが生成された初期値をセット（エラー防止）
		charge_race_point_item = new Item(tmp_dic);

		tmp_dic				= new Dictionary<string, object>();
		tmp_dic.Add("item_idx", 0);
		tmp_dic.Add("item_id", 0);
		tmp_dic.Add("num", 0);

		// Playerが生成された初期値をセット（エラー防止）
		charge_race_retry_item = new Item(tmp_dic);

		tmp_dic				= new Dictionary<string, object>();
		tmp_dic.Add("item_idx", 0);
		tmp_dic.Add("item_id", 0);
		tmp_dic.Add("num", 0);

		// Playerが生成された初期値をセット（エラー防止）
		ticket_item = new Item(tmp_dic);

		// Runs after the base constructor, so the PlayerBase fields are already set.
		bind(json_dic, false);
	}
	#endregion

	#region パブリック変数
	public int				exp						{ get; private set; }	// 経験値
	public int				race_point				{ get; private set; }	// レースポイント
	public int				race_point_max			{ get; private set; }	// レースポイント最大数
	public int				race_point_recovery_time{ get; private set; }	// レースポイント回復までの時間（回復秒数）
	public int				race_point_recovery_def	{ get; private set; }	// レースポイント回復秒数
	public int				deck_cost_max			{ get; private set; }	// デッキコストの最大値
	public int				money					{ get; private set; }	// 所持金
	public int				friend_point			{ get; private set; }	// フレンドポイント
	public int				friend_point_max		{ get; private set; }	// フレンドポイントの上限
	public bool				is_play_free_gacha		{ get; private set; }	// フリーガチャ出来る？
	public int				friend_event_count		{ get; private set; }	// フレンドからのイベントカウント
	public int				current_deck_idx		{ get; private set; }	// 選択中のデッキインデックス
	public int				charge_race_point		// チャージレースポイント
	{
		// Uses Item's conversion to bool; when that is false, the count reads 0.
		get {return charge_race_point_item ? charge_race_point_item.num : 0;}
	}
	public int				charge_race_retry		// チャージレースリトライ
	{
		get {return charge_race_retry_item ? charge_race_retry_item.num : 0;}
	}
	public int				ticket_num		// ガチャチケ
	{
		get {return ticket_item ? ticket_item.num : 0;}
	}
	public Item				charge_race_point_item	{ get; private set; }	// レースポイント充電アイテム
	public Item				charge_race_retry_item	{ get; private set; }	// チャージレースリトライアイテム
	public Item				ticket_item	{ get; private set; }				// ガチャチケット
	public int				tutorial_idx			{ get; private set; }	// チュートリアル現在位置
	public bool				is_tutorial_finish		{ get; private set; }	// チュートリアル終了フラグ
	#endregion

	#region パブリックメソッド
	/// <summary>
	/// 複製
	/// </summary>
	public Player clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	/// <summary>
	/// 選択中デッキインデックスをセット
	/// </summary>
	/// <param name="idx">デッキインデックス</param>
	public void setCurrentDeckIdx(int idx)
	{
		current_deck_idx = idx;
	}

	/// <summary>
	/// チュートリアル終了セット
	/// </summary>
	/// <param name="b">チュートリアル終了フラグ</param>
	public void setTutorialFinish(bool b)
	{
		is_tutorial_finish = b;
	}

	/// <summary>
	/// バインド更新
	/// </summary>
	/// <param name="json_dic">プレイヤー情報json</param>
	public override void update(IDictionary json_dic)
	{
		// Base fields are bound first, then player fields, both from the same dictionary.
		base.update(json_dic);
		bind(json_dic, true);
	}

	/// <summary>
	/// スタミナ回復按分
	/// </summary>
	/// <param name="reduce_time">割引秒数</param>
	public void recoveryRacePoint(int reduce_time)
	{
		// 減らす分があるなら按分
		if (reduce_time > 0)
		{
			// Only positive amounts are subtracted; zero or a negative value leaves the timer as
			// it is but still runs the checks below.
			race_point_recovery_time -= reduce_time;
		}

		// 回復しきった？
		if (race_point_recovery_time <= 0)
		{
			// When the timer reaches zero or below, points refill to race_point_max and the timer
			// is clamped to 0.
			race_point = race_point_max;
			race_point_recovery_time = 0;
		}
		// 1回復時間経てば回復させる
		else if (race_point_recovery_time % race_point_recovery_def == 0)
		{
			// Adds one point when the remaining time is an exact multiple of
			// race_point_recovery_def. With def 300, timer 900 and reduce_time 300, the timer
			// becomes 600, 600 % 300 is 0, and race_point rises by 1; with reduce_time 250 it
			// becomes 650 and no point is added. A def of 0 with a positive timer throws
			// DivideByZeroException.
			race_point++;
		}
	}
	#endregion

	#region privateメソッド
	/// <summary>
	/// 実データバインド
	/// </summary>
	/// <param name="json_dic">プレイヤー情報json</param>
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
    		case "exp":
    			exp = int.Parse( data.Value.ToString());
    			break;
			case "race_point":
				race_point = int.Parse( data.Value.ToString());
				break;
			case "race_point_max":
				race_point_max = int.Parse( data.Value.ToString());
				break;
			case "race_point_recovery_time":
				race_point_recovery_time = int.Parse( data.Value.ToString());
				break;
			case "race_point_recovery_def":
				race_point_recovery_def = int.Parse( data.Value.ToString());
				break;
			case "deck_cost_max":
				deck_cost_max = int.Parse( data.Value.ToString());
				break;
			case "money":
				money = int.Parse( data.Value.ToString());
				break;
			case "friend_point":
				friend_point = int.Parse( data.Value.ToString());
				break;
			case "friend_point_max":
				friend_point_max = int.Parse( data.Value.ToString());
				break;
			case "is_play_free_gacha":
				// bool.Parse accepts "true" or "false" in any letter case; any other text throws
				// FormatException.
				is_play_free_gacha = bool.Parse( data.Value.ToString());
				break;
			case "friend_event_count":
				friend_event_count = int.Parse( data.Value.ToString());
				break;
			case "current_deck_idx":
				current_deck_idx = int.Parse( data.Value.ToString());
				break;
			case "charge_race_point_item":
				// A value that is not a dictionary is passed on to Item as null.
				charge_race_point_item = new Item(data.Value as IDictionary);
				break;
			case "charge_race_retry_item":
				charge_race_retry_item = new Item(data.Value as IDictionary);
				break;
			case "ticket_item":
				ticket_item = new Item(data.Value as IDictionary);
				break;
			case "tutorial_idx":
				tutorial_idx= int.Parse( data.Value.ToString());
				break;
			case "is_tutorial_finish":
				is_tutorial_finish = bool.Parse( data.Value.ToString());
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
