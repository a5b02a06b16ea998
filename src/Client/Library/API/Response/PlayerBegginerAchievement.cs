/*
 * Holds one beginner achievement entry built from a response dictionary. The constructor hands the
 * dictionary to the base Data constructor, and bind then copies each recognised key into a
 * read-only property, parsing numbers, booleans and the scene enum from their string form. The
 * static helpers turn a SCENE_TYPE into a button label and into a phase name string. dump adds the
 * parsed fields to the base dump text.
 */
using Cymemex.Server.Response;
using System.Collections;
using System.Collections.Generic;

public class PlayerBegginerAchievement : Data
{

	/// <summary>
	/// bind casts the server integer straight to this enum, so the order sets the mapping: NONE is
	/// 0 and each later member counts up by one, for example 3 is REBIRTH and 9 is REVIEW.
	/// </summary>
	public enum SCENE_TYPE : int
	{
        NONE = 0,
		STRENGTHEN	,
		EVOLUTION	,
		REBIRTH		,
		MAIN_RACE	,
		WEEKLY_RACE	,
		FRIEND		,
		CARD_ALBUM	,
		GACHA		,
		REVIEW		,
	}
	
	public PlayerBegginerAchievement( IDictionary json_data ) : base( json_data )
	{
		// Runs after the base constructor. Any property whose key is missing keeps its default: 0,
		// null, false or NONE.
		bind( json_data );
	}
	
	//===========================================
	//	プロパティ
	//===========================================
    public int			achievement_id	{ private set; get; }
	public string 		title 		{ private set; get; }
	public string 		description 	{ private set; get; }
	public string 		reward_text 		{ private set; get; }
	public bool		is_receive		{ private set; get; }
	public bool		is_clear		{ private set; get; }
	public SCENE_TYPE	scene_type	{ private set; get; }
	public string		url	{ private set; get; }
	
	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
    /**
    *	ミッション情報の設定
    */
    private void bind( IDictionary json_dic )
    {
		// Every key is cast to string as it is read, so a non-string key throws
		// InvalidCastException. Keys not named in the switch are ignored.
		foreach( string _key in json_dic.Keys )
		{
			// 各ステータスの設定
			var data = json_dic[ _key ];
			
			switch( _key )
			{
				// A null value throws at ToString, and text that is not an integer makes int.Parse
				// throw FormatException.
				case "achievement_id" :		achievement_id 		= int.Parse( data.ToString() );		break;
				case "title" :			title 		= data.ToString();		break;
				case "description" :	description 	= data.ToString();		break;
				case "reward_text" :		reward_text 	= data.ToString();		break;
				// bool.Parse accepts only "true" or "false" in any letter case, so a numeric 0 or
				// 1 throws FormatException.
				case "is_receive" :		is_receive	= bool.Parse( data.ToString() );		break;
				case "is_clear" :		is_clear	= bool.Parse( data.ToString() );		break;
				// The enum cast is not range-checked, so 99 becomes SCENE_TYPE 99 without error
				// and the static helpers then return their default strings.
				case "scene_type" :	scene_type	= ( SCENE_TYPE )int.Parse( data.ToString() );		break;
				case "url" :	url	= data.ToString();		break;
			}
		}
    }
	
	#endregion
	
	#region static
	/// <summary>
	/// NONE returns a format string with two placeholders, {0} and {1}, wrapped in colour markup,
	/// for the caller to fill through string.Format. FRIEND returns the same label as MAIN_RACE,
	/// and any value outside the enum returns the home label.
	/// </summary>
	public static string getSceneTypeButtonName( SCENE_TYPE type )
	{
		switch (type) {
		case SCENE_TYPE.NONE:
			return "[FFFF00]{0}/{1}ミッションクリア[-]";
		
		case SCENE_TYPE.STRENGTHEN:
			return "強化へ";
			
		case SCENE_TYPE.EVOLUTION:
			return "進化へ";
			
		case SCENE_TYPE.REBIRTH:
			return "限界突破へ";
			
		case SCENE_TYPE.MAIN_RACE:
			return "大会出場へ";
			
		case SCENE_TYPE.WEEKLY_RACE:
			return "曜日レースへ";
			
		case SCENE_TYPE.FRIEND:
			return "大会出場へ";
			
		case SCENE_TYPE.CARD_ALBUM:
			return "アルバムへ";
			
		case SCENE_TYPE.GACHA:
			return "仲間Ptガチャへ";
			
		case SCENE_TYPE.REVIEW:
			return "レビューを書く";

		default:
			return "ホームへ";
		}
	}
	
	public static string getSceneTypePhaseName( SCENE_TYPE type )
	{
		switch (type) {
		// A switch matches on case values, not on order, so placing default first has no effect.
		// NONE, REVIEW and unlisted values all resolve to "HomePhase".
		default:
			return "HomePhase";
			
		case SCENE_TYPE.STRENGTHEN:
			return "CardStrengthenSelectBasePhase";
			
		case SCENE_TYPE.EVOLUTION:
			return "CardEvolutionSelectBasePhase";
			
		case SCENE_TYPE.REBIRTH:
			return "CardRebirthSelectBasePhase";
			
		case SCENE_TYPE.MAIN_RACE:
			return "RaceSelectNormalRaceListPhase";
			
		case SCENE_TYPE.WEEKLY_RACE:
			return "RaceSelectWeekRaceListPhase";
			
		// FRIEND leads to the same phase as MAIN_RACE.
		case SCENE_TYPE.FRIEND:
			return "RaceSelectNormalRaceListPhase";
			
		case SCENE_TYPE.CARD_ALBUM:
			return "DictionaryListPhase";
			
		case SCENE_TYPE.GACHA:
			return "GachaSelectPhase";
		}
	}
	#endregion
	/// <summary>
	/// Each field is written as one "name:value" line. The labels are padded to the width of
	/// "achievement_id", so the colons line up.
	/// </summary>
	public override string dump( bool output )
	{
		var dump = base.dump( output );
		
		dump += string.Format( "achievement_id:{0}\n", achievement_id );
		dump += string.Format( "         title:{0}\n", title );
		dump += string.Format( "   description:{0}\n", description );
		dump += string.Format( "   reward_text:{0}\n", reward_text );
		dump += string.Format( "    is_receive:{0}\n", is_receive );
		dump += string.Format( "      is_clear:{0}\n", is_clear );
		dump += string.Format( "    scene_type:{0}\n", scene_type );
		dump += string.Format( "           url:{0}\n", url );
		
		return dump;
	}
}
