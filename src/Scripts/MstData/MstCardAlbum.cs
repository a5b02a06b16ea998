/*
 * Maps album rows (idx, item_id) from JSON and sorts lists of them. Every sort key except idx
 * comes from the card master entry that DataFrameCtrl looks up by item_id. sortList first orders
 * by idx, then sorts again with the comparator chosen by sort type. Most of these comparators
 * break ties by rarity, highest first.
 */
using System.Collections;
using System.Collections.Generic;

using SortUtil = SortDialog;

public class MstCardAlbum : Cymemex.Server.Response.Data
{
	public MstCardAlbum(IDictionary json_dic) : base(json_dic)
	{
		bind(json_dic);
	}
	
	public int idx { get; private set; }
	public int item_id { get; private set; }

	void bind(IDictionary json_dic)
	{
		foreach(string key in json_dic.Keys) {
			var val = json_dic[key];
			switch(key) {
			case "idx":					idx					= int.Parse(val.ToString());break;
			case "item_id":				item_id				= int.Parse(val.ToString());break;
			}
		}
	}

	/// <summary>
	/// Falls back to MstItemCard.getEmptyData when the lookup result tests false, so comparators
	/// still get an object to read stats from.
	/// </summary>
	private MstItemCard getMstItemCard(){
		var mst_item_card = DataFrameCtrl.Instance.mstItemCardAll.getData(item_id);
		if(!mst_item_card){
			mst_item_card = MstItemCard.getEmptyData();
		}
		return mst_item_card;
	}

	/// <summary>
	/// Sorts the given list in place and returns that same list, not a copy.
	/// </summary>
	public static List<MstCardAlbum> sortList(List<MstCardAlbum> album_list, SortUtil.SORT_TYPE sort_type){
		album_list.Sort((x, y) => {
			return x.idx - y.idx;
		});

		switch (sort_type) {
		// NONE keeps the ascending idx order from the first sort.
		case SortUtil.SORT_TYPE.NONE:
			break;
		case SortUtil.SORT_TYPE.ATTACK_HIGH:
			// Attack descending: attacks 300 and 500 give 500 - 300 = 200, which is positive, so
			// the 500 card sorts first; equal attacks fall back to rarity.
			album_list.Sort((x, y) => {
				return x.getMstItemCard().attack == y.getMstItemCard().attack?CompareRarityHigh(x, y):y.getMstItemCard().attack - x.getMstItemCard().attack;
			});
			break;
		case SortUtil.SORT_TYPE.RARITY_HIGH:
			album_list.Sort(CompareRarityHigh);
			break;
		case SortUtil.SORT_TYPE.COST_HIGH:
			album_list.Sort(CompareCostHigh);
			break;
		case SortUtil.SORT_TYPE.TYPE_LOW:
			album_list.Sort(CompareTypeHigh);
			break;
		case SortUtil.SORT_TYPE.SCHOOL_HIGH:
			album_list.Sort(CompareSchoolTypeHigh);
			break;
		}
		return album_list;
	}

	private static int CompareRarityHigh(MstCardAlbum album_card_a,  MstCardAlbum album_card_b){
		return (int)(album_card_b.getMstItemCard().rarity) - (int)(album_card_a.getMstItemCard().rarity);
	}

	private static int CompareCostHigh(MstCardAlbum album_card_a,  MstCardAlbum album_card_b){
		int card_a_cost = album_card_a.getMstItemCard().cost;
		int card_b_cost = album_card_b.getMstItemCard().cost;
		
		if (card_a_cost == card_b_cost) {
			return CompareRarityHigh (album_card_a, album_card_b);
		} else {
			// Costs 3 and 5 return 5 - 3 = 2, which puts the cost-5 card first.
			return card_b_cost - card_a_cost;
		}
	}

	private static int CompareTypeHigh(MstCardAlbum album_card_a,  MstCardAlbum album_card_b){
		MstItemCard.RACER_TYPE card_a_type = album_card_a.getMstItemCard().racer_type;
		MstItemCard.RACER_TYPE card_b_type = album_card_b.getMstItemCard().racer_type;

		if(card_a_type == card_b_type){
			return CompareRarityHigh(album_card_a, album_card_b);
		}else{
			// Ascending by racer type enum value, lowest first; ties go to rarity.
			return (int)(card_a_type) - (int)(card_b_type); 
		}
	}
	
	private static int CompareSchoolTypeHigh(MstCardAlbum album_card_a,  MstCardAlbum album_card_b){
		MstItemCard.TEAM_TYPE card_a_type = album_card_a.getMstItemCard().team_type;
		MstItemCard.TEAM_TYPE card_b_type = album_card_b.getMstItemCard().team_type;

		if(card_a_type == card_b_type){
			return CompareRarityHigh(album_card_a, album_card_b);
		}else{
			return (int)(card_a_type) - (int)(card_b_type); 
		}
	}
}
