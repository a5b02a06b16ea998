/*
 * Holds one race's progress, built from a response dictionary. bind reads scalar fields and six
 * clear counters, and it builds the stage and reward lists through createResponseDataList as
 * UserRaceStage and UserRaceReward objects. The query methods then read that parsed state: stage
 * clear points by index, whether a reward was received by reward type, and the clear count per
 * rank. setClear changes is_clear on this object only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cymemex.Server.Response;

public class UserRace : Data
{
	//===========================================
	//	プロパティ
	//===========================================
	public int			race_id						{ private set; get; }
	public int			clear_battle_point			{ private set; get; }
	public bool			is_clear					{ private set; get; }
	public string		filename					{ private set; get; }
	
	public enum REWARD_TYPE
	{
		NORMAL,
		BOSS_NORMAL,
		BOSS_RARE,
	}
	//===========================================
	//	プライベートプロパティ
	//===========================================
	private int						mClearNum0				= 0;
	private int						mClearNum1				= 0;
	private int						mClearNum2				= 0;
	private int						mClearNum3				= 0;
	private int						mClearNum4				= 0;
	private int						mClearNum5				= 0;

	/// <summary>
	/// These lists start empty, so lookups on a response without the list keys return "not found"
	/// instead of hitting null. bind replaces them with new lists when the keys are present.
	/// </summary>
	private List<UserRaceStage>		mStageList				= new List<UserRaceStage> ();
	private List<UserRaceReward>	mRewardList				= new List<UserRaceReward> ();
	private List<UserRaceReward>	mBossRewardList			= new List<UserRaceReward> ();
	private List<UserRaceReward>	mBossRareRewardList		= new List<UserRaceReward> ();

	public int getStageClearBattlePoint( int _stage_idx )
	{
		// Matches on both this race's race_id and the stage index. With race_id 5 and index 2,
		// only an entry with race_id 5 and stage_idx 2 counts, and no match returns 0.
		UserRaceStage user_race_stage = mStageList.Find (x => x.race_id == race_id && x.stage_idx == _stage_idx);
		if (user_race_stage == null) return 0;
		return user_race_stage.clear_battle_point;
	}

	public bool isGetReward( REWARD_TYPE reward_type, int reward_id )
	{
		List<UserRaceReward> races = null;
		switch (reward_type) {
		case REWARD_TYPE.NORMAL:
			races = mRewardList;
			break;
		case REWARD_TYPE.BOSS_NORMAL:
			races = mBossRewardList;
			break;
		case REWARD_TYPE.BOSS_RARE:
			races = mBossRareRewardList;
			break;
		default:
			// Reached only when a value outside the three enum members has been cast in.
			Debug.Log("unknown reward_type " + reward_type );
			return false;
		}
		// Find returns the first entry with this reward_id, so any later duplicates are ignored.
		UserRaceReward race = races.Find (x => x.reward_id == reward_id );
		
		
		bool	is_get = false;
		// Uses Data's true operator, which means the reward is non-null. A missing reward id
		// yields false.
		if(race)
		{
			is_get = race.is_get;
		}
		
		
		return is_get;		
	}
	
	
	public int getCleaerNum( MstRaceRank.RANK rank )
	{
		int	clear_num = 0;
		
		// The counters map by rank: C to mClearNum0, B to 1, A to 2, S to 3, SS to 4 and SSS to 5.
		// Any other rank returns 0.
		switch( rank )
		{
			case MstRaceRank.RANK.C:	clear_num = mClearNum0; break;
			case MstRaceRank.RANK.B:	clear_num = mClearNum1; break;
			case MstRaceRank.RANK.A:	clear_num = mClearNum2; break;
			case MstRaceRank.RANK.S:	clear_num = mClearNum3; break;
            case MstRaceRank.RANK.SS:	clear_num = mClearNum4; break;
            case MstRaceRank.RANK.SSS:	clear_num = mClearNum5; break;
		}
		
		return clear_num;
	}

	//===========================================
	//	プライベートメソッド
	//===========================================
	#region private method
	
	/**
	 *	ユーザーレースの設定
	 */
	private void bind (IDictionary json_dic)
	{
		// Keys not named in the switch are ignored, and a field whose key is missing keeps its
		// initial value.
		foreach (string _key in json_dic.Keys) {
			
			// 各ステータスの設定
			var data = json_dic [_key];
						
			switch (_key) {
			case "race_id":						race_id				= int.Parse (data.ToString());		break;
			case "clear_battle_point":			clear_battle_point	= int.Parse (data.ToString());		break;
			
			// The value must be an IList. Any other type becomes null through the as-cast, and
			// createResponseDataList then throws at foreach.
			case "stage_list":					mStageList			= createResponseDataList<UserRaceStage> (data as IList);		break;
			case "reward_list":					mRewardList			= createResponseDataList<UserRaceReward> (data as IList);		break;
			case "boss_reward_list":			mBossRewardList		= createResponseDataList<UserRaceReward> (data as IList);		break;
			case "boss_rare_reward_list":		mBossRareRewardList	= createResponseDataList<UserRaceReward> (data as IList);		break;

			case "clear_num0":					mClearNum0			= int.Parse (data.ToString());		break;
			case "clear_num1":					mClearNum1			= int.Parse (data.ToString());		break;
			case "clear_num2":					mClearNum2			= int.Parse (data.ToString());		break;
			case "clear_num3":					mClearNum3			= int.Parse (data.ToString());		break;
            case "clear_num4":					mClearNum4			= int.Parse (data.ToString());		break;
            case "clear_num5":					mClearNum5			= int.Parse (data.ToString());		break;
				
			case "is_clear":					is_clear			= bool.Parse(data.ToString());		break;
			case "filename":					filename			= data.ToString();		break;
			}
		}
	}
	
	#endregion
	

	//===========================================
	//	public function
	//===========================================
	public void setClear( bool b ){
		// Only this object's is_clear changes.
		is_clear = b;
	}



	//===========================================
	//	コンストラクタ
	//===========================================		
    public UserRace (IDictionary json_data)
        : base (json_data)
    {
        // Runs after the base constructor, which does nothing with the dictionary.
        bind (json_data);
    }
}
