/*
 * Holds the card rebirth table, which createDataList rebuilds from JSON and getData searches by
 * item_id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスタデータ[カード転生一覧]
/// </summary>
public class MstItemCardRebirthAll : BaseMstData<MstItemCardRebirth>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_item_card_rebirth_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "10e18dec4d32aa14d6a82af98d99d40b";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// Each call replaces the whole list instead of merging into it, then records the new hash
		// for isValidData.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstItemCardRebirth>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="item_id">取得するデータのitem_id.</param>
	public MstItemCardRebirth getData(int item_id){
		// Duplicated item_ids resolve to the earliest row; no match gives the default value.
		MstItemCardRebirth		mst	= mDataList.Find(delegate(MstItemCardRebirth x) {
			return (x.item_id == item_id);
		});
		return mst;
	}
}
