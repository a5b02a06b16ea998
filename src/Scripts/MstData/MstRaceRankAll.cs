using System.Collections;

/// <summary>
/// マスタデータ[ランク公差]
/// </summary>
public class MstRaceRankAll : BaseMstData<MstRaceRank>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_race_rank_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "c6f256c5dd083ecda196733425386360";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstRaceRank>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="race_id">取得するデータのrace_id.</param>
	/// <param name="battle_point">取得するデータのbattle_point.</param>
	public MstRaceRank getData(int race_id, int battle_point){
		// FindLast takes the last match in list order, so each race's rows must be sorted by
		// ascending border_battle_point. For example, borders 0, 100 and 300 with 150 points give
		// the 100 row.
		MstRaceRank mst = mDataList.FindLast(delegate(MstRaceRank x) {
			return (x.race_id == race_id && x.border_battle_point <= battle_point);
		});

		return mst;
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="race_id">取得するデータのrace_id.</param>
	/// <param name="rank_point">レース内容で定義されているランク取得用ポイント.</param>
	public MstRaceRank.RANK getRank(int race_id, int rank_point){
		MstRaceRank mst = getData(race_id, rank_point);
		// When no row has a border at or below rank_point, for example when every border is above
		// it, the rank falls back to C.
		return mst ? mst.rank : MstRaceRank.RANK.C;
	}
}
