/*
 * Shows a user id and password on a confirmation panel, and in Awake tags its OK button with
 * EVENT_BT_OK.
 */
using UnityEngine;

/// <summary>
/// 引継ぎコード確認パネルコントローラ
/// </summary>
public class TakeoverCodeConfirmPanelCtrl : WidgetCollectionCtrl
{
	public const string EVENT_BT_OK     = "TakeoverCodeConfirmPanelCtrl_EventButtonOk";

	/// <summary>
	/// プレハブファイルのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/TakeoverCodeConfirmPanel";

	/// <summary>
	/// コンポーネント"Awake"
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		GameObject bt_ok = Util.findChildRecursion( transform, "bt_ok" );
		bt_ok.GetComponent<CtrlObject>().intVal = 0;
		bt_ok.GetComponent<CtrlObject>().strVal = EVENT_BT_OK;
	}

	/// <summary>
	/// ウィジットの初期化
	/// </summary>
	public void init( string user_id, string password )
	{
		// Non-empty values are wrapped in brackets with colour codes, so abc becomes
		// [[ffff00]abc[ffffff]]; an empty or null value passes through unchanged.
		setLabel( "label_password", string.IsNullOrEmpty( password ) ? password : string.Format( "[[ffff00]{0}[ffffff]]", password ) );
		setLabel( "label_player_id", string.IsNullOrEmpty( user_id ) ? user_id : string.Format( "[[ffff00]{0}[ffffff]]", user_id ) );
	}
}
