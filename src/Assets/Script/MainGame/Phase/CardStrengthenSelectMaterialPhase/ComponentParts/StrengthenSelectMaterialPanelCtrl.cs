/*
 * Footer for the material-select screen. Awake tags "bt_strengthen_ok" and "bt_release" with their
 * event names and index 0. init(cost, select_cnt) writes the two numbers, and
 * CardStrengthenSelectMaterialPhase calls it after each change to the selection.
 */
using UnityEngine;

// ================================================================================
// StrengthenSelectMaterialPanelCtrl
// ================================================================================
/// <summary>
/// StrengthenSelectMaterialPanelCtrl
/// </summary>
public class StrengthenSelectMaterialPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// 強化実行ボタンのイベント名
	/// </summary>
	public const string EVENT_BT_STRENGTHEN = "StrengthenSelectMaterialPanelCtrl_EventButtonStrengthen";
	/// <summary>
	/// 選択解除ボタンのイベント名
	/// </summary>
	public const string EVENT_BT_RELEASE = "StrengthenSelectMaterialPanelCtrl_EventButtonRelease";

	/// <summary>
	/// 毎フレーム前に１回だけ呼ばれを開始します。
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		GameObject btStrengthenOk = Util.findChildRecursion( transform, "bt_strengthen_ok" );
		Util.setCtrlObjectParam( btStrengthenOk, 0, EVENT_BT_STRENGTHEN );
		GameObject btRelease = Util.findChildRecursion( transform, "bt_release" );
		Util.setCtrlObjectParam( btRelease, 0, EVENT_BT_RELEASE );
	}
	
	/// <summary>
	/// 初期化する
	/// </summary>
	public void init( int cost, int select_cnt )
	{
		// The cost is shown as given (positive), unlike the confirm info panel, which shows it
		// negated.
		setLabel ("label_use_money", string.Format("{0}", cost ));
		setLabel ("label_card_num", string.Format("{0}", select_cnt ));
	}
}
