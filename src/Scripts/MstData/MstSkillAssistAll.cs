/*
 * Holds the assist skill table, which createDataList rebuilds from JSON, and getData resolves an
 * assist_skill_id to its row.
 */
using System.Collections;

/// <summary>
/// マスタデータ[アシストスキル一覧]
/// </summary>
public class MstSkillAssistAll : BaseMstData<MstSkillAssist>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_skill_assist_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "239dfa6db6e370acaf312a0a6f761211";

	/// <summary>
	/// リストを生成
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// The new list replaces the old one outright, before the hash is recorded.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstSkillAssist>(json_list);
		setHash(hash);
	}

	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="assist_skill_id">取得するデータのassist_skill_id.</param>
	public MstSkillAssist getData(int assist_skill_id){
		MstSkillAssist		mst	= mDataList.Find(delegate(MstSkillAssist x) {
			return (x.assist_skill_id == assist_skill_id);
		});

		// A value that tests false under Data's boolean conversion is swapped for the placeholder
		// from MstSkillAssist.getEmptyData.
		if(!mst){
			mst = MstSkillAssist.getEmptyData();
		}
		return mst;
	}
}
