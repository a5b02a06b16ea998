/*
 * Holds the boss rare-reward table: createDataList rebuilds it from JSON and records the hash, and
 * getDataList collects every row for one race_id.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;


/// <summary>
/// マスタデータ[レースボスレア報酬一覧]
/// </summary>
public class MstRaceBossRareRewardAll : BaseMstData<MstRaceBossRareReward>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_race_boss_rare_rewawrd_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "94c56c25d72152e81042d0b59fe69492";
	
	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// Data here is Cymemex.Server.Response.Data, reached through the using directive.
		mDataList = Data.createResponseDataList<MstRaceBossRareReward>(json_list);
		setHash(hash);
	}
	
	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="race_id">取得するデータのrace_id.</param>
	public List<MstRaceBossRareReward> getDataList(int race_id){
		// FindAll returns a new list in table order, empty when no row matches the race.
		var list = mDataList.FindAll(delegate(MstRaceBossRareReward x) {
			return (x.race_id == race_id);
		});
		
		if(list == null){
			list = new List<MstRaceBossRareReward>();
		}
		return list;
	}
}
