/*
 * Represents a pending friend request parsed from a server dictionary: the requesting player, a
 * request date stored as a long and a message. The static sortList reorders a request list in
 * place by the requester's ace card and returns the same list. Several sort types read the card's
 * master record through DataFrameCtrl.Instance, so that master data must be loaded before sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class  FriendRequest : Data
{
	public PlayerSimple  player {get; private set;}	//!< プレイヤー情報
	public long reqdate {get; private set;}	//!< 依頼された日付
	public string text {get; private set;}	//!< メッセージ
	
	public FriendRequest(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	
	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		// Unknown keys are skipped, and a missing player key leaves player null.
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "player":
					player = new PlayerSimple(kvp.Value as IDictionary);
					break;
				case "reqdate":
					reqdate = Int64.Parse(kvp.Value.ToString());
					break;
				case "text":
					text = kvp.Value.ToString();
					break;
			}
		}
	}

	public static List<FriendRequest> sortList(List<FriendRequest> request_list, SortDialog.SORT_TYPE sort_type)
	{
		DataFrameCtrl dfc = DataFrameCtrl.Instance;

		switch(sort_type)
		{
		case SortDialog.SORT_TYPE.TYPE_LOW:// タイプ昇順
			// Ascending by racer_type: a requester whose ace is type 1 comes before one whose ace
			// is type 3.
			request_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).racer_type - (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).racer_type );
			break;
			
		case SortDialog.SORT_TYPE.ATTACK_HIGH:// 攻撃力降順
			// Descending by the ace card's attack.
			request_list.Sort( (x, y) => y.player.ace_card.attack - x.player.ace_card.attack );
			break;
			
		case SortDialog.SORT_TYPE.RARITY_HIGH:// レアリティー降順
			// Descending by rarity, because y's value comes first, so rarity 5 sorts before rarity
			// 3.
			request_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).rarity - (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).rarity );
			break;
			
		case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:// カードレベル降順
			request_list.Sort( (x, y) => y.player.ace_card.level - x.player.ace_card.level );
			break;
			
		case SortDialog.SORT_TYPE.COST_HIGH:
			// Descending by the master cost of the ace card.
			request_list.Sort( (x, y) => dfc.mstItemCardAll.getData(y.player.ace_card.item_id).cost - dfc.mstItemCardAll.getData(x.player.ace_card.item_id).cost );
			break;
			
		case SortDialog.SORT_TYPE.SCHOOL_HIGH:// 学校範囲別昇順
			// Ascending by the numeric team_type of the ace card's master record.
			request_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).team_type - (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).team_type );
			break;
			
		case SortDialog.SORT_TYPE.ALL_PARAM_HIGH:// 全部平均降順
			break;
			
		case SortDialog.SORT_TYPE.ALLROUNDER_HIGH:// オールラウンダー降順
			break;
			
		case SortDialog.SORT_TYPE.CLIMBER_HIGH:// クライマー降順
			break;
			
		case SortDialog.SORT_TYPE.SPRINTER_HIGH:// スプリンター降順
			break;
			
		case SortDialog.SORT_TYPE.NONE:// なし
			break;
		}

		return request_list;
	}

	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}
}
