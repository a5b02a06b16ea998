/*
 * Holds the card evolution table, which createDataList rebuilds from JSON and getData searches by
 * item_id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスタデータ[カード進化一覧]
/// </summary>
public class MstItemCardEvolutionAll : BaseMstData<MstItemCardEvolution>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_item_card_evolustion_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "dbaaf752193bff7238a32bf3336a69ad";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// The hash is recorded only after the list is built, so if building throws, the old list
		// and hash both stay.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstItemCardEvolution>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="item_id">取得するデータのitem_id.</param>
	public MstItemCardEvolution getData(int item_id){
		// Returns the first row with that item_id, or default when none matches.
		MstItemCardEvolution		mst	= mDataList.Find(delegate(MstItemCardEvolution x) {
			return (x.item_id == item_id);
		});
		return mst;
	}
}
