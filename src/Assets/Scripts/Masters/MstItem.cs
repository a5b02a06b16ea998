/*
 * Represents one item master row built from a JSON dictionary, plus static helpers that turn a
 * base filename into image names with a size prefix. The constructor passes the dictionary to the
 * base class, and bind then copies the known keys into properties with private setters.
 * getEmptyData builds a placeholder row whose id is -1. The ITEM_TYPE and FILENAME_TYPE enums give
 * the numeric codes that bind and the name helpers use.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

// アイテムのマスターデータ格納クラス
public class MstItem : Cymemex.Server.Response.Data
{
	public MstItem( IDictionary json_dic ) : base( json_dic ) 
	{
		bind(json_dic);
	}

	// アイテムID
	public int item_id {
		get;
		private set;
	}

	// アイテム名
	public string item_name {
		get;
		private set;
	}

	// アイテムタイプ
	public ITEM_TYPE item_type {
		get;
		private set;
	}

	// 最大保持数
	public int num_max 
	{
		get;
		private set;
	}

	// アイテム説明
	public string description {
		get;
		private set;
	}

	// ファイル名
	public string filename {
		get;
		private set;
	}

	public const string filename_off_card_s = "images_card_s_noimg";

	public enum FILENAME_TYPE
	{
		LL = 0,
		L,
		LM,
		M,
		S,
	}

	/// <summary>
	/// Each of these getters passes the type written in it, together with this item's filename, to
	/// MstItemCard.getCardFileName.
	/// </summary>
	public string filename_card_ll {
		get {
			return MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.L, filename );
		}
	}
	public string filename_card_l {
		get {
			return MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.L, filename );
		}
	}
	public string filename_card_lm {
		get {
			return MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.L, filename );
		}
	}
	public string filename_card_m {
		get {
			return MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.M, filename );
		}
	}
	public string filename_card_s {
		get {
			return MstItemCard.getCardFileName( MstItem.FILENAME_TYPE.S, filename );
		}
	}

	/// <summary>
	/// Item image names come from getItemFileName applied to the base filename; for example, M with
	/// "1001" gives "images_card_m_1001".
	/// </summary>
	public string filename_item_m {
		get {
			return getItemFileName( MstItem.FILENAME_TYPE.M, filename );
		}
	}

	public string filename_item_s {
		get {
			return getItemFileName( MstItem.FILENAME_TYPE.S, filename );
		}
	}
	private void bind( IDictionary json_dic )
	{
		// Keys that are not listed below are ignored, and a missing key leaves its property at the
		// default value. Numbers are parsed from ToString, so both numeric and string JSON values
		// work, while a value that is not numeric makes int.Parse throw.
		foreach( string key in json_dic.Keys ){
			object value = json_dic[key];
			switch(key)
			{
			case "item_id":
				this.item_id = int.Parse( value.ToString() );
				break;
			case "item_name":
				this.item_name = value.ToString();
				break;
			case "item_type":
				// The parsed int is cast to ITEM_TYPE without a range check, so an unknown code is
				// kept as an unnamed enum value.
				this.item_type = (MstItem.ITEM_TYPE)int.Parse( value.ToString() );
				break;
			case "num_max":
				this.num_max = int.Parse( value.ToString() );
				break;
			case "description":
				this.description = value.ToString();
				break;
			case "filename":
				this.filename = value.ToString();
				break;
			}
		}
	}

	// アイテム画像のファイル名を取得
	public static string getItemFileName( MstItem.FILENAME_TYPE _filename_type, string filename ){
		// Each size gets its own prefix; a type outside the five cases returns filename unchanged.
		switch( _filename_type )
		{
		case MstItem.FILENAME_TYPE.LL:
			filename = string.Format("images_card_ll_{0}", filename );
			break;
		case MstItem.FILENAME_TYPE.L:
			filename = string.Format("images_card_l_{0}", filename );
			break;
		case MstItem.FILENAME_TYPE.LM:
			filename = string.Format("images_card_lm_{0}", filename );
			break;
		case MstItem.FILENAME_TYPE.M:
			filename = string.Format("images_card_m_{0}", filename );
			break;
		case MstItem.FILENAME_TYPE.S:
			filename = string.Format("images_card_s_{0}", filename );
			break;
		}
		return filename;
	}

	// 空のデータを作成する
	public static MstItem getEmptyData()
	{
		// With an empty dictionary, bind sets nothing, and the initializer then fills in the
		// placeholders; it can use the private setters because it runs inside this class.
		return new MstItem( new Dictionary<string, object>() ){
			item_id = -1,
			item_name = string.Empty,
			item_type = MstItem.ITEM_TYPE.CARD,
			num_max = 0,
			description = string.Empty,
			filename = string.Empty,
		};
	}
	
	// アイテムタイプ
	public enum ITEM_TYPE
	{
		/// <summary>
		/// Codes start at 0 and follow declaration order, and bind casts the parsed integer
		/// directly to these values.
		/// </summary>
		CARD = 0,			// カード
		YOWAMUSHI_TICKET,	// よわむしチケット
		RACE_CONTINUE,		// レースのコンティニューチケット
		RACE_POINT_RECOVER,	// レースのポイント回復アイテム
		EXPAND_BAG,			// カードバック拡張
		GACHA,				// ガチャ
	}
}
