using System.Collections;
using System.Collections.Generic;

/// <summary>
/// マスタデータ[アイテム一覧]
/// </summary>
public class MstItemAll : BaseMstData<MstItem>
{
	/// <summary>保存キー</summary>
	public const string SAVE_HASH_KEY	= "mst_item_hash";
	/// <summary>保存ファイル名</summary>
	public const string SAVE_FILE_NAME	= "afc611ea368f8512fae3d0b928767d6d";
	
	/// <summary>
	/// リストを生成 
	/// </summary>
	/// <param name="hash">ハッシュ値.</param>
	/// <param name="json_list">jsonから生成したリスト.</param>
	public override void createDataList(string hash, IList json_list){
		// The list is built before either field changes. If building throws, the old list and its
		// hash stay as a matching pair.
		mDataList = Cymemex.Server.Response.Data.createResponseDataList<MstItem>(json_list);
		setHash(hash);
	}
	
	/// <summary>
	/// 指定したデータを取得する
	/// </summary>
	/// <returns>指定したデータ</returns>
	/// <param name="item_id">取得するデータのitem_id.</param>
	public MstItem getData(int item_id){
		// Linear search that returns null when no row has item_id. If ids repeat, the first row
		// wins.
		MstItem		mst	= mDataList.Find(delegate(MstItem x) {
			return (x.item_id == item_id);
		});
		return mst;
	}
}
