/// <summary>
/// レース結果
/// フレンドポイントGET確認パネルコントローラ
/// </summary>
using UnityEngine;
using Carbuncle.DebugTools;

public class RaceResultGetFpPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// Carried in CtrlObject.strVal when a button is pressed; receivers compare against these exact
	/// strings.
	/// </summary>
	public const string EVENT_BT_YES = "RaceResultGetFpPanelCtrl_EventButtonYes";
	public const string EVENT_BT_NO = "RaceResultGetFpPanelCtrl_EventButtonNo";
	
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/RaceResultGetFpPanel";
	
	// getter
	public GameObject btObjectYes { get; private set; }
	public GameObject btObjectNo { get; private set; }
	
	protected override void Awake()
	{
		base.Awake();
		
		// gameObject
		btObjectYes = Util.findChildRecursion( transform, "bt_yes" );
		// Both children must exist under these names in the prefab. init uses these references, so
		// it relies on Awake having run first.
		btObjectNo = Util.findChildRecursion( transform, "bt_no" );
	}
	
	public void init()
	{
		// Playerコンテキストを取得
		Player playerContext = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player;
		
		// getしたフレンドポイント数を算出
		int getFp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getEventGetFriendPoint( SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.add_friend_point );
		
		// label
		string bodyStr = string.Format( SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.RACE_RESULT_GET_FP, DB_DIALOG.BODY),getFp );		// ～ポイント獲得しました
		setLabel( "label_body", bodyStr );

		int currentFp = playerContext.friend_point;
		// Preview only; player data is not changed here. The total is clamped to
		// 0..friend_point_max: holding 90, gaining 30 with a max of 100 shows 90 then 100.
		int resultFp = Mathf.Clamp( playerContext.friend_point + getFp , 0, playerContext.friend_point_max);
		string subBodyStr = string.Format( SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.RACE_RESULT_GET_FP, DB_DIALOG.SUB_BODY), currentFp, resultFp );	// 現在の合計→110/10
		setLabel( "label_sub_body", subBodyStr );
		
		// ボタン
		string yes = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.RACE_RESULT_GET_FP, DB_DIALOG.BT_NAME_YES );		// OK
		btObjectYes.GetComponentInChildren<UILabel>().text = yes;
		string no = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.RACE_RESULT_GET_FP, DB_DIALOG.BT_NAME_NO );		// いいえ
		btObjectNo.GetComponentInChildren<UILabel>().text = no;
		
		btObjectYes.GetComponent<CtrlObject>().intVal = 0;
		btObjectYes.GetComponent<CtrlObject>().strVal = EVENT_BT_YES;
		
		btObjectNo.GetComponent<CtrlObject>().intVal = 0;
		btObjectNo.GetComponent<CtrlObject>().strVal = EVENT_BT_NO;
		
	}
}
