/*
 * Shows the cost and material count for a planned strengthen, and decides whether it may start.
 * init reads the base card and its master data. It treats a null material list as empty, computes
 * the cost from the base level and the material count, and compares the cost with the player's
 * money. When a warning message is chosen, the start button is hidden and the warning is shown;
 * otherwise the button shows and the warning is made transparent.
 */
using UnityEngine;
using System.Collections.Generic;

// ================================================================================
// StrengthenConfirmInfoPanelCtrl
// ================================================================================
/// <summary>
/// StrengthenConfirmInfoPanelCtrl
/// </summary>
public class StrengthenConfirmInfoPanelCtrl : WidgetCollectionCtrl
{
	/// <summary>
	/// 強化追加実行ボタンのイベント名
	/// </summary>
	public const string EVENT_BT_START = "StrengthenConfirmInfoPanelCtrl_EventButtonStart";

	/// <summary>
	/// 強化追加実行ボタンオブジェクト
	/// </summary>
	GameObject mStartButtonObject;

	/// <summary>
	/// 毎フレーム前に１回だけ呼ばれを開始します。
	/// コンポーネントが有効になった時に呼ばれます。
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();

		// The start button is tagged with index 0 so that its press is reported under
		// EVENT_BT_START.
		mStartButtonObject = Util.findChildRecursion( transform, "bt_start" );
		Util.setCtrlObjectParam( mStartButtonObject, 0, EVENT_BT_START );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="base_card_idx">初期化したいベースカード情報</param>
	/// <param name="material_card_idx_list">設定するカードリスト</param>
	public void init(long base_card_idx, List<long> material_card_idx_list)
	{
		CardBag card_bag = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(base_card_idx);
		MstItemCard base_card_data = card_bag.getMstItemCard();
		MstSkillAssist assist_skill = card_bag.getMstSkillAssist();

		if (material_card_idx_list == null)
		{
			// A null list is replaced so that the count checks below see 0 and the "no materials
			// selected" warning is shown.
			material_card_idx_list = new List<long>();
		}

		// The cost depends only on the base card's level and the number of materials, not on which
		// cards they are.
		int cost = MstItemCard.getStrengthenCost(card_bag.level, material_card_idx_list.Count );

		bool isLevelMax = card_bag.level == base_card_data.level_max;
		bool isAssistMax = card_bag.assist_skill_lv == assist_skill.assist_skill_lv_max;
		bool have_item = material_card_idx_list.Count > 0;
		bool have_money = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money >= cost;

		// The cost is shown negated as a spend, e.g. a cost of 300 displays "-300".
		setLabel ("label_use_money", string.Format("{0}", -cost ));
		setLabel ("label_material_cnt", string.Format("{0}", material_card_idx_list.Count ));

		// 警告表示
		string message = string.Empty;
		// Warnings are checked in priority order. A card at both max level and max assist skill
		// level is blocked first, then a missing material, then a lack of money, so only one
		// message shows.
		if (isLevelMax && isAssistMax)
		{
			message = "これ以上強化することはできません";
		}
		else if (!have_item)
		{
			message = "素材が選択されていません";
		}
		else if (!have_money)
		{
			message = "強化Ptが不足しています\nカード売却で強化Ptを入手しましょう";
		}

		// The start button is found again by name and is active only when no warning was chosen.
		NGUITools.SetActive( Util.findChildRecursion( transform, "bt_start" ), string.IsNullOrEmpty(message) );
		// The warning label is faded through its WidgetColorCtrl alpha rather than deactivated, so
		// the label stays in the layout.
		getLabel ("label_warning_msg").GetComponent<WidgetColorCtrl> ().alpha = string.IsNullOrEmpty(message) ? 0f : 1f;
		setLabel ("label_warning_msg", message);
	}
}
