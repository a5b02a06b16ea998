/*
 * Represents one card evolution master row parsed from a JSON dictionary. A row holds the source
 * card item_id, the result_item_id it turns into, and five numbered material slots, each an item
 * id paired with a required count. The constructor hands the dictionary to the base class, and
 * bind then copies every known key into a property with a private setter. getEmptyData returns a
 * placeholder row with id -1 for the card, the result and every material slot, and a count of 0
 * for each slot.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

// カード進化のマスターデータ格納クラス
public class MstItemCardEvolution : Cymemex.Server.Response.Data
{
	public MstItemCardEvolution( IDictionary json_dic ) : base( json_dic ) 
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

	// 素材個数
	public int material_num1 {
		get;
		private set;
	}

	// 素材アイテムID
	public int material_item_id2 {
		get;
		private set;
	}

	// 素材個数
	public int material_num2 {
		get;
		private set;
	}

	// 素材アイテムID
	public int material_item_id3 {
		get;
		private set;
	}

	// 素材個数
	public int material_num3 {
		get;
		private set;
	}

	// 素材アイテムID
	public int material_item_id4 {
		get;
		private set;
	}

	// 素材個数
	public int material_num4 {
		get;
		private set;
	}

	// 素材アイテムID
	public int material_item_id5 {
		get;
		private set;
	}

	// 素材個数
	public int material_num5 {
		get;
		private set;
	}
	
	private void bind( IDictionary json_dic )
	{
		// Each slot's id and count are separate keys, matched independently, so a row can fill any
		// subset of the five slots. Keys that are not listed are ignored, a missing key leaves its
		// property at 0, and a value that is not numeric makes int.Parse throw.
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
			case "material_num1":
				this.material_num1 = int.Parse( value.ToString() );
				break;
			case "material_item_id2":
				this.material_item_id2 = int.Parse( value.ToString() );
				break;
			case "material_num2":
				this.material_num2 = int.Parse( value.ToString() );
				break;
			case "material_item_id3":
				this.material_item_id3 = int.Parse( value.ToString() );
				break;
			case "material_num3":
				this.material_num3 = int.Parse( value.ToString() );
				break;
			case "material_item_id4":
				this.material_item_id4 = int.Parse( value.ToString() );
				break;
			case "material_num4":
				this.material_num4 = int.Parse( value.ToString() );
				break;
			case "material_item_id5":
				this.material_item_id5 = int.Parse( value.ToString() );
				break;
			case "material_num5":
				this.material_num5 = int.Parse( value.ToString() );
				break;
			}
		}
	}

	// 空のデータを作成する
	public static MstItemCardEvolution getEmptyData()
	{
		// With an empty dictionary, bind sets nothing, and the initializer then fills in -1 for
		// every id and 0 for every count; it can use the private setters because it runs inside
		// this class.
		return new MstItemCardEvolution( new Dictionary<string, object>() ){
			item_id = -1,
			result_item_id = -1,
			material_item_id1 = -1,
			material_num1 = 0,
			material_item_id2 = -1,
			material_num2 = 0,
			material_item_id3 = -1,
			material_num3 = 0,
			material_item_id4 = -1,
			material_num4 = 0,
			material_item_id5 = -1,
			material_num5 = 0,
		};
	}
}
