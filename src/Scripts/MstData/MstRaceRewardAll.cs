/*
 * Holds the race reward table, which createDataList rebuilds from JSON, and getDataList returns
 * all rows for one race_id.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスタデータ[レース報酬一覧]
/// </summary>
public class MstRaceRewardAll : BaseMstData<MstRaceReward>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_race_rewawrd_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "04b2bcd3058d2c907cc3c17b8d97b672";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// Replaces the whole list before recording the hash, so isValidData matches only after the
		// rebuild succeeds.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceReward>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="race_id">取得するデータのrace_id.</param>
	public List<MstRaceReward> getDataList(int race_id){
		// The result is a new list in table order; changing it leaves the table alone, though the
		// items themselves are shared.
		var list = mDataList.FindAll(delegate(MstRaceReward x) {
			return (x.race_id == race_id);
		});
		
		if(list == null){
			list = new List<MstRaceReward>();
		}
		return list;
	}
}
