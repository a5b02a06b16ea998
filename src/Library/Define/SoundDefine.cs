/// <summary>
/// サウンドの識別定義を記入
/// </summary>
public class SoundDefine
{
    // サウンドの種別
    public enum SOUND_ID
    {
        /// <summary>
        /// Values are positional: NONE is 0, BGM01 through BGM10 are 1 to 10, and SE_01 is 11.
        /// getSoundId returns these integers, so inserting or moving a member shifts every value
        /// after it.
        /// </summary>
        NONE = 0,
		BGM01,
        BGM02,
        BGM03,
        BGM04,
        BGM05,
        BGM06,
        BGM07,
        BGM08,
        BGM09,
        BGM10,
		SE_01,
		SE_02,
		SE_03,
		/// <summary>
		/// The BLANK members hold their integer slots so the members after them keep their values.
		/// In the dictionary they map to "".
		/// </summary>
		BLANK1,	// プレ稼働ブランク
		SE_05,
		BLANK2,	// プレ稼働ブランク
		BLANK3,	// プレ稼働ブランク
		SE_08,
		BLANK4,	// プレ稼働ブランク
		SE_10,
		SE_11,
		SE_12,	// ボタン押下Ａ
		SE_13,
		SE_14,
		SE_15,
		SE_16,
		BLANK5,	// プレ稼働ブランク
		SE_18,
		SE_19,
		SE_20,
		SE_21,
		BLANK7,	// プレ稼働ブランク
		SE_23,	// プレ稼働で使ってる
		BLANK8,	// プレ稼働ブランク
		SE_25,	// チャージの魂がたまる音
		SE_26,
		/// <summary>
		/// Because SE_22 sits after SE_26, its value is 37, not 32.
		/// </summary>
		SE_22,
		SE_28,
		SE_29,
		SE_30,
		SE_31,
		SE_32,
		SE_33,	// ペナルティー
		SE_34,
		SE_35,
		SE_36,
		SE_37,
		SE_38,
		SE_39,
		SE_40,	// HPゲージ減
		SE_41,
		SE_42,
		SE_43,
		BLANK9,
		BLANK10,
		SE_46,
		SE_47,
		SE_48,
		SE_49,
		SE_50,
		SE_51,
		SE_52,
		SE_53,
		SE_54,
		SE_55,
		/// <summary>
		/// SE_12_2 is appended last and has the value 66.
		/// </summary>
		SE_12_2,//ボタン押下A2
    }

	// サウンド名とサウンドIDの対応辞書
	public static readonly System.Collections.Generic.Dictionary<SOUND_ID, string> SOUND_NAME_DICTIONARY = new System.Collections.Generic.Dictionary<SOUND_ID, string>()
    {
		{ SOUND_ID.BGM01, "sounds_bgm01" },
		{ SOUND_ID.BGM02, "sounds_bgm02" },
		{ SOUND_ID.BGM03, "sounds_bgm03" },
		{ SOUND_ID.BGM04, "sounds_bgm04" },
		{ SOUND_ID.BGM05, "sounds_bgm05" },
		{ SOUND_ID.BGM06, "sounds_bgm06" },
		{ SOUND_ID.BGM07, "sounds_bgm07" },
		{ SOUND_ID.BGM08, "sounds_bgm08" },
		{ SOUND_ID.BGM09, "sounds_bgm09" },
		{ SOUND_ID.BGM10, "sounds_bgm10" },
		{ SOUND_ID.SE_01,	"sounds_se_01" },
		{ SOUND_ID.SE_02,	"sounds_se_02" },
		{ SOUND_ID.SE_03,	"sounds_se_03" },
		{ SOUND_ID.BLANK1,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_05,	"sounds_se_05" },
		{ SOUND_ID.BLANK2,	"" },	// プレ稼働ブランク
		{ SOUND_ID.BLANK3,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_08,	"sounds_se_08" },
		{ SOUND_ID.BLANK4,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_10,	"sounds_se_10" },
		{ SOUND_ID.SE_11,	"sounds_se_11" },
		{ SOUND_ID.SE_12,	"sounds_se_12" },
		{ SOUND_ID.SE_13,	"sounds_se_13" },
		{ SOUND_ID.SE_14,	"sounds_se_14" },
		{ SOUND_ID.SE_15,	"sounds_se_15" },
		{ SOUND_ID.SE_16,	"sounds_se_16" },
		{ SOUND_ID.BLANK5,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_18,	"sounds_se_18" },
		{ SOUND_ID.SE_19,	"sounds_se_19" },
		{ SOUND_ID.SE_20,	"sounds_se_20" },
		{ SOUND_ID.SE_21, 	"sounds_se_21" },
		{ SOUND_ID.BLANK7,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_23, 	"sounds_se_23" },	// プレ稼働で使ってる
		{ SOUND_ID.BLANK8,	"" },	// プレ稼働ブランク
		{ SOUND_ID.SE_25, 	"sounds_se_25" },	// チャージの魂がたまる音
		{ SOUND_ID.SE_26, 	"sounds_se_26"},
		{ SOUND_ID.SE_22, 	"sounds_se_22"},
		{ SOUND_ID.SE_28, 	"sounds_se_28"},
		{ SOUND_ID.SE_29, 	"sounds_se_29"},
		{ SOUND_ID.SE_30, 	"sounds_se_30"},
		{ SOUND_ID.SE_31, 	"sounds_se_31"},
		{ SOUND_ID.SE_32, 	"sounds_se_32"},
		{ SOUND_ID.SE_33, 	"sounds_se_33" },	//ペナルティー
		{ SOUND_ID.SE_34, 	"sounds_se_34"},
		{ SOUND_ID.SE_35, 	"sounds_se_35"},
		{ SOUND_ID.SE_36, 	"sounds_se_36"},
		{ SOUND_ID.SE_37, 	"sounds_se_37"},
		{ SOUND_ID.SE_38, 	"sounds_se_38"},
		{ SOUND_ID.SE_39, 	"sounds_se_39"},
		{ SOUND_ID.SE_40, 	"sounds_se_40" },	//HPゲージ減
		{ SOUND_ID.SE_41, 	"sounds_se_41" },
		{ SOUND_ID.SE_42, 	"sounds_se_42"},
		{ SOUND_ID.SE_43, 	"sounds_se_43" },
		{ SOUND_ID.BLANK9, 	"" },
		{ SOUND_ID.BLANK10,	"" },
		{ SOUND_ID.SE_46, 	"sounds_se_46"},
		{ SOUND_ID.SE_47, 	"sounds_se_47"},
		{ SOUND_ID.SE_48, 	"sounds_se_48"},
		{ SOUND_ID.SE_49, 	"sounds_se_49"},
		{ SOUND_ID.SE_50, 	"sounds_se_50"},
		{ SOUND_ID.SE_51, 	"sounds_se_51"},
		{ SOUND_ID.SE_52, 	"sounds_se_52"},
		{ SOUND_ID.SE_53, 	"sounds_se_53"},
		{ SOUND_ID.SE_54, 	"sounds_se_54"},
		{ SOUND_ID.SE_55, 	"sounds_se_55"},
		{ SOUND_ID.SE_12_2,	"sounds_se_12_2" },
    };

    /// <summary>
    /// サウンドの名前を取得（List書かずにEnumだけ書きたいときのために）
    /// </summary>
    /// <param name="_sound_id"></param>
    /// <returns></returns>
    public static string getSoundName( SOUND_ID _sound_id )
    {
		// NONE, ids missing from the dictionary and BLANK ids all return an empty string, so
		// callers cannot tell these cases apart.
		string result = string.Empty;

		// SOUND_NONE もしくはNull
		if( _sound_id == SOUND_ID.NONE )
		{
		}
		else if( SOUND_NAME_DICTIONARY.ContainsKey( _sound_id ) )
		{
			result = SOUND_NAME_DICTIONARY[_sound_id];
		}
		
		return result;
    }
	
	/// <summary>
	/// Takes a raw integer and resolves it through the master sound data, not the enum dictionary.
	/// An id of 0 returns an empty string without any lookup.
	/// </summary>
	public static string getSoundName( int _sound_id )
	{
		string result = string.Empty;
		
		var mst_sound = DataFrameCtrl.Instance.mstSoundAll;
		
		// SOUND_NONE もしくはNull
		if( _sound_id == 0 )
		{
		}
		else if( !!mst_sound.getData(_sound_id) )
		{
			// getData is called a second time here to read filename from the record that passed
			// the check above.
			result = mst_sound.getData(_sound_id).filename;
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Searches the enum dictionary first with a case-sensitive exact match, for example
	/// "sounds_se_22" returns 37. Only when no entry matches does it fall back to looking the name
	/// up in the master sound data.
	/// </summary>
	public static int getSoundId( string _sound_name )
	{
		foreach (SOUND_ID id in SOUND_NAME_DICTIONARY.Keys) {
			var name = SOUND_NAME_DICTIONARY[id];
			
			if (!name.Equals(_sound_name)) {
				continue;
			}
			
			return (int) id;
		}
		
		// Stays 0 when the master data has no record under this name.
		int result = 0;
		
		var mst_sound = DataFrameCtrl.Instance.mstSoundAll;
		
		if( mst_sound.getData(_sound_name) )
		{
			result = mst_sound.getData(_sound_name).sound_id;
		}
		
		return result;
	}
}
