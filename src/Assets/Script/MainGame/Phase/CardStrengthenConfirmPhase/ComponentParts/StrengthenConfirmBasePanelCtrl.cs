/*
 * Fills the strengthen-confirm panel for the base card. Awake looks up the change button and the
 * "CardPanel" child, then tags this panel and the button with their event names. Awake must
 * therefore run before init. init(card_idx) reads the bag card, its master card data and its
 * assist skill data from the DataFrameCtrl singleton. It swaps the card icon under CardPanel for a
 * fresh StrengthenConfirmCardPanel prefab, then writes the labels, the exp slider and the stamina
 * gauge. isCardLvMax records the max-level result of the last init so that callers can read it.
 */
using UnityEngine;

// ================================================================================
// StrengthenConfirmBasePanelCtrl
// ================================================================================
/// <summary>
/// StrengthenConfirmBasePanelCtrl
/// </summary>
public class StrengthenConfirmBasePanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// パネルのイベント名
	/// </summary>
	public const string EVENT_PANEL = "StrengthenConfirmBasePanelCtrl_EventPanel";
	/// <summary>
	/// 変更ボタンのイベント名
	/// </summary>
	public const string EVENT_BT_CHANGE = "StrengthenConfirmBasePanelCtrl_EventButtonChange";
	/// <summary>
	/// カードアイコンのイベント名
	/// </summary>
	public const string EVENT_CARD_ICON = "StrengthenConfirmBasePanelCtrl_EventCardIcon";

	/// <summary>
	/// ボタンオブジェクトの変更
	/// </summary>
	GameObject mChangeButtonObject;
	/// <summary>
	/// カードパネルオブジェクト
	/// </summary>
	GameObject mCardPanelObject;
	/// <summary>
	/// 強化ベースカードのレベルが最大値かどうか
	/// </summary>
	public bool isCardLvMax
	{
		get;private set;
	}

	/// <summary>
	/// 毎フレーム前に１回だけ呼ばれを開始します。
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		// Both children are found by name, so the prefab must contain "bt_change_base" and
		// "CardPanel" somewhere below this transform.
		mChangeButtonObject = Util.findChildRecursion( transform, "bt_change_base" );
		mCardPanelObject    = Util.findChildRecursion( transform, "CardPanel" );

		// The panel and its button are tagged with index 0 and their event names, which is how
		// input from them is told apart.
		Util.setCtrlObjectParam( this.gameObject, 0, EVENT_PANEL );
		Util.setCtrlObjectParam( mChangeButtonObject, 0, EVENT_BT_CHANGE );
	}

	/// <summary>
	/// パネル情報を初期化する
	/// </summary>
	/// <param name="card_idx">初期化するカードIDX</param>
	public void init(long card_idx)
	{
		DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		CardBag card_bag = data_frame.getBagCard(card_idx);
		MstItemCard card_data = data_frame.mstItemCardAll.getData( card_bag.item_id );
		MstSkillAssist assist_skill_data = data_frame.mstSkillAssistAll.getData( card_data.assist_skill_id );
		
		// カードアイコンひとまず削除
		StrengthenConfirmCardPanelCtrl cardIconCtrl = mCardPanelObject.GetComponentInChildren<StrengthenConfirmCardPanelCtrl>();
		// init expects a StrengthenConfirmCardPanelCtrl to already exist under CardPanel, and
		// destroys it before building a new one, so repeated init calls leave exactly one icon.
		NGUITools.Destroy(cardIconCtrl.gameObject);
		GameObject prefab = Resources.Load (StrengthenConfirmCardPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
		GameObject instance = NGUITools.AddChild (mCardPanelObject.gameObject, prefab);
		instance.name = prefab.name;
		// The new icon gets its own event name (index 0) so that taps on it are reported apart
		// from taps on the panel.
		Util.setCtrlObjectParam (instance, 0, EVENT_CARD_ICON);
		cardIconCtrl = instance.GetComponent<StrengthenConfirmCardPanelCtrl> ();
		cardIconCtrl.init (card_bag);

		// レベル最大値が変わって最大レベルの場合見た目を変更
		bool is_lv_max = card_bag.level == card_data.level_max;
		// Exposed publicly because the confirm flow can read whether the base card has reached its
		// level cap.
		isCardLvMax = is_lv_max;

		// 各種情報設定
		setLabel ("label_lv", (is_lv_max ? "[ffff00]" : string.Empty) + card_bag.level);
		setLabel ("label_cost", card_data.cost);
		setLabel ("label_attack", card_bag.attack);
		setLabel ("label_assist_skill_name", assist_skill_data.skill_name);
		// Cards without an assist skill show "-" instead of a skill level.
		setLabel ("label_assist_skill_lv", card_data.have_assist_skill ? card_bag.assist_skill_lv.ToString() : "-");
		// Exp is treated as a 0–100 value and clamped into the slider range, e.g. exp 45 gives
		// 0.45 and exp 130 gives 1.
		setSlider ("slider_exp", Mathf.Clamp01 ((float)card_bag.exp / 100f));

		// The gauge value is stamina divided by 10, e.g. stamina 7 gives 0.7.
		ScaleGaugeCtrl staminaGauge = gameObject.GetComponentInChildren<ScaleGaugeCtrl>();
		// NOTE: スタミナのマックスがハードコードされている
		staminaGauge.value = (float)card_bag.stamina / 10f;
	}
}
