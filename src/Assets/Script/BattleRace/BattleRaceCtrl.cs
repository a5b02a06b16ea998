/*
 * Works out battle results during a race: assist-skill effects on player racers, the enemy and the
 * boss, overtake damage numbers for both sides, whether the boss is knocked out or enters,
 * character talk and card reward drops. Every method reads and writes race state through the
 * RaceManager taken from the GameCtrl singleton's current manager. When RacePhase's
 * RaceTutorialCtrl is operating a step, its fixed answers take the place of the random rolls.
 * DecideEnemyAttackStrength stores the value that CalucEnemyBasicAttackPower reads, so it must run
 * before enemy damage is computed for that strength to count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRaceCtrl : MonoBehaviour
{
	//==============================================================
	public enum ENEMY_ATTACK_STRENGTH {
		LIGHT,
		MIDDLE,
		HEAVY
	};
	//==============================================================
	private ENEMY_ATTACK_STRENGTH	m_EnemyAttackStrength;
	public ENEMY_ATTACK_STRENGTH EnemyAttackStrength {
		get {return m_EnemyAttackStrength;}
	}

	/// <summary>
	/// Applies racer idx's assist skill. Buff types (ATTACK_UP, STAMINA_RECOVERY, CRITICAL_RATE_UP,
	/// SKILL_CAHRGE) reach player racers and debuff types (ATTACK_DOWN, STAMINA_DOWN) reach the
	/// enemy or boss. Stamina types act at once, SKILL_CAHRGE sets a state, and the rest are
	/// registered through AddAssistSkill. Type and target pairs not listed here do nothing.
	/// </summary>
	public void ExerciseAssistSkillEffect(int idx)
	{
		AssistSkillData assistSkillData = GetRaceManager().PlayerData.g_CharaData[idx].g_AssistSkillData;

		// 味方が使用する場合
		if (
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_UP)||
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_RECOVERY)||
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP)||
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.SKILL_CAHRGE)
			)
		{
			if (
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.OWN)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.ACE)
			)
			{
				// OWN hits the skill owner itself, ACE hits whichever racer is g_AceRacerIdx.
				int targetChara = assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.OWN ? idx : GetRaceManager().PlayerData.g_AceRacerIdx;

				if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_RECOVERY)
				{
					GetRaceManager().PlayerData.RecoverStamina(targetChara, assistSkillData.g_EffectSize);
				}
				else if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.SKILL_CAHRGE)
				{
					GetRaceManager().PlayerData.SetExerciseAssistSkillState(targetChara);
				}
				else
				{
					GetRaceManager().PlayerData.AddAssistSkill(targetChara, assistSkillData);
				}
			}
			else if (
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SPRINTER)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.CLIMBER)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.ALLROUNDER)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.ALL_TEAM)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SOUHOKU)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.HAKONE)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI)
			)
			{
				// Visits every racer. ALL_TEAM leaves isEffect true, so every racer is hit; the
				// other targets keep only racers whose racer type or team matches.
				for (int targetChara=0; targetChara<GetRaceManager().PlayerData.g_CharaData.Length; targetChara++)
				{
					bool isEffect = true;
					if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SPRINTER)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_RacerType == MstItemCard.RACER_TYPE.SPRINTER;
					}
					else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.CLIMBER)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_RacerType == MstItemCard.RACER_TYPE.CLIMBER;
					}
					else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.ALLROUNDER)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_RacerType == MstItemCard.RACER_TYPE.ALLROUNDER;
					}
					else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SOUHOKU)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_TeamType == MstItemCard.TEAM_TYPE.SOUHOKU;
					}
					else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.HAKONE)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_TeamType == MstItemCard.TEAM_TYPE.HAKONE;
					}
					else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI)
					{
						isEffect = GetRaceManager().PlayerData.g_CharaData[targetChara].g_TeamType == MstItemCard.TEAM_TYPE.KYOTO_HUSHIMI;
					}

					if (isEffect)
					{
						if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_RECOVERY)
						{
							GetRaceManager().PlayerData.RecoverStamina(targetChara, assistSkillData.g_EffectSize);
						}
						else if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.SKILL_CAHRGE)
						{
							GetRaceManager().PlayerData.SetExerciseAssistSkillState(targetChara);
						}
						else 
						{
							GetRaceManager().PlayerData.AddAssistSkill(targetChara, assistSkillData);
						}
					}
				}
			}
		}

		// 敵に使用する
		if (
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_DOWN)||
			(assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_DOWN)
			)
		{
			// ENEMY: STAMINA_DOWN deals g_EffectSize as damage right away, while ATTACK_DOWN is
			// registered on the enemy.
			if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.ENEMY)
			{
				if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_DOWN)
				{
					GetRaceManager().EnemyData.Damage(assistSkillData.g_EffectSize);
				}
				else
				{
					GetRaceManager().EnemyData.AddAssistSkill(assistSkillData);
				}
			}
			else if (
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.BOSS)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SOUHOKU)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.HAKONE)||
				(assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI)
			)
			{
				// BOSS hits the boss unconditionally; a team target hits it only when the boss's
				// team matches.
				bool isEffect = true;
				if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.SOUHOKU)
				{
					isEffect = GetRaceManager().BossData.g_TeamType == MstItemCard.TEAM_TYPE.SOUHOKU;
				}
				else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.HAKONE)
				{
					isEffect = GetRaceManager().BossData.g_TeamType == MstItemCard.TEAM_TYPE.HAKONE;
				}
				else if (assistSkillData.g_EffectTargetType == MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI)
				{
					isEffect = GetRaceManager().BossData.g_TeamType == MstItemCard.TEAM_TYPE.KYOTO_HUSHIMI;
				}

				if (isEffect)
				{
					if (assistSkillData.g_SkillEffectType == MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_DOWN)
					{
						GetRaceManager().BossData.Damage(assistSkillData.g_EffectSize);
					}
					else
					{
						GetRaceManager().BossData.AddAssistSkill(assistSkillData);
					}
				}
			}
		}
	}

	/// <summary>
	/// Damage = (player power × train revision × critical − enemy power/4) / 50, truncated, minimum
	/// 1. Example: power 1000, action turn 2 (1.2), critical 2 gives 2400; enemy 400 gives 100;
	/// (2400 − 100)/50 = 46.
	/// </summary>
	public int GetOvertakePlayerAttackNum(int idx)
	{
		// チュートリアルフラグ
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateOvertakePlayerAttackNum())
		{
			int playerAttackPower = CalucPlayerBasicAttackPower(idx, true);
			float trainRevision =	GetTrainRevision(idx);
			int enemyAttackPower = CalucEnemyBasicAttackPower();
			float critical = 1.0f;
			int rate =		GetPlayerCriticalRate(idx);
			if (Random.Range(0, 100) < rate)
			{
				critical = 2.0f;
			}
			
			// enemyAttackPower / 4 is integer division done before the float cast, so 401 also
			// gives 100.
			int damage = (int)((((float)playerAttackPower * trainRevision * critical) - (float)(enemyAttackPower / 4)) / (50.0f));

			if (damage <= 1){damage = 1;}
			return	damage;
		}
		else
		{
			return GetRacePhase().RaceTutorialCtrl.GetOperateOvertakePlayerAttackNum();
		}
	}

	/// <summary>
	/// Critical chance in percent: action count × 5 plus the racer's revision, scaled by weather.
	/// Example: 3 actions and revision 10 give 25. In strong wind without the player's
	/// wind-disable, the scale is forced to 0, so no critical can happen. The caller compares
	/// against Random.Range(0, 100), so 100 or more always crits.
	/// </summary>
	private int GetPlayerCriticalRate(int idx)
	{
		int revision = GetRaceManager().PlayerData.GetCriticalRateRevision(idx);
		float weatherRate =	GetWeatherRevision(true);
		if (GetRaceManager().BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.STRONG_WIND)
		{
			if (!GetRaceManager().PlayerData.IsDisableStrongWind())
			{
				weatherRate =	0.0f;
			}
		}

		return	(int)((((float)GetRaceManager().PlayerData.GetActionNum() * 5.0f) + (float)revision) * weatherRate);
	}

	/// <summary>
	/// Attack × battle-type affinity × stamina factor (0.1 once stamina is 0 or below) × weather,
	/// truncated and clamped at 0. Example: 1000 attack, sprinter on HOT_SPOT (1.5), no stamina
	/// (0.1), strong wind (0.8) gives 120.
	/// </summary>
	public int CalucPlayerBasicAttackPower(int idx, bool isPlayerAttackTurn)
	{
		int attack =			GetRaceManager().PlayerData.GetAttack(idx, isPlayerAttackTurn);
		float battleTypeRate =	GetBattleTypeAffinityRevision(GetRaceManager().PlayerData.g_CharaData[idx].g_RacerType);
		float staminaRate = 1.0f;
		if (GetRaceManager().PlayerData.g_CharaData[idx].g_Stamina <= 0)
		{
			staminaRate = 0.1f;
		}
		float weatherRate =	GetWeatherRevision(true);
		int ret = (int)(attack * battleTypeRate * staminaRate * weatherRate);
		if (ret < 0){ret = 0;}
		return ret;
	}

	/// <summary>
	/// Returns 0 when the skill can't be used; otherwise the integer 3000/(1001 − (count − 1)×100)
	/// plus level × 2. Example: count 1, level 5 gives 2 + 10 = 12; count 10 gives 29 + 10 = 39.
	/// The divisor drops by 100 per count, so it is 1 at count 11 and negative after that, and it
	/// is never 0 for whole counts.
	/// </summary>
	public int GetExerciseAssistSkillRate(int idx)
	{
		if (!GetRaceManager().PlayerData.g_CharaData[idx].g_AssistSkillData.g_IsCanUseSkill)
		{
			return 0;
		}
		int keepDesistanceCount = GetRaceManager().PlayerData.g_CharaData[idx].g_CanNotExerciseAssistSkillBattleCount;
		int skillLv = GetRaceManager().PlayerData.g_CharaData[idx].g_AssistSkillData.g_Level;

		int rate = (3000/(1001-(keepDesistanceCount-1)*100)) + (skillLv*2);

		return rate;
	}

	/// <summary>
	/// 1.0 plus 0.1 per action turn (the +1 and −1 cancel): turn 0 gives 1.0, turn 3 gives 1.3.
	/// </summary>
	private float GetTrainRevision(int playerRacerIdx)
	{
		return	1.0f + (GetRaceManager().PlayerData.g_CharaData[playerRacerIdx].g_ActionTurn + 1 - 1) * 0.1f;
	}

	/// <summary>
	/// True only when this racer type gets the 1.5 bonus in the current battle.
	/// </summary>
	public bool GetBattleTypeAffinity(MstItemCard.RACER_TYPE type)
	{
		return	(GetBattleTypeAffinityRevision(type)>1.0f);
	}
	/// <summary>
	/// Looks up the battle type for the current BattleNum. HOT_SPOT and GOAL_SPRINT_FLAT favour
	/// sprinters; KING_OF_MOUNTAIN and GOAL_SPRINT_HILL favour climbers. Allrounders get 1.5 only
	/// in the two goal sprints. Any battle type or racer type not listed falls through to 1.0.
	/// </summary>
	private float GetBattleTypeAffinityRevision(MstItemCard.RACER_TYPE type)
	{
		switch (GetRaceManager().BattleData.g_BattleType[GetRaceManager().BattleNum])
		{
			case RaceBattleData.BATTLE_TYPE.HOT_SPOT:
			{
				switch (type)
				{
					case MstItemCard.RACER_TYPE.SPRINTER:	{	return	1.5f;	}
					case MstItemCard.RACER_TYPE.CLIMBER:	{	return	0.5f;	}
					case MstItemCard.RACER_TYPE.ALLROUNDER:	{	return	1.0f;	}
				}
				break;
			}
			case RaceBattleData.BATTLE_TYPE.KING_OF_MOUNTAIN:
			{
				switch (type)
				{
					case MstItemCard.RACER_TYPE.SPRINTER:	{	return	0.5f;	}
					case MstItemCard.RACER_TYPE.CLIMBER:	{	return	1.5f;	}
					case MstItemCard.RACER_TYPE.ALLROUNDER:	{	return	1.0f;	}
				}
				break;
			}
			case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_FLAT:
			{
				switch (type)
				{
					case MstItemCard.RACER_TYPE.SPRINTER:	{	return	1.5f;	}
					case MstItemCard.RACER_TYPE.CLIMBER:	{	return	0.5f;	}
					case MstItemCard.RACER_TYPE.ALLROUNDER:	{	return	1.5f;	}
				}
				break;
			}
			case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_HILL:
			{
				switch (type)
				{
					case MstItemCard.RACER_TYPE.SPRINTER:	{	return	0.5f;	}
					case MstItemCard.RACER_TYPE.CLIMBER:	{	return	1.5f;	}
					case MstItemCard.RACER_TYPE.ALLROUNDER:	{	return	1.5f;	}
				}
				break;
			}
		}
		return	1.0f;
	}

	/// <summary>
	/// Enemy power minus the average basic power of racers 0–5 (not the attacking turn), divided by
	/// 50. Example: enemy 1500 and average 1000 give 10. A result of 0 or below becomes 1. The loop
	/// assumes at least six entries in g_CharaData.
	/// </summary>
	public int GetOvertakeEnemyAttackNum()
	{
		// チュートリアルフラグ
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateEnemyAttackNum())
		{
			int enemyAttackPower = CalucEnemyBasicAttackPower();
			int totalPlayerAttackPower = 0;
			for (int i=0; i<6; i++)
			{
				totalPlayerAttackPower += CalucPlayerBasicAttackPower(i, false);
			}
			int playerAvePower = totalPlayerAttackPower / 6;

			int damage = (int)((float)(enemyAttackPower - playerAvePower)/(50.0f));

			if (damage <= 0){damage = 1;}
			return damage;
		}
		else
		{
			return GetRacePhase().RaceTutorialCtrl.GetOperateEnemyAttackNum();
		}
	}

	/// <summary>
	/// Enemy attack × strength multiplier (LIGHT 0.5, MIDDLE 1.0, HEAVY 1.5) × weather. The stamina
	/// factor is fixed at 1.0, and the enemy never gets the player's weather disables.
	/// </summary>
	private int CalucEnemyBasicAttackPower()
	{
		int attack =			GetRaceManager().EnemyData.GetAttack();
		float attackStrength =	0.0f;
		switch (m_EnemyAttackStrength)
		{
			case ENEMY_ATTACK_STRENGTH.LIGHT:	{	attackStrength = 0.5f;	break;	}
			case ENEMY_ATTACK_STRENGTH.MIDDLE:	{	attackStrength = 1.0f;	break;	}
			case ENEMY_ATTACK_STRENGTH.HEAVY:	{	attackStrength = 1.5f;	break;	}
		}
		float staminaRate= 1.0f;
		float weatherRate = GetWeatherRevision(false);
		return (int)(attack * attackStrength * staminaRate * weatherRate);
	}
	
	/// <summary>
	/// Weighted pick over [0, total). Example rates 50/30/20: rolls 0–49 give LIGHT, 50–79 give
	/// MIDDLE and 80–99 give HEAVY. Under tutorial control the strength is always LIGHT.
	/// </summary>
	public void DecideEnemyAttackStrength()
	{
		// チュートリアルフラグ
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateEnemyAttackStrength())
		{
			int light =		GetRaceManager().EnemyData.g_LightAttackRate;
			int middle =	GetRaceManager().EnemyData.g_MiddleAttackRate;
			int heavy =		GetRaceManager().EnemyData.g_HeavyAttackRate;
			int total = light + middle + heavy;
	
			int rand = Random.Range(0, total);
			if (rand < light)
			{
				m_EnemyAttackStrength = ENEMY_ATTACK_STRENGTH.LIGHT;
			}
			else if (rand < light + middle)
			{
				m_EnemyAttackStrength = ENEMY_ATTACK_STRENGTH.MIDDLE;
			}
			else
			{
				m_EnemyAttackStrength = ENEMY_ATTACK_STRENGTH.HEAVY;
			}
		}
		else
		{
			m_EnemyAttackStrength = ENEMY_ATTACK_STRENGTH.LIGHT;
		}
	}


	/// <summary>
	/// Weather multiplier. RAIN rolls a new value in [0.8, 1.2] on every call, so two calls in one
	/// calculation can differ. The player's rain and wind disables return 1.0 only when isPlayer is
	/// true. Unlisted weather gives 1.0.
	/// </summary>
	private float GetWeatherRevision(bool isPlayer)
	{
		switch (GetRaceManager().BattleData.g_WeatherType)
		{
			case RaceBattleData.WEATHER_TYPE.SUNNY:	{	return	1.0f;	}
			case RaceBattleData.WEATHER_TYPE.RAIN:
			{
				if (isPlayer && GetRaceManager().PlayerData.IsDisableRain()){	return	1.0f;	}
				return	Random.Range(0.8f, 1.2f);
			}
			case RaceBattleData.WEATHER_TYPE.STRONG_WIND:
			{
				if (isPlayer && GetRaceManager().PlayerData.IsDisableStrongWind()){	return	1.0f;	}
				return	0.8f;
			}
		}
		return	1.0f;
	}

	/// <summary>
	/// Rolls whether the boss uses its skill (out of 10000 against g_ExerciseSkillRate) and stores
	/// the result on BossData, so each call rolls again. The skill bonus is added after the scaled
	/// attack is truncated.
	/// </summary>
	private int CalucBossAttackPower()
	{
		GetRaceManager().BossData.g_IsUseSkill = Random.Range(0,10000) < GetRaceManager().BossData.g_ExerciseSkillRate;
		int skillAttackUp = GetRaceManager().BossData.g_IsUseSkill ? GetRaceManager().BossData.g_SkillAttackUp : 0;
		
		int attack =			GetRaceManager().BossData.GetAttack();
		float battleTypeRate =	GetBattleTypeAffinityRevision(GetRaceManager().BossData.g_RacerType);
		float staminaRate =		GetRaceManager().BossData.g_Stamina <= 0 ? 0.1f : 1.0f;
		float weatherRate =		GetWeatherRevision(false);
		return	(int)(attack * battleTypeRate * staminaRate * weatherRate) + skillAttackUp;
	}

	/// <summary>
	/// Sums the basic power of every racer whose g_ActionTurn isn't −1, then scales the sum by the
	/// acting racer's train revision and critical. Returns true when the sum reaches the boss
	/// power. Example: 3000 × 1.2 = 3600 against a boss power of 3500 gives true.
	/// </summary>
	public bool JudgeKnockOutBoss(int playerRacerIdx)
	{
		int totalPlayerAttackPower = 0;
		for (int i=0; i<6; i++)
		{
			if (GetRaceManager().PlayerData.g_CharaData[i].g_ActionTurn == -1){continue;}
			totalPlayerAttackPower += CalucPlayerBasicAttackPower(i, true);
		}

		float critical = 1.0f;
		int rate =		GetPlayerCriticalRate(playerRacerIdx);
		if (Random.Range(0, 100) < rate)
		{
			critical = 2.0f;
		}

		int playerAvePower = (int)((float)totalPlayerAttackPower * GetTrainRevision(playerRacerIdx) * critical);
		int bossPower = CalucBossAttackPower();
		return	(playerAvePower >= bossPower);
	}

	/// <summary>
	/// Outside tutorial control, the boss enters only if it isn't already present, hasn't been
	/// knocked out, and playerRank ≤ g_AppearRank. Example: with appear rank 3, rank 2 enters and
	/// rank 4 doesn't.
	/// </summary>
	public bool IsEnterBoss(int playerRank)
	{
		// チュートリアルフラグ
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateEnterBoss())
		{
			if (!GetRaceManager().BossData.g_IsExist && !GetRaceManager().BossData.g_IsKnockOut && playerRank <= GetRaceManager().BossData.g_AppearRank)
			{
				return true;
			}
			return false;
		}
		else
		{
			return GetRacePhase().RaceTutorialCtrl.GetOperateEnterBossFlag();
		}
	}

	/// <summary>
	/// Once g_IsExist is set, IsEnterBoss returns false until KnockBoss clears it.
	/// </summary>
	public void EnterBoss()
	{
		GetRaceManager().BossData.g_IsExist = true;
	}

	/// <summary>
	/// Records the boss and adds its master-data exp and money to the current StageNum's results.
	/// Setting g_IsKnockOut stops IsEnterBoss from bringing the boss back.
	/// </summary>
	public void KnockBoss()
	{
		int bossId = GetRaceManager().BossData.g_BossId;
		MstRaceStageBattleBoss data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll.getData(bossId);
		
		GetRaceManager().ResultData.g_KnockDownBossId[GetRaceManager().StageNum] = bossId;
		GetRaceManager().ResultData.g_GetExp[GetRaceManager().StageNum] += data.exp;
		GetRaceManager().ResultData.g_GetMoney[GetRaceManager().StageNum] += data.money;
		GetRaceManager().BossData.g_IsExist		= false;
		GetRaceManager().BossData.g_IsKnockOut	= true;
	}

	/// <summary>
	/// Talk needs the front racer (g_AlignmentSeq[0]) to differ from the ace. Outside tutorial
	/// control it then passes a 50% roll and needs talk data for the (ace, front) pair. Under
	/// tutorial control it shows only when the tutorial flag is set and the data exists. On success
	/// the data and both racer indices are handed to PlayerTalk.
	/// </summary>
	public bool IsTalkPlayer()
	{
		// エースと被っていたらメッセージ無し
		if (GetRaceManager().PlayerData.g_AlignmentSeq[0] == GetRaceManager().PlayerData.g_AceRacerIdx)
		{
			return false;
		}

		// チュートリアル中で、メッセージなしならメッセージ無し
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateTalkPlayer())
		{
			// 事前に表示させるかどうかを指定されていないなら、50%。されているなら絶対出す
			if (Random.Range(0, 10000) < 5000){return false;}
		}

		// エースと位置が被っていないなら
		// トークデータあるかのチェック
		int upCharaId   = GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AceRacerIdx].g_CharaId;
		int downCharaId = GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AlignmentSeq[0]].g_CharaId;
		MstCharTalk data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharTalkAll.getData(upCharaId, downCharaId);
		
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateTalkPlayer())
		{
			if (data != null)
			{// 出力
				GetRacePhase().PlayerTalk.CharaTalkData = data;
				GetRacePhase().PlayerTalk.UpRacerIdx   = GetRaceManager().PlayerData.g_AceRacerIdx;
				GetRacePhase().PlayerTalk.DownRacerIdx = GetRaceManager().PlayerData.g_AlignmentSeq[0];
				return true;
			}
			return false;
		}
		else
		{// トークフラグがtrueで、設定データが存在したら出力
			if (GetRacePhase().RaceTutorialCtrl.GetOperateTalkPlayer() && data != null)
			{
				GetRacePhase().PlayerTalk.CharaTalkData = data;
				GetRacePhase().PlayerTalk.UpRacerIdx   = GetRaceManager().PlayerData.g_AceRacerIdx;
				GetRacePhase().PlayerTalk.DownRacerIdx = GetRaceManager().PlayerData.g_AlignmentSeq[0];
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// No drop once GetCardNum reaches 99. Entries are rolled in list order, each against its
	/// adjusted rate out of 10000; the first hit adds its reward_id and stops, so earlier entries
	/// take priority. Under tutorial control it returns false without rolling.
	/// </summary>
	public bool JudgeGetNormalCard()
	{
		if (GetRaceManager().GetCardNum >= 99)
		{
			return false;
		}
		List<MstRaceReward> list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceRewardAll.getDataList(GetRaceManager().RaceId);

		if (!GetRacePhase().RaceTutorialCtrl.IsOperateJudgeGetNormalCard())
		{
			for (int i=0; i<list.Count; i++)
			{
				if (Random.Range(0, 10000) < GetRaceManager().PlayerData.GetCardDropRate(list[i].rate))
				{
					GetRaceManager().PlayerData.g_GetRewardList.Add(list[i].reward_id);
					return true;
				}
			}
		}
		return	false;
	}

	// レアかそちらでないかを返す
	public	bool	JudgeGetRareCard()
	{
		if (GetRaceManager().GetCardNum >= 99)
		{
			return false;
		}

		// Unless the card limit is hit, one boss reward is always added: the rare one on a hit
		// (out of 10000, or when the tutorial flag says so), otherwise the normal one.
		MstRaceStageBattleBoss data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll.getData(GetRaceManager().BossData.g_BossId);

		// チュートリアルフラグ
		if (!GetRacePhase().RaceTutorialCtrl.IsOperateJudgeGetRareCard())
		{

			if (Random.Range(0, 10000) < GetRaceManager().PlayerData.GetCardDropRate(data.rare_reward_rate))
			{
				GetRaceManager().PlayerData.g_GetBossRareRewardList.Add(data.boss_rare_reward_id);
				return true;
			}

			GetRaceManager().PlayerData.g_GetBossRewardList.Add(data.boss_reward_id);
			return false;
		}
		else
		{
			// レアが決まっていたら
			if (GetRacePhase().RaceTutorialCtrl.GetOperateJudgeGetRareCard())
			{
				GetRaceManager().PlayerData.g_GetBossRareRewardList.Add(data.boss_rare_reward_id);
				return true;
			}

			GetRaceManager().PlayerData.g_GetBossRewardList.Add(data.boss_reward_id);
			return false;

		}
	}
	
	/// <summary>
	/// The as-cast yields null when the current manager isn't a RaceManager, and every method
	/// dereferences the result.
	/// </summary>
	private RaceManager	GetRaceManager()
	{
		return	SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	private RacePhase	GetRacePhase()
	{
		// Looks up the "RacePhase" phase object and its component again on every call.
		return GetRaceManager().getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

}
