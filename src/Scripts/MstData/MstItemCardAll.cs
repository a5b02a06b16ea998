/*
 * Holds the card master table: createDataList rebuilds it from JSON and records the hash, and
 * getData finds a card by item_id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスタデータ[カード一覧]
/// </summary>
public class MstItemCardAll : BaseMstData<MstItemCard>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_item_card_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "f726f1f5fcff7d8fba0d0d35bb3acfec";

	public int cardListCount{
		get{ 
			return mDataList.Count;
		}
	}

	/// <summary>
	/// Returns the live list, so edits made through it change the table; a reference taken before
	/// createDataList still points at the old list.
	/// </summary>
	public List<MstItemCard> cardList{
		get{ 
			return mDataList;
		}
	}

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstItemCard>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="item_id">取得するデータのitem_id.</param>
	public MstItemCard getData(int item_id){
		// Linear search that returns the first match, or default when nothing matches.
		MstItemCard		mst	= mDataList.Find(delegate(MstItemCard x) {
			return (x.item_id == item_id);
		});
		return mst;
	}
}
