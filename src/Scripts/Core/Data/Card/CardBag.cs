/*
 * Holds one owned card, adding the owned-card index card_idx to the level, attack and other values
 * that CardBase binds, and sorts lists of such cards. sortBagCardList first orders a list by
 * card_idx and then re-sorts it with a comparer chosen by SortDialog.SORT_TYPE. The private
 * comparers look up card master rows by item_id through the DataFrameCtrl singleton. On a tie in
 * their main key, most of them fall back to CompareRarityHigh, which breaks rarity ties by
 * item_id, so card master data must be loaded before sorting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MsgPack;

/// <summary>
/// カードバック
/// </summary>
[System.Serializable]
public class CardBag : CardBase
{
	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CardBag(IDictionary json_dic) : base(json_dic)
	{
		// The base constructor has already bound the CardBase fields from the same dictionary, so
		// only card_idx is read here.
		bind(json_dic);
	}

	public CardBag(CardBag card_bag) : base(card_bag)
	{
		// The base copy constructor copies the inherited fields, so only card_idx is copied here.
		card_idx = card_bag.card_idx;
	}
	#endregion

	#region パブリック変数
	public long card_idx { get; private set; }		// 所持カードインデックス
	#endregion

	#region privateメソッド
	// 実データバインド
	private void bind(IDictionary json_dic)
	{
		if (json_dic == null)
		{
			return;
		}

		// json_dic must be a Dictionary<string, object>; any other IDictionary gives null here,
		// and the loop then throws.
		Dictionary<string, object> tmp_dic = json_dic as Dictionary<string, object>;

		foreach (KeyValuePair<string, object> data in tmp_dic)
		{
			switch (data.Key)
			{
			case "card_idx":
				// The value is parsed from its string form, so numeric and string values both
				// work; text that is not a number throws FormatException. All keys other than
				// card_idx are ignored here.
				card_idx = long.Parse(data.Value.ToString());
				break;
			}
		}
	}
	#endregion

	#region パブリックメソッド
	public override string dump(bool output)
	{
		string ret_txt = "";

		ret_txt = base.dump(false);

		return ret_txt;
	}


	/// <summary>
	/// 所持カードをソート
	/// </summary>
	/// <param name="card_list">所持カードリスト</param>
	/// <param name="sort_type">ソートタイプ</param>
	public static List<CardBag> sortBagCardList(List<CardBag> card_list, SortDialog.SORT_TYPE sort_type)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		// The baseline order compares card_idx as text, so it is lexicographic: 10 sorts before 9.
		// Sorting happens in place, and the same list instance is returned.
		card_list.Sort(delegate(CardBag x, CardBag y)
		{
			return x.card_idx.ToString().CompareTo(y.card_idx.ToString());
		});

		switch (sort_type)
		{
		// NONE keeps the card_idx order from the first sort.
		case SortDialog.SORT_TYPE.NONE:
			break;
		case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:
			// Sorts by level, highest first: x at level 30 and y at level 20 returns -10, so x
			// comes first. Equal levels fall back to rarity.
			card_list.Sort(delegate(CardBag x, CardBag y)
			{
				if (x.level == y.level) return CompareRarityHigh(x, y);
				return y.level - x.level;
			});
			break;
		case SortDialog.SORT_TYPE.ATTACK_HIGH:
			card_list.Sort(delegate(CardBag x, CardBag y)
			{
				if (x.attack == y.attack) return CompareRarityHigh(x, y);
				return y.attack - x.attack;
			});
			break;
		case SortDialog.SORT_TYPE.RARITY_HIGH:
			card_list.Sort(CompareRarityHigh);
			break;
		case SortDialog.SORT_TYPE.COST_HIGH:
			card_list.Sort(CompareCostHigh);
			break;
		// TYPE_LOW uses CompareTypeHigh, which orders racer_type by ascending enum value.
		case SortDialog.SORT_TYPE.TYPE_LOW:
			card_list.Sort(CompareTypeHigh);
			break;
		case SortDialog.SORT_TYPE.SCHOOL_HIGH:
			card_list.Sort(CompareSchoolTypeHigh);
			break;
		case SortDialog.SORT_TYPE.ALL_PARAM_HIGH:
			card_list.Sort(delegate(CardBag x, CardBag y)
			{
				if (x.attack == y.attack) return CompareRarityHigh(x, y);
				return y.attack - x.attack;
			});
			break;
		case SortDialog.SORT_TYPE.SPRINTER_HIGH:
			card_list.Sort(CompareSprinterHigh);
			break;
		case SortDialog.SORT_TYPE.CLIMBER_HIGH:
			card_list.Sort(CompareClimberHigh);
			break;
		case SortDialog.SORT_TYPE.ALLROUNDER_HIGH:
			card_list.Sort(CompareAllrounderHigh);
			break;
		}

		return card_list;
	}

	// オールラウンダー優先
	private static int CompareAllrounderHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		// Cards whose master racer_type is ALLROUNDER go ahead of all others. Within the same
		// group, higher attack comes first, then rarity.
		MstItemCard a = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_bag_a.item_id);
		MstItemCard b = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(card_bag_b.item_id);

		if (a.racer_type != MstItemCard.RACER_TYPE.ALLROUNDER && b.racer_type == MstItemCard.RACER_TYPE.ALLROUNDER) return 1;
		if (a.racer_type == MstItemCard.RACER_TYPE.ALLROUNDER && b.racer_type != MstItemCard.RACER_TYPE.ALLROUNDER) return -1;

		if (card_bag_a.attack == card_bag_b.attack) return CompareRarityHigh(card_bag_a, card_bag_b);
		return card_bag_b.attack - card_bag_a.attack;
	}

	// クライマー優先
	private static int CompareClimberHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		MstItemCard a = gMgr.mstItemCardAll.getData(card_bag_a.item_id);
		MstItemCard b = gMgr.mstItemCardAll.getData(card_bag_b.item_id);

		// Same scheme as CompareAllrounderHigh, with CLIMBER as the preferred racer_type.
		if (a.racer_type != MstItemCard.RACER_TYPE.CLIMBER && b.racer_type == MstItemCard.RACER_TYPE.CLIMBER) return 1;
		if (a.racer_type == MstItemCard.RACER_TYPE.CLIMBER && b.racer_type != MstItemCard.RACER_TYPE.CLIMBER) return -1;

		if (card_bag_a.attack == card_bag_b.attack) return CompareRarityHigh(card_bag_a, card_bag_b);
		return card_bag_b.attack - card_bag_a.attack;
	}

	// スプリンター優先
	private static int CompareSprinterHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		MstItemCard a = gMgr.mstItemCardAll.getData(card_bag_a.item_id);
		MstItemCard b = gMgr.mstItemCardAll.getData(card_bag_b.item_id);

		// Cards whose racer_type equals 0 go first. After that, cards sort by attack, highest
		// first, then by rarity.
		if (a.racer_type != 0 && b.racer_type == 0) return 1;
		if (a.racer_type == 0 && b.racer_type != 0) return -1;

		if (card_bag_a.attack == card_bag_b.attack) return CompareRarityHigh(card_bag_a, card_bag_b);
		return card_bag_b.attack - card_bag_a.attack;
	}

	// レア度の高い順
	private static int CompareRarityHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		int a = (int)gMgr.mstItemCardAll.getData(card_bag_a.item_id).rarity;
		int b = (int)gMgr.mstItemCardAll.getData(card_bag_b.item_id).rarity;

		// When rarity is equal, item_id sorts ascending: ids 105 and 102 return 3, so 102 comes
		// first. Otherwise higher rarity comes first.
		if (b == a) return card_bag_a.item_id - card_bag_b.item_id;
		return b - a;
	}

	// コストの高い順
	private static int CompareCostHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		int a = gMgr.mstItemCardAll.getData(card_bag_a.item_id).cost;
		int b = gMgr.mstItemCardAll.getData(card_bag_b.item_id).cost;

		// Sorts by master cost, highest first; equal costs fall back to rarity.
		if (a == b) return CompareRarityHigh(card_bag_a, card_bag_b);
		return b - a;
	}

	// タイプ優先
	private static int CompareTypeHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		MstItemCard.RACER_TYPE a = gMgr.mstItemCardAll.getData(card_bag_a.item_id).racer_type;
		MstItemCard.RACER_TYPE b = gMgr.mstItemCardAll.getData(card_bag_b.item_id).racer_type;

		if (a == b) return CompareRarityHigh(card_bag_a, card_bag_b);
		// Sorts by ascending enum value, the reverse direction of the level, attack, rarity and
		// cost comparers.
		return (int)a - (int)b;
	}

	// 学校の高い順
	private static int CompareSchoolTypeHigh(CardBag card_bag_a, CardBag card_bag_b)
	{
		DataFrameCtrl gMgr = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		MstItemCard.TEAM_TYPE a = gMgr.mstItemCardAll.getData(card_bag_a.item_id).team_type;
		MstItemCard.TEAM_TYPE b = gMgr.mstItemCardAll.getData(card_bag_b.item_id).team_type;

		if (a == b) return CompareRarityHigh(card_bag_a, card_bag_b);
		// Sorts by ascending team_type enum value; equal teams fall back to rarity.
		return (int)a - (int)b;
	}
	#endregion
}
