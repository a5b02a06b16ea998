/*
 * Represents one card rebirth master row linking a card item_id to its result_item_id and a single
 * material item id, parsed from a JSON dictionary by bind; getEmptyData returns a row with all
 * three ids set to -1.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

// カード生まれ変わりのマスターデータ格納クラス
public class MstItemCardRebirth : Cymemex.Server.Response.Data
{
	public MstItemCardRebirth( IDictionary json_dic ) : base( json_dic ) 
	{
		bind(json_dic);
	}

	// カードID
	public int item_id {
		get;
		private set;
	}

	// 結果アイテムID
	public int result_item_id {
		get;
		private set;
	}

	// 素材アイテムID
	public int material_item_id1 {
		get;
		private set;
	}
	
	private void bind( IDictionary json_dic )
	{
		// Only these three keys are read, others are ignored, and a missing key leaves its id at
		// 0.
		foreach( string key in json_dic.Keys ){
			object value = json_dic[key];
			switch(key)
			{
			case "item_id":
				this.item_id = int.Parse( value.ToString() );
				break;
			case "result_item_id":
				this.result_item_id = int.Parse( value.ToString() );
				break;
			case "material_item_id1":
				this.material_item_id1 = int.Parse( value.ToString() );
				break;
			}
		}
	}

	// 空のデータを作成する
	public static MstItemCardRebirth getEmptyData()
	{
		return new MstItemCardRebirth( new Dictionary<string, object>() ){
			item_id = -1,
			result_item_id = -1,
			material_item_id1 = -1,
		};
	}
}
