/*
 * Represents a posted comment parsed from a server dictionary: its number, the posting player, the
 * text and a posting date stored as a long. The static sortList reorders a comment list in place
 * by attributes of each poster's ace card and returns the same list. Several sort types read the
 * card's master record through DataFrameCtrl.Instance, so that master data must be available
 * before sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class  Comment : Data
{
	public int comment_idx {get; private set;}	//!< コメント番号
	public PlayerSimple  player {get; private set;}	//!< プレイヤー情報
	public string text {get; private set;}	//!< 内容
	public long comdate {get; private set;}	//!< 投稿された日付
	
	public Comment(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	public Comment clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		// Keys must match exactly. Unknown keys are skipped, and a key that is absent leaves its
		// default, such as a null player.
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "comment_idx":
					comment_idx = Int32.Parse(kvp.Value.ToString());
					break;
				case "player":
					player = new PlayerSimple(kvp.Value as IDictionary);
					break;
				case "text":
					text = kvp.Value.ToString();
					break;
				case "comdate":
					comdate = Int64.Parse(kvp.Value.ToString());
					break;
			}
		}
	}

	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}

	public static List<Comment> sortList(List<Comment> comment_list, SortDialog.SORT_TYPE sort_type)
	{
		DataFrameCtrl dfc = DataFrameCtrl.Instance;

		switch(sort_type)
		{
			case SortDialog.SORT_TYPE.TYPE_LOW:// タイプ昇順
				// Ascending by the numeric racer_type of the master record, so type 0 comes before
				// type 2.
				comment_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).racer_type - (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).racer_type );
				break;
			
			case SortDialog.SORT_TYPE.ATTACK_HIGH:// 攻撃力降順
				// Descending by ace attack, because y is subtracted from first.
				comment_list.Sort( (x, y) => y.player.ace_card.attack - x.player.ace_card.attack );
				break;
			
			case SortDialog.SORT_TYPE.RARITY_HIGH:// レアリティー降順
				// The operands are swapped compared with the type sort, so higher rarity values
				// come first.
				comment_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).rarity - (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).rarity );
				break;
			
			case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:// カードレベル降順
				comment_list.Sort( (x, y) => y.player.ace_card.level - x.player.ace_card.level );
				break;
			
			case SortDialog.SORT_TYPE.COST_HIGH:
				// Descending by the master cost of the ace card.
				comment_list.Sort( (x, y) => dfc.mstItemCardAll.getData(y.player.ace_card.item_id).cost - dfc.mstItemCardAll.getData(x.player.ace_card.item_id).cost );
				break;
			
			case SortDialog.SORT_TYPE.SCHOOL_HIGH:// 学校範囲別昇順
				// Ascending by the numeric team_type of the ace card's master record.
				comment_list.Sort( (x, y) => (int)dfc.mstItemCardAll.getData(x.player.ace_card.item_id).team_type - (int)dfc.mstItemCardAll.getData(y.player.ace_card.item_id).team_type );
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

		return comment_list;
	}
}
