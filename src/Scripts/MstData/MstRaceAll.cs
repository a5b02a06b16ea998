using System.Collections;

/// <summary>
/// マスタデータ[レース一覧]
/// </summary>
public class MstRaceAll : BaseMstData<MstRace>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_race_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "ed08b6682778611f1e39d2f41fd19728";
	
	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// The list is assigned before the hash. A throw while building keeps the earlier pair
		// intact.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRace>(json_list);
		setHash(hash);
	}
	
	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="race_id">取得するデータのrace_id.</param>
	public MstRace getData(int race_id){
		// Returns null when no row has race_id. With duplicates, the first row is returned.
		MstRace		mst	= mDataList.Find(delegate(MstRace x) {
			return (x.race_id == race_id);
		});
		return mst;
	}
}
