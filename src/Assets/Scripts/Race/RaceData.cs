/*
 * Holds the runtime state of a race: skill records, the battle layout, and the boss, enemy and
 * player-character data. Boss and enemy attack is worked out on each call. It starts from the
 * stored base attack and subtracts percentage reductions from the player's ace and friend skills,
 * read through the current RaceManager, and from the assist effects in each object's own list.
 * AddAssistSkill adds those effects as copies, and ReduceRemainBattleSkill counts them down and
 * removes them when they expire. Boss messages are read from the master boss table by boss id.
 */
using UnityEngine;
using System.Collections.Generic;
using static MstItemCard;
using static MstSkillAssist;
using static MstSkillAce;
using static MstRaceStage;
using static MstRaceStageBattle;
using static MstRaceStageBattleBoss;
using MstRaceStageBattleBossTable = MstRaceStageBattleBossAll;

/// <summary>
/// Ace skill record: GetAttack in RaceBossData and RaceEnemyData reads g_SkillEffectType together
/// with the inherited usable flag, target type and effect size.
/// </summary>
public class AceSkillData : RaceSkillBase
{
	// スキル効果タイプ
	public MstSkillAce.SKILL_EFFECT_TYPE	g_SkillEffectType;
}

public class AssistSkillData : RaceSkillBase
{
	// スキル効果タイプ
	public MstSkillAssist.SKILL_EFFECT_TYPE	g_SkillEffectType;
	// 所有フラグ
	public bool								g_IsHave;
	// レベル
	public int								g_Level;
	// アシストスキル名
	public string							g_Name;
	// 説明文
	public string							g_Descript;

	public AssistSkillData() : base()
	{
		g_IsHave 		= false;
		// Level starts at 1, not 0.
		g_Level			= 1;
		g_Name			= "";
		g_Descript		= "";
	}
}

/// <summary>
/// [ 本番用 ] レースデータクラス
/// レースの開始から終了まで常時保持しているデータ達
/// </summary>
public class RaceBattleData
{
	public enum BATTLE_TYPE
	{
		HOT_SPOT		= 0,			// ホットスポット
		KING_OF_MOUNTAIN,				// 山岳賞
		GOAL_SPRINT_FLAT,				// フラットゴールスプリント
		GOAL_SPRINT_HILL,				// ヒルゴールスプリント
	}

	public enum WEATHER_TYPE
	{
		SUNNY			= 0,						// 晴れ
		RAIN,										// 雨
		STRONG_WIND,								// 強風
	}

	public int				g_BattleNum;				// ホットスポット数
	public BATTLE_TYPE[]	g_BattleType;				// 各数事の戦闘種別
	public WEATHER_TYPE		g_WeatherType;				// 天気

	public RaceBattleData ( int battleNum )
	{
		g_BattleNum		= battleNum;
		// The array has exactly battleNum entries, each HOT_SPOT (value 0) until assigned;
		// g_WeatherType likewise starts at SUNNY.
		g_BattleType	= new BATTLE_TYPE[battleNum];
	}
}

public class RaceBossData
{
	public bool									g_IsExist;							// 存在フラグ

	public bool									g_IsKnockOut;						// ノックアウトフラグ
	public int									g_BossId;							// ボスID
	public string								g_Name;								// ボス名
	public int									g_Stamina;							// スタミナ
	public int									g_Attack;							// 攻撃力
	public MstItemCard.RACER_TYPE				g_RacerType;						// 脚質
	public MstItemCard.TEAM_TYPE				g_TeamType;							// チーム情報
	public bool									g_IsUseSkill;						// スキルを使ってくるかフラグ

	public int									g_AppearRank;						// 出現順位

	public string								g_IconFileName;						// ボスアイコンのファイル名
	public string								g_NameFileName;						// ボス名のファイル名

	public int									g_ExerciseSkillRate;				// スキル発動率
	public int									g_SkillAttackUp;					// スキルによる攻撃力変動値

	public List<AssistSkillData>				g_EffectAssistSkillData;			// 受けているスキル効果情報

	/// <summary>
	/// g_TeamType is not set here, so it keeps its enum default; the team-targeted ace skills in
	/// GetAttack compare against it.
	/// </summary>
	public RaceBossData () : base()
	{
		g_IsExist						= false;
		g_IsKnockOut					= false;
		g_BossId						= 0;
		g_Name							= "";
		g_Stamina						= 0;
		g_Attack						= 0;
		g_RacerType						= MstItemCard.RACER_TYPE.SPRINTER;
		g_IsUseSkill					= false;

		g_AppearRank					= 0;

		g_ExerciseSkillRate				= 0;
		g_SkillAttackUp					= 0;

		g_IconFileName					= "";
		g_NameFileName					= "";

		g_EffectAssistSkillData			= new List<AssistSkillData>();
	}
	
	/// <summary>
	/// Each reduction is taken from the base g_Attack, not from the running result, so reductions
	/// add up rather than compound. Example: g_Attack 200, an ace ATTACK_DOWN of size 20 and an
	/// assist ATTACK_DOWN of size 10 give 200 - (200*100*20)/10000 - (200*100*10)/10000 = 200 - 40
	/// - 20 = 140. Integer division truncates each step, so 150 at size 15 loses 22, not 22.5. The
	/// result is not clamped, so sizes totalling over 100 give a negative value.
	/// </summary>
	public int GetAttack()
	{
		// 引く分
		int damageUpValue	= g_Attack;

		// 攻撃力(計算結果)
		int returnAttack	= g_Attack;

		// エースとフレンドのスキル
		AceSkillData[ ] skillData	= new AceSkillData[ ]
		{GetRaceManager().PlayerData.g_AceSkillData, GetRaceManager().PlayerData.g_FreindSkillData};

		for(int i = 0; i < skillData.Length; ++i)
		{
			// 使えるのならば
			if(skillData[i].g_IsCanUseSkill)
			{
				bool isUseSkill					= false;

				// スキルの使用対象を見る
				switch(skillData[i].g_EffectTargetType)
				{
				// BOSS-targeted skills apply to every boss, team targets apply only to a boss of
				// that team, and any other target type leaves isUseSkill false.
				case MstSkillAce.TARGET_TYPE.BOSS:				// 対象がボスの時
					isUseSkill					= true;
					break;
				case MstSkillAce.TARGET_TYPE.SOUHOKU:			// 対象が総北の時
					isUseSkill					= (g_TeamType == MstItemCard.TEAM_TYPE.SOUHOKU);
					break;
				case MstSkillAce.TARGET_TYPE.HAKONE:			// 対象が箱根学園の時
					isUseSkill					= (g_TeamType == MstItemCard.TEAM_TYPE.HAKONE);
					break;
				case MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI:		// 対象が京都伏見の時
					isUseSkill					= (g_TeamType == MstItemCard.TEAM_TYPE.KYOTO_HUSHIMI);
					break;
				}

				// 自分が対象ならば
				if(isUseSkill)
				{
					switch(skillData[i].g_SkillEffectType)
					{
					// Only ATTACK_DOWN changes the value; other effect types leave it as is.
					case MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_DOWN:		// 攻撃力ダウン

						// 引く分
						returnAttack			-= (g_Attack * 100 * skillData[i].g_EffectSize) / 10000;
						break;
					}
				}
			}
		}

		// アシストスキル
		for(int i = 0; i < g_EffectAssistSkillData.Count; ++i)
		{
			// Assist effects apply with no target check: every entry in this boss's own list
			// counts.
			AssistSkillData					skillData2	= g_EffectAssistSkillData[i];

			switch(skillData2.g_SkillEffectType)
			{
			case MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_DOWN:		// 攻撃力ダウン

				// 引く分
				returnAttack				-= (g_Attack * 100 * skillData2.g_EffectSize) / 10000;
				break;
			}
		}

		return returnAttack;
	}

	/// <summary>
	/// Stamina is floored at 0, so damage larger than the remaining stamina leaves 0. A negative
	/// damage raises stamina with no cap.
	/// </summary>
	public void Damage(int damage)
	{
		g_Stamina				-= damage;
		if(g_Stamina < 0)
		{
			g_Stamina			= 0;
		}
	}

	public void ReduceRemainBattleSkill()
	{
		// 本日を含めた残りバトル数 - 1
		for(int i = 0; i < g_EffectAssistSkillData.Count; ++i)
		{
			// Entries with 99 or more remaining battles are never counted down or removed.
			if(g_EffectAssistSkillData[i].g_RemainBattle < 99)
			{
				g_EffectAssistSkillData[i].g_RemainBattle--;
				if(g_EffectAssistSkillData[i].g_RemainBattle <= 0)
				{
					// Removal shifts later entries down one index, so --i makes the loop check the
					// same index again. For example, an entry at 3 becomes 2 and stays, while one
					// at 1 becomes 0 and is removed.
					g_EffectAssistSkillData.RemoveAt(i);
					--i;
				}
			}
		}
	}

	/// <summary>
	/// アシストスキル繰り返し防止
	/// </summary>
	/// <param name="skillData">Skill data.</param>
	public void AddAssistSkill(AssistSkillData skillData)
	{
		// Storing a fresh copy keeps this list's countdown separate from the caller's object, so
		// the same source skill can be added repeatedly and each entry expires on its own. Only
		// effect size, target, remaining battles and effect type are copied; level, name and
		// description stay at their constructor defaults.
		AssistSkillData			newSkillData	= new AssistSkillData();
		newSkillData.g_EffectSize				= skillData.g_EffectSize;
		newSkillData.g_EffectTargetType			= skillData.g_EffectTargetType;
		newSkillData.g_RemainBattle				= skillData.g_RemainBattle;
		newSkillData.g_SkillEffectType			= skillData.g_SkillEffectType;

		g_EffectAssistSkillData.Add(newSkillData);
	}

	public string GetAppearMessage()
	{
		// g_BossId must match an id in the master boss table for this lookup.
		MstRaceStageBattleBossTable 		mstRaceStageBoss = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll;
		return mstRaceStageBoss.getData(g_BossId).appear_message;
	}

	public string GetLoseMessage()
	{
		MstRaceStageBattleBossTable 		mstRaceStageBoss = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll;
		return mstRaceStageBoss.getData(g_BossId).lose_message;
	}

	/// <summary>
	/// Returns null when the current manager is not a RaceManager. GetAttack uses the result
	/// without a check, so it may only be called while a RaceManager is current.
	/// </summary>
	private RaceManager GetRaceManager()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}
}

/// <summary>
/// レース　エネミー情報
/// </summary>
public class RaceEnemyData
{
	public int									g_Attack;							// 攻撃力
	public int									g_LightAttackRate;					// 弱攻撃の確率
	public int									g_MiddleAttackRate;					// 中攻撃の確率
	public int									g_HeavyAttackRate;					// 強攻撃の確率

	public List<AssistSkillData>				g_EffectAssistSkillData;			// 受けているスキル効果情報

	public RaceEnemyData ( ) : base ( )
	{
		g_Attack				= 0;
		g_LightAttackRate		= 0;
		g_MiddleAttackRate		= 0;
		g_HeavyAttackRate		= 0;

		g_EffectAssistSkillData	= new List<AssistSkillData>();
	}

	/// <summary>
	/// Uses the same additive, truncating reduction as the boss version, but only ace or friend
	/// skills targeting ENEMY apply; BOSS and team-targeted skills are ignored. Example: attack 50
	/// with an ENEMY ATTACK_DOWN of size 30 gives 50 - (50*100*30)/10000 = 50 - 15 = 35.
	/// </summary>
	public int GetAttack()
	{
		// 引く分
		int damageUpValue	= g_Attack;

		// 攻撃力(計算結果)
		int returnAttack	= g_Attack;

		// エースとフレンドのスキル
		AceSkillData[ ] skillData	= new AceSkillData[ ]
		{GetRaceManager().PlayerData.g_AceSkillData, GetRaceManager().PlayerData.g_FreindSkillData};

		for(int i = 0; i < skillData.Length; ++i)
		{
			if(skillData[i].g_IsCanUseSkill)
			{
				// エネミーが対象ならば
				if(skillData[i].g_EffectTargetType == MstSkillAce.TARGET_TYPE.ENEMY)
				{
					switch(skillData[i].g_SkillEffectType)
					{
					case MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_DOWN:			// 攻撃力ダウン

						// 引く分
						returnAttack			-= (g_Attack * 100 * skillData[i].g_EffectSize) / 10000;
						break;
					}
				}
			}
		}

		// アシストスキル
		for(int i = 0; i < g_EffectAssistSkillData.Count; ++i)
		{
			AssistSkillData					skillData2	= g_EffectAssistSkillData[i];

			switch(skillData2.g_SkillEffectType)
			{
			case MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_DOWN:		// 攻撃力ダウン

				// 引く分
				returnAttack				-= (g_Attack * 100 * skillData2.g_EffectSize) / 10000;
				break;
			}
		}

		return returnAttack;
	}

	public void Damage(int damage)
	{
	}

	/// <summary>
	/// 本日を含めた残りバトル数 -1
	/// </summary>
	public void ReduceRemainBattleSkill()
	{
		// Uses the same countdown as the boss version: entries below 99 lose one battle and are
		// removed at 0 or below, with --i making up for the index shift.
		for(int i = 0; i < g_EffectAssistSkillData.Count; ++i)
		{
			if(g_EffectAssistSkillData[i].g_RemainBattle < 99)
			{
				g_EffectAssistSkillData[i].g_RemainBattle--;
				if(g_EffectAssistSkillData[i].g_RemainBattle <= 0)
				{
					g_EffectAssistSkillData.RemoveAt(i);
					--i;
				}
			}
		}
	}

	/// <summary>
	/// アシストスキル繰り返し防止
	/// </summary>
	/// <param name="skillData">Skill data.</param>
	public void AddAssistSkill(AssistSkillData skillData)
	{
		// Copies the same four fields as the boss version into a new record, so later changes to
		// the passed-in skill don't reach this list.
		AssistSkillData			newSkillData	= new AssistSkillData();
		newSkillData.g_EffectSize				= skillData.g_EffectSize;
		newSkillData.g_EffectTargetType			= skillData.g_EffectTargetType;
		newSkillData.g_RemainBattle				= skillData.g_RemainBattle;
		newSkillData.g_SkillEffectType			= skillData.g_SkillEffectType;

		g_EffectAssistSkillData.Add(newSkillData);
	}

	private RaceManager GetRaceManager()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}
}

/// <summary>
/// レース　プレイヤーキャラクターの情報
/// </summary>
public class RacePlayerCharacterData
{
	/// <summary>
	/// Marker value the constructor stores in g_ActionTurn.
	/// </summary>
	public const int NO_ACTION = -1;
	public int									g_CardId;							// カードID
	public int									g_CharaId;							// キャラID
	public MstItemCard.RACER_TYPE				g_RacerType;						// 脚質
	public MstItemCard.TEAM_TYPE				g_TeamType;							// チーム情報
	public string								g_Name;								// レース中使用しているキャラ名
	public int									g_StaminaMax;						// スタミナ最大値
	public int									g_Stamina;							// スタミナ
	public int									g_Attack;							// 攻撃力
	public AssistSkillData						g_AssistSkillData;					// 所持しているスキル
	public List<AssistSkillData>				g_EffectAssistSkillData;			// 受けているスキル効果情報
	public bool									g_IsCanExerciseAssistSkill;			// スキルが使用できるか
	public int									g_CanNotExerciseAssistSkillBattleCount;	// スキルが使えないバトル数のカウントダウン
	public float								g_AtkCollentionValue;				// 攻撃力補正値
	public bool									g_IsTalk;							// 話しかている
	public int 									g_ActionTurn;						// 次のターンでのアクション
	public RacePlayerCharacterData () : base()
	{
		// Maximum stamina starts at the cap of 10 that AddStaminaMax also enforces, while current
		// stamina starts at 0.
		g_StaminaMax			= 10;
		g_Stamina				= 0;
		g_Attack				= 0;
		g_ActionTurn			= NO_ACTION;
		
		g_IsCanExerciseAssistSkill		= false;
		g_CanNotExerciseAssistSkillBattleCount	= 0;
		
		g_IsTalk				= false;
		g_AssistSkillData		= new AssistSkillData();
		g_EffectAssistSkillData			= new List<AssistSkillData>();
	}
	
	/// <summary>
	/// Raises the maximum, caps it at 10 and refills current stamina to the new maximum. Example: a
	/// maximum of 8 plus 5 gives 13, which is clamped to 10, and stamina becomes 10. A negative
	/// argument lowers the maximum with no lower bound.
	/// </summary>
	public void AddStaminaMax(int stamina)
	{
		g_StaminaMax			+= stamina;
		if(g_StaminaMax > 10)
		{
			g_StaminaMax		= 10;
		}
		g_Stamina				= g_StaminaMax;
	}
}
