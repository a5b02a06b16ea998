/*
 * Describes one gacha offering parsed from a server dictionary: its identifiers, type, display
 * texts, play and cost settings, exchange figures and an optional list of recent play records.
 * Each key maps to one property. Strings are taken with ToString and numbers with Int32.Parse, so
 * non-numeric text under a numeric key makes the parse throw. clone returns a deep copy, and
 * getBannerFileName joins the banner prefix with filename.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cymemex.Server.Response;

[Serializable]
public class Gacha : Data
{
	/// <summary>
	/// Placed directly before filename with no separator, so the filename "a.png" gives
	/// "images_banner_a.png".
	/// </summary>
	public const string FILE_PATH = "images_banner_";	//!< バナー画像ファイルのサーバー上の所定の場所

	public enum GACHA_TYPE
	{
		FREE		= 0,	//!< 無料(フレンド遊び)
		FRIEND_POINT= 1,	//!< フレンドポイント
		PURCHASE	= 2,	//!< 有料
		TICKET		= 3,	//!< チケット
		NOTICE		= 4,	//!< 告知
	};

	public enum GACHA_PLAY_TYPE
	{
		ONE_PLAY	= 0,	//!< 単発
		MULTI_PLAY	= 1,	//!< マルチ(10連ガチャ)
	};

	public int gacha_id { get; private set; }
	public int gacha_group_id { get; private set; }
	public int retry_gacha_group_id { get; private set; }
	public GACHA_TYPE gacha_type { get; private set; }
	public string gacha_name { get; private set; }
	public string description { get; private set; }
	public string filename { get; private set; }
	public string notice { get; private set; }
	public GACHA_PLAY_TYPE play_type { get; private set; }
	public int play_cost { get; private set; }
	public int play_count { get; private set; }
	public int cost_num { get; private set; }
	public string cost_unit { get; private set; }
	public int sort_idx { get; private set; }
	public string product_id { get; private set; }
	public string exchange_item_name { get; private set; }
	public int exchange_num { get; private set; }
	public int exchange_has { get; private set; }
	public string button_name { get; private set; }
	public List<GachaRecord> play_record_list { get; private set; }

	public Gacha(
		IDictionary json_dic
	) : base(json_dic)
	{
		this.bind(json_dic);
	}

	public Gacha clone()
	{
		return Util.DeepCopyHelper.DeepCopy(this);
	}

	private void bind(
		IDictionary json_dic
	)
	{
		if(json_dic == null) return;
		// Each key overwrites one property. Keys that are absent keep their defaults; for example,
		// play_record_list stays null when the key is missing.
		foreach(KeyValuePair<string, object> kvp in (json_dic as Dictionary<string, object>)) {
			switch(kvp.Key) {
				case "gacha_id":
					gacha_id = Int32.Parse(kvp.Value.ToString());
					break;
				case "gacha_group_id":
					gacha_group_id = Int32.Parse(kvp.Value.ToString());
					break;
				case "retry_gacha_group_id":
					retry_gacha_group_id = Int32.Parse(kvp.Value.ToString());
					break;
				case "gacha_type":
					// Integers are cast to GACHA_TYPE unchecked, and only 0 to 4 match named
					// members.
					gacha_type = (GACHA_TYPE)Int32.Parse(kvp.Value.ToString());
					break;
				case "gacha_name":
					gacha_name = kvp.Value.ToString();
					break;
				case "description":
					description = kvp.Value.ToString();
					break;
				case "filename":
					filename = kvp.Value.ToString();
					break;
				case "notice":
					notice = kvp.Value.ToString();
					break;
				case "play_type":
					// Cast the same way; only 0 and 1 match named play types.
					play_type = (GACHA_PLAY_TYPE)Int32.Parse(kvp.Value.ToString());
					break;
				case "play_cost":
					play_cost = Int32.Parse(kvp.Value.ToString());
					break;
				case "play_count":
					play_count = Int32.Parse(kvp.Value.ToString());
					break;
				case "cost_num":
					cost_num = Int32.Parse(kvp.Value.ToString());
					break;
				case "cost_unit":
					cost_unit = kvp.Value.ToString();
					break;
				case "sort_idx":
					sort_idx = Int32.Parse(kvp.Value.ToString());
					break;
				case "product_id":
					product_id = kvp.Value.ToString();
					break;
				case "exchange_item_name":
					exchange_item_name = kvp.Value.ToString();
					break;
				case "exchange_num":
					exchange_num = Int32.Parse(kvp.Value.ToString());
					break;
				case "exchange_has":
					exchange_has = Int32.Parse(kvp.Value.ToString());
					break;
				case "button_name":
					button_name = kvp.Value.ToString();
					break;
				case "play_record_list":
					// A null value is skipped, which leaves play_record_list null rather than an
					// empty list.
					if(kvp.Value != null)
						play_record_list = createResponseDataList<GachaRecord>(kvp.Value as IList);
					break;
			}
		}
	}

	public string getBannerFileName()
	{
		// If filename is null, string.Format treats it as an empty string and returns only the
		// prefix.
		return string.Format("{0}{1}", FILE_PATH, filename);
	}

	public override string dump(
		bool output
	)
	{
		string str = base.dump(false);
		return str;
	}
}
