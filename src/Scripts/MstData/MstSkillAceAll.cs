/*
 * Holds the ace skill table, which createDataList rebuilds from JSON, and getData resolves an
 * ace_skill_id to its row.
 */
using System.Collections;

/// <summary>
/// マスタデータ[必殺スキル一覧]
/// </summary>
public class MstSkillAceAll : BaseMstData<MstSkillAce>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_skill_ace_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "1137439152adf2fa59af8ad1e2bb3f9c";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstSkillAce>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="ace_skill_id">取得するデータのace_skill_id.</param>
	public MstSkillAce getData(int ace_skill_id){
		// Takes the first row with that id.
		MstSkillAce		mst	= mDataList.Find(delegate(MstSkillAce x) {
			return (x.ace_skill_id == ace_skill_id);
		});
		
		// If the found value tests false under Data's boolean conversion, the placeholder from
		// MstSkillAce.getEmptyData is returned in its place.
		if(!mst){
			mst = MstSkillAce.getEmptyData();
		}
		return mst;
	}
}
