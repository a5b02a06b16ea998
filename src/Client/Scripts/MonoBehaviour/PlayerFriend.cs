/*
 * Extends the PlayerSimple data with an is_favorite flag that bind reads from the same dictionary
 * the base receives. sortList reorders a friend list in place. It first sorts by user_id, then
 * re-sorts by the key the sort type selects, using the ace card's own values or its master card
 * data from DataFrameCtrl.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerFriend : PlayerSimple
{
	
	public PlayerFriend(IDictionary json_dic) : base (json_dic)
	{
		bind(json_dic);
	}

	/// <summary>
	/// This stays false when the dictionary has no "is_favorite" key.
	/// </summary>
	public bool is_favorite { private set; get; }
	
	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
	/**
	*	コンフィグデータの設定
	*/
	private void bind (IDictionary json_dic)
	{
		foreach (string _key in json_dic.Keys) {
			
			var data = json_dic [_key];
			
			switch (_key) {
				case "is_favorite":		is_favorite		= bool.Parse (data.ToString());		break;

				default:
					break;
			}
		}
	}
	
	#endregion

	/// <summary>
	/// Sorts the caller's list in place and returns that same instance, so the argument itself is
	/// reordered. Each master-data comparison calls getData once per side, every time the comparer
	/// runs.
	/// </summary>
	public static List<PlayerFriend> sortList(List<PlayerFriend> list, SortDialog.SORT_TYPE sort_type){
		var dfc = DataFrameCtrl.Instance;

		list.Sort((x, y) =>
		          {
			// Ascending user_id is the order that remains when sort_type matches no case below.
			return x.user_id.CompareTo(y.user_id);
		}
		          );

		switch(sort_type)
		{
		case SortDialog.SORT_TYPE.FAVORITE:
			list.Sort((x, y) =>
          {
				// Puts favourites first. If x is a favourite and y is not, the result is 0 - 1 =
				// -1, so x comes before y.
				return (y.is_favorite ? 1 : 0) - (x.is_favorite ? 1 : 0);
			}
          );
			break;
		case SortDialog.SORT_TYPE.TYPE_LOW:
			list.Sort((x, y) =>
          {
				// Ascending racer_type of the ace card's master entry, so the smaller type value
				// comes first.
				return (int)dfc.mstItemCardAll.getData(x.ace_card.item_id).racer_type - (int)dfc.mstItemCardAll.getData(y.ace_card.item_id).racer_type;
			}
          );
			break;
		case SortDialog.SORT_TYPE.ATTACK_HIGH:
			list.Sort((x, y) =>
          {
				// Descending order. With x at 300 and y at 500 the result is 200, which is
				// positive, so y is placed first.
				return y.ace_card.attack - x.ace_card.attack;
			}
          );
			break;
		case SortDialog.SORT_TYPE.RARITY_HIGH:
			list.Sort((x, y) =>
          {
				return (int)dfc.mstItemCardAll.getData(y.ace_card.item_id).rarity - (int)dfc.mstItemCardAll.getData(x.ace_card.item_id).rarity;
			}
          );
			break;
		case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:
			list.Sort((x, y) =>
          {
				return y.ace_card.level - x.ace_card.level;
			}
          );
			break;
		case SortDialog.SORT_TYPE.COST_HIGH:
			list.Sort((x, y) =>
          {
				return dfc.mstItemCardAll.getData(y.ace_card.item_id).cost - dfc.mstItemCardAll.getData(x.ace_card.item_id).cost;
			}
          );
			break;
		case SortDialog.SORT_TYPE.SCHOOL_HIGH:
			list.Sort((x, y) =>
          {
				// team_type is subtracted x minus y, so this case sorts ascending, smallest first.
				return (int)dfc.mstItemCardAll.getData(x.ace_card.item_id).team_type - (int)dfc.mstItemCardAll.getData(y.ace_card.item_id).team_type;
			}
          );
			break;

		default:
			break;
		}
		
		return list;
	}


}
