/*
 * Fills one invited-player panel from a PlayerSimple. init writes the name, rank, ace card level
 * and attack, days since login and a stamina gauge, then replaces any existing card icon with a
 * fresh one from the CardIcon prefab. setEvent tags the panel and its Card child with the index
 * and an event name, so a click can be traced back to its panel.
 */
using System;
using UnityEngine;


/// <summary>
/// 招待相手パネルコントローラクラス
/// </summary>
public class InvitedCardPanelCtrl : WidgetCollectionCtrl
{
	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/InvitedCardPanel";

	public const string EVENT_CARD_PANEL = "InvitedCardPanelCtrl_EventCardPanel";
	public const string EVENT_CARD_ICON = "InvitedCardPanelCtrl_EventCardIcon";

	/// <summary>
	/// プレイヤーシンプル情報データ
	/// </summary>
	public PlayerSimple playerSimple { get; private set; }

	private ScaleGaugeCtrl mScaleGaugeCtrl;

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		mScaleGaugeCtrl = Util.findChildRecursion( transform, "StaminaScaleGauge" ).GetComponent<ScaleGaugeCtrl>();
		playerSimple = null;
	}

	public void init( PlayerSimple friend_data )
	{
		// Passes index 0, so every panel built through this overload carries the same intVal.
		init( 0, friend_data );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void init( int panel_idx, PlayerSimple player_data )
	{
		playerSimple = player_data;

		TimeSpan ts = new TimeSpan( 0, 0, (int)player_data.logindate );
		// logindate is read as seconds and truncated to whole days, capped at 999; 90000 seconds
		// is 1 day and shows "1日前".
		int login_date = (ts.Days > 999) ? 999 : ts.Days;
		string str_login_date = string.Format( "{0}日前", login_date );

		setLabel( "label_name", player_data.player_name );
		setLabel( "label_rank", player_data.level );

		setLabel( "label_card_lv", player_data.ace_card.level );
		setLabel( "label_attack", player_data.ace_card.attack );

		setLabel( "label_login_date", str_login_date );
		// Stamina is divided by 10 for the gauge, so a stamina of 7 gives 0.7.
		mScaleGaugeCtrl.value = (float)player_data.ace_card.stamina / 10f;

		// 既にカード画像が作られてたら削除する
		CardIconCtrl cardIconCtrl = gameObject.GetComponentInChildren<CardIconCtrl>();
		if ( cardIconCtrl != null )
		{
			NGUITools.Destroy( cardIconCtrl.gameObject );
		}

		// カード画像のオブジェクト生成
		GameObject card = Util.findChildRecursion( transform, "Card" );
		GameObject obj_prefab = Resources.Load( "Prefabs/Home/Ctrl/CardIcon", typeof( GameObject ) ) as GameObject;
		GameObject obj = NGUITools.AddChild( card, obj_prefab );
		obj.name = obj_prefab.name;
		NGUITools.SetActive( obj, true );

		cardIconCtrl = obj.GetComponent<CardIconCtrl>();
		cardIconCtrl.init( playerSimple.ace_card );

		//
		// ボタンにイベント情報を追加
		//
		setEvent( panel_idx );

	}

	public void setEvent( int panel_idx )
	{
		gameObject.GetComponent<CtrlObject>().intVal = panel_idx;
		gameObject.GetComponent<CtrlObject>().strVal = EVENT_CARD_PANEL;
		GameObject card_obj = Util.findChildRecursion( transform, "Card" );
		card_obj.GetComponent<CtrlObject>().intVal = panel_idx;
		card_obj.GetComponent<CtrlObject>().strVal = EVENT_CARD_ICON;
	}

}
