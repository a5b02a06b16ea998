/*
 * Lists the chosen material cards on the strengthen-confirm screen. Awake finds the grid and the
 * change button, then tags the panel and the button with their event names. init(card_idx_list)
 * removes every StrengthenConfirmCardPanelCtrl under the grid, repositions the grid, and adds one
 * StrengthenConfirmCardPanel prefab per card index, tagged with its list position. It then
 * repositions the grid again with sorting on.
 */
using UnityEngine;
using System.Collections.Generic;

// ================================================================================
// StrengthenConfirmMaterialPanelCtrl
// ================================================================================
/// <summary>
/// StrengthenConfirmMaterialPanelCtrl
/// </summary>
public class StrengthenConfirmMaterialPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// マテリアルアイテムprefix名
	/// </summary>
	public const string MATERIAL_ITEM_PREFIX = "StrengthenMaterialCard_";
	/// <summary>
	/// パネルのイベント名
	/// </summary>
	public const string EVENT_PANEL = "StrengthenConfirmMaterialPanelCtrl_EventPanel";
	/// <summary>
	/// カードアイコンのイベント名
	/// </summary>
	public const string EVENT_CARD_ICON = "StrengthenConfirmMaterialPanelCtrl_EventCardIcon";
	/// <summary>
	/// 変更ボタンのイベント名
	/// </summary>
	public const string EVENT_BT_CHANGE = "StrengthenConfirmMaterialPanelCtrl_EventButtonChange";
	/// <summary>
	/// ボタンオブジェクトの変更
	/// </summary>
	GameObject mChangeButtonObject;
	/// <summary>
	/// 素材カード一覧の表示Grid
	/// </summary>
	UIGrid_Ex mGrid;

	/// <summary>
	/// 毎フレーム前に１回だけ呼ばれを開始します。
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

		// GridPanelを取得
		mGrid = gameObject.GetComponentInChildren<UIGrid_Ex> ();

		// The change button is found by name and tagged with index 0; the panel itself uses the
		// same index under EVENT_PANEL.
		mChangeButtonObject = Util.findChildRecursion( transform, "bt_change_material" );
		Util.setCtrlObjectParam( gameObject, 0, EVENT_PANEL );
		Util.setCtrlObjectParam( mChangeButtonObject, 0, EVENT_BT_CHANGE );
	}

	/// <summary>
	/// パネル情報を初期化する
	/// </summary>
	/// <param name="card_idx_list">表示するカードIDXリスト</param>
	public void init(List<long> card_idx_list)
	{
		DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		// The components are copied into a list before any are destroyed, so removing objects does
		// not affect the loop below.
		var card_ctrl_list = new List<StrengthenConfirmCardPanelCtrl>(mGrid.gameObject.GetComponentsInChildren<StrengthenConfirmCardPanelCtrl>());

		foreach (var cardCtrl in card_ctrl_list)
		{
			NGUITools.Destroy( cardCtrl.gameObject );
		}

		// Repositioning after the clear lets the grid drop its old cells before the new ones are
		// added.
		mGrid.Reposition ();

		// A null list is treated as empty: the loop stops at once and the grid is left empty.
		for (var i = 0; card_idx_list != null && i < card_idx_list.Count; ++i)
		{
			CardBag card_bag = data_frame.getBagCard(card_idx_list[i]);

			GameObject prefab = Resources.Load (StrengthenConfirmCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject instance = NGUITools.AddChild (mGrid.gameObject, prefab);
			// The name carries a two-digit index, e.g. i = 3 gives "<prefab name>_03", so names
			// compare as strings in the same order as i up to 99.
			instance.name = string.Format("{0}_{1:00}", prefab.name, i);
			// The list position i becomes the control's int value, so a tap on an icon reports
			// which material it was.
			Util.setCtrlObjectParam (instance, i, EVENT_CARD_ICON);
			StrengthenConfirmCardPanelCtrl cardIconCtrl = instance.GetComponent<StrengthenConfirmCardPanelCtrl>();
			cardIconCtrl.init(card_bag);
		}

		// グリッドの再配置
		mGrid.sorted = true;
		// The second reposition lays out the newly added icons with sorting enabled.
		mGrid.Reposition ();
	}
}
