/*
 * Holds the player's six racers and the ace and friend skill records, and derives attack, critical
 * and reward values from them. The attack, critical and reward getters scan both skill records,
 * ace first and friend second. Attack and critical also scan the racer's own assist effect list.
 * ReduceRemainBattleSkill counts these effects down between battles: it switches off spent ace or
 * friend skills and deletes expired assist entries. ExerciseAceSkillEffect spends starting-stamina
 * skills. Several loops and the OWN target use fixed indices 0 to 5, so the racer arrays must keep
 * exactly six slots.
 */
using System.Collections.Generic;

//Playerの管理データ
public class RacePlayerData
{
	//キャラクター情報
	public RacePlayerCharacterData[] g_CharaData;
	//エースのスキル情報
    public AceSkillData g_AceSkillData;
	//フレンドのスキル情報
    public AceSkillData g_FreindSkillData;
	//エースのIndex
    public int g_AceRacerIdx;
	//並び順
    public int[] g_AlignmentSeq;
	//使用する補助の人数
    public int g_AssistRacerNum;
	//リザルト画面で獲得した報酬のリスト
    public List<int> g_GetRewardList;
	//リザルト画面で獲得したボス撃破報酬のリスト
    public List<int> g_GetBossRewardList;
	//リザルト画面で獲得したボス撃破レア報酬のリスト
    public List<int> g_GetBossRareRewardList;

	/// <summary>
	/// Fills every one of the six slots with a fresh RacePlayerCharacterData, so no index from 0 to
	/// 5 is null; other methods loop to a literal 6 or use indices 0 and 5 directly, so this size
	/// must stay six.
	/// </summary>
	public RacePlayerData()
	{
		//レース開始時はキャラデータの初期化
		g_CharaData = new RacePlayerCharacterData[6];
		for(int index = 0; index < g_CharaData.Length; index++)
		{
			g_CharaData[index] = new RacePlayerCharacterData();
		}

		//レース開始時はスキルデータの初期化
		g_AceSkillData = new AceSkillData();
		g_FreindSkillData = new AceSkillData();

		//並び順を保存
		g_AlignmentSeq = new int[6];
		// The array has to be allocated first, since ResetAlignmentSeq only writes into it.
		ResetAlignmentSeq();
		
		//リザルト画面で獲得した報酬のリスト
		g_GetRewardList = new List<int>();
		//リザルト画面で獲得したボス撃破報酬のリスト
		g_GetBossRewardList = new List<int>();
		//リザルト画面で獲得したボス撃破レア報酬のリスト
		g_GetBossRareRewardList = new List<int>();
	}
	
	//行動順ランダム決めのためのリセット
    public void ResetActionTurn()
	{
		// Uses -1 as the reset value for every racer; this loop follows the array length rather
		// than a literal 6.
		for (int index = 0; index < this.g_CharaData.Length; ++index)
		{
			this.g_CharaData[index].g_ActionTurn = -1;
		}
	}

	//前レースの通過順位でのリセット
	public void ResetAlignmentSeq()
	{	
		for(int index = 0; index < 6; ++index)
		{
			// Gives descending values: slot 0 gets 5 and slot 5 gets 0, so the array becomes
			// [5,4,3,2,1,0].
			g_AlignmentSeq[index] = 5 - index;
		}
	}

	//プレイヤー側の行動回数
	public int GetActionNum()
	{
		// Example: two assist racers give 3 actions; GetAttackCollectionValue compares this count
		// with TEAM_NUM_PARAM_UP skills.
		return g_AssistRacerNum + 1;
	}

	//スタミナ減少
	public void Damage(int idx)
	{
		// Always one point per call; the clamp keeps stamina at zero on repeated calls, and at
		// zero SetExerciseAssistSkillState will not arm the assist skill.
		g_CharaData[idx].g_Stamina--;
		
		if(g_CharaData[idx].g_Stamina < 0)
			g_CharaData[idx].g_Stamina = 0;
	}
	//閾値を超えないようにスタミナ回復
	public void RecoverStamina(int idx, int recovey)
	{
		// Adds, then clamps to g_StaminaMax: stamina 8, max 10 and recovery 5 give 10. Only the
		// upper bound is enforced here.
		g_CharaData[idx].g_Stamina += recovey;
		
		if(g_CharaData[idx].g_Stamina > g_CharaData[idx].g_StaminaMax)
			g_CharaData[idx].g_Stamina = g_CharaData[idx].g_StaminaMax;
	}
	
	//レース続行(レース終了画面-リザルト-レース結果-レース続行で遷移した場合の状態を作る)
	public void SetContinueStatus()
	{
		//スタミナを全回復
		for(int index = 0; index < 6; ++index)
		{
			// Stamina is refilled before SetExerciseAssistSkillState runs because that method arms
			// the assist skill only when stamina is above zero.
			this.g_CharaData[index].g_Stamina = this.g_CharaData[index].g_StaminaMax;
			SetExerciseAssistSkillState(index);
		}
	}
	
	//トーク性キャラで応援したかどうかのフラグ初期化
	public void ResetTalkStatus()
	{
		for(int index = 0; index < g_CharaData.Length; index++)
		{
			// This clears the flag that makes GetAttackCollectionValue multiply attack by 1.5.
			g_CharaData[index].g_IsTalk = false;
		}
	}
	
	//攻撃力取得(レース状態で加算等するもの)
	public int GetAttack(int idx, bool isPlayerAttackTurn)
	{
		// Truncates toward zero after scaling: attack 101 with a 1.2 multiplier gives (int)121.2 =
		// 121.
		int atk = (int)(this.g_CharaData[idx].g_Attack * GetAttackCollectionValue(idx, isPlayerAttackTurn));
		return atk;
	}
	
	//攻撃力補正値取得
	public float GetAttackCollectionValue(int idx, bool isPlayerAttackTurn)
	{
		// Starts at 1.0 and multiplies in each bonus that applies, so bonuses compound: ace
		// ATTACK_UP 20 and friend ATTACK_UP 10 give 1.2 × 1.1 = 1.32.
		float corection = 1.0f;
		// Slot 0 is the ace skill and slot 1 the friend skill; the OWN case below depends on this
		// order.
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        
        for(int index = 0; index < 2; index++)
		{
		    bool isTarget = false;
		   	// Skills whose flag ReduceRemainBattleSkill or ExerciseAceSkillEffect has cleared add
		   	// nothing here.
		   	if(temp_datas[index].g_IsCanUseSkill)
		   	{
                switch(temp_datas[index].g_EffectTargetType)
                {
                    case MstSkillAce.TARGET_TYPE.OWN:    
                        // OWN ties the ace skill to racer 0 and the friend skill to racer 5.
                        isTarget = (index == 0 && idx == 0) || (index == 1 && idx == 5);
                        break;
                    case MstSkillAce.TARGET_TYPE.ACE:
                        isTarget = g_AceRacerIdx == idx;
                        break;
                    case MstSkillAce.TARGET_TYPE.SPRINTER:
                        isTarget = g_CharaData[idx].g_RacerType == MstItemCard.RACER_TYPE.SPRINTER;
                        break;
                    case MstSkillAce.TARGET_TYPE.CLIMBER:
                        isTarget = g_CharaData[idx].g_RacerType == MstItemCard.RACER_TYPE.CLIMBER;
                        break;
                    case MstSkillAce.TARGET_TYPE.ALLROUNDER:
                        isTarget = g_CharaData[idx].g_RacerType == MstItemCard.RACER_TYPE.ALLROUNDER;
                        break;
                    case MstSkillAce.TARGET_TYPE.ALL_TEAM:
                        isTarget = true;
                        break;
                    case MstSkillAce.TARGET_TYPE.SOUHOKU:
                        isTarget = g_CharaData[idx].g_TeamType == MstItemCard.TEAM_TYPE.SOUHOKU;
                        break;
                    case MstSkillAce.TARGET_TYPE.HAKONE:
                        isTarget = g_CharaData[idx].g_TeamType == MstItemCard.TEAM_TYPE.HAKONE;
                        break;
                    case MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI:
                        isTarget = g_CharaData[idx].g_TeamType == MstItemCard.TEAM_TYPE.KYOTO_HUSHIMI;
                        break;
                }
                
                // Any target type not handled above leaves isTarget false, so that skill is
                // ignored for this racer.
                if(isTarget)
                {
                    switch(temp_datas[index].g_SkillEffectType)
                    {
                        case MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_UP:
						    // EffectSize is a percentage added to 100: size 20 gives 120 × 0.01 =
						    // 1.2.
						    corection *= (temp_datas[index].g_EffectSize + 100) * 0.01f;
                            break;
                        //チーム人数
						case MstSkillAce.SKILL_EFFECT_TYPE.TEAM_NUM_PARAM_UP:
						    // Applies only on the player's attack turn and only when the action
						    // count reaches g_RemainBattle. Here g_RemainBattle works as a
						    // required head count, and ReduceRemainBattleSkill never counts this
						    // type down. Example: 2 assists give 3 actions, so a value of 3
						    // applies and 4 does not.
						    if(isPlayerAttackTurn && GetActionNum() >= temp_datas[index].g_RemainBattle)
						    	corection *= (temp_datas[index].g_EffectSize + 100) * 0.01f;
						    break;
						    
						//天候
						case MstSkillAce.SKILL_EFFECT_TYPE.SUNNY_ATTACK_UP:
						    // Weather is read through GetRaceManager; if the current manager is
						    // not a RaceManager, the as cast yields null and this access throws.
						    if(GetRaceManager().BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.SUNNY)
						    	corection *= (temp_datas[index].g_EffectSize + 100) * 0.01f;
						    break;
	    	            case MstSkillAce.SKILL_EFFECT_TYPE.RAIN_ATTACK_UP:
						    if(GetRaceManager().BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.RAIN)
						    	corection *= (temp_datas[index].g_EffectSize + 100) * 0.01f;
						    break;
                        case MstSkillAce.SKILL_EFFECT_TYPE.STRONG_WIND_ATTACK_UP:
						    if(GetRaceManager().BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.STRONG_WIND)
						    	corection *= (temp_datas[index].g_EffectSize + 100) * 0.01f;
						    break;
                    }
                }
            }
        }
        
        // The racer's own assist effects apply without any target check, each ATTACK_UP
        // compounding the same way as the skills above.
        for(int index = 0; index < this.g_CharaData[idx].g_EffectAssistSkillData.Count; index++)
		{
			AssistSkillData now_data = this.g_CharaData[idx].g_EffectAssistSkillData[index];
			switch(now_data.g_SkillEffectType)
            {
                case MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_UP:
				    corection *= (now_data.g_EffectSize + 100) * 0.01f;
                    break;
			}
		}
		
		// Multiplies the whole product, so 1.32 becomes 1.98.
		if(g_CharaData[idx].g_IsTalk)
		{
			//トーク効果1.5倍
			corection *= 1.5f;
		}
		
		return corection;
	}
	
	//現在アクティブなスキルの効果をカウントダウン
	public void ReduceRemainBattleSkill()
	{
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        
        for(int index = 0; index < 2; index++)
		{
		   	// Only usable skills with 1 to 98 battles left count down; 99 or more never decreases,
		   	// so it behaves as unlimited, and 0 or less is left as is.
		   	if(temp_datas[index].g_IsCanUseSkill && temp_datas[index].g_RemainBattle > 0 &&  temp_datas[index].g_RemainBattle < 99)
		   	{
                switch(temp_datas[index].g_SkillEffectType)
                {
					//報酬増はレースからしか使わないキーワードなので減らさない
					//草原で使用できないものは減らさないようにする(味方数、天候系)
						
					case MstSkillAce.SKILL_EFFECT_TYPE.GET_MONEY_UP:
					case MstSkillAce.SKILL_EFFECT_TYPE.CARD_DROP_RATE_UP:
					case MstSkillAce.SKILL_EFFECT_TYPE.GET_EXP_UP:
					case MstSkillAce.SKILL_EFFECT_TYPE.TEAM_NUM_PARAM_UP:
					case MstSkillAce.SKILL_EFFECT_TYPE.INIT_STAMINA_UP:
					case MstSkillAce.SKILL_EFFECT_TYPE.RAIN_DISABLE:
					case MstSkillAce.SKILL_EFFECT_TYPE.STRONG_WIND_DISABLE:
						break;
					
					default:
						// Example: 2 becomes 1 and the skill stays usable; 1 becomes 0 and the
						// skill is switched off, so the attack, critical and reward getters ignore
						// it from then on.
						temp_datas[index].g_RemainBattle--;
		                if(temp_datas[index].g_RemainBattle <= 0)
		                    temp_datas[index].g_IsCanUseSkill = false;
		                break;   
		        }
            }
        }
        
		for(int racerIndex = 0; racerIndex < 6; racerIndex++)
		{
        	for(int index = 0; index < g_CharaData[racerIndex].g_EffectAssistSkillData.Count; index++)
			{
			    // Assist entries at 99 or more are not counted down, and STAMINA_RECOVERY and
			    // SKILL_CAHRGE entries keep their count.
			    if(g_CharaData[racerIndex].g_EffectAssistSkillData[index].g_RemainBattle < 99)
				{
					switch(g_CharaData[racerIndex].g_EffectAssistSkillData[index].g_SkillEffectType)
					{
						case MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_RECOVERY:
						case MstSkillAssist.SKILL_EFFECT_TYPE.SKILL_CAHRGE:
							break;
						
						default:
							g_CharaData[racerIndex].g_EffectAssistSkillData[index].g_RemainBattle--;
				        	break;   
					}
				}
				
				//残り戦闘回数0を下回ったら削除
				if(g_CharaData[racerIndex].g_EffectAssistSkillData[index].g_RemainBattle <= 0)
				{
				    // The decrement offsets RemoveAt shifting the next entry into this slot, so
				    // none is skipped; entries already at 0 or less are removed even when their
				    // type is not counted down.
				    g_CharaData[racerIndex].g_EffectAssistSkillData.RemoveAt(index);
				    index--;
				}
			}
		}
	}

    //レース開始後スキル発動。スタミナMAX増加量を変動させる。
	public void ExerciseAceSkillEffect()
	{	
		// Only INIT_STAMINA_UP skills act here, and the effect type alone decides this, not
		// g_IsCanUseSkill.
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
		
		for(int index = 0; index < 2; index++)
		{
            switch(temp_datas[index].g_SkillEffectType)
            {
                case MstSkillAce.SKILL_EFFECT_TYPE.INIT_STAMINA_UP:
					switch(temp_datas[index].g_EffectTargetType)
					{
				        case MstSkillAce.TARGET_TYPE.ACE:
				            // Raises the maximum stamina of the racer at g_AceRacerIdx only, by
				            // g_EffectSize.
				            g_CharaData[g_AceRacerIdx].AddStaminaMax(temp_datas[index].g_EffectSize);
				            break;
				            
				        case MstSkillAce.TARGET_TYPE.OWN:   
                        case MstSkillAce.TARGET_TYPE.SPRINTER:
				        case MstSkillAce.TARGET_TYPE.CLIMBER: 
				        case MstSkillAce.TARGET_TYPE.ALLROUNDER:
                        case MstSkillAce.TARGET_TYPE.ALL_TEAM:
					    case MstSkillAce.TARGET_TYPE.SOUHOKU:
					    case MstSkillAce.TARGET_TYPE.HAKONE:
					    case MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI:
						for(int racerIndex = 0; racerIndex < g_CharaData.Length; racerIndex++)
						{
						    // Starting true lets ALL_TEAM, which has no branch below, reach every
						    // racer; OWN picks racer 0 for the ace skill and racer 5 for the
						    // friend skill, as in GetAttackCollectionValue.
						    bool isTarget = true;
						    if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.OWN)
						        isTarget = (index == 0 && racerIndex == 0) || (index == 1 && racerIndex == 5);
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.SPRINTER)
						        isTarget = g_CharaData[racerIndex].g_RacerType == MstItemCard.RACER_TYPE.SPRINTER;
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.CLIMBER)
						        isTarget = g_CharaData[racerIndex].g_RacerType == MstItemCard.RACER_TYPE.CLIMBER;
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.ALLROUNDER)
						        isTarget = g_CharaData[racerIndex].g_RacerType == MstItemCard.RACER_TYPE.ALLROUNDER;
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.SOUHOKU)
						        isTarget = g_CharaData[racerIndex].g_TeamType == MstItemCard.TEAM_TYPE.SOUHOKU;
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.HAKONE)
						        isTarget = g_CharaData[racerIndex].g_TeamType == MstItemCard.TEAM_TYPE.HAKONE;
						    else if(temp_datas[index].g_EffectTargetType == MstSkillAce.TARGET_TYPE.KYOTO_HUSHIMI)
						        isTarget = g_CharaData[racerIndex].g_TeamType == MstItemCard.TEAM_TYPE.KYOTO_HUSHIMI;
						        
						    if(isTarget)
							    g_CharaData[racerIndex].AddStaminaMax(temp_datas[index].g_EffectSize);
						}
						break;
						
						// Target types not listed add nothing, but the skill is still switched off
						// after this switch.
						default:
						break;
					}
					
                    //人生に一回しか使えない		                    
					temp_datas[index].g_IsCanUseSkill = false;
                    break;  
                    
                default:
                    break;
            }
        }
	}
	
	
	//ドロップ率変化
	public int GetCardDropRate(int baseRate)
	{
		int corected = baseRate;
	    AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        
        for(int index = 0; index < 2; index++)
		{
		   	if(temp_datas[index].g_IsCanUseSkill)
		   	{
                switch(temp_datas[index].g_SkillEffectType)
                {
                    case MstSkillAce.SKILL_EFFECT_TYPE.CARD_DROP_RATE_UP:
				        // Each usable skill adds its percentage of the original base, not of the
				        // running total, and each share is truncated separately: two 25% skills on
				        // 200 give 200 + 50 + 50 = 300.
				        corected +=  (int)(baseRate * (temp_datas[index].g_EffectSize * 0.01f));
                        break;
                }   
            }
        }
		
		return corected;
	}
	
	//獲得金額変化
	public int GetMoneyCorected(int baseMoney)
	{
		// Same additive rule as GetCardDropRate: one usable 25% GET_MONEY_UP turns 1000 into 1250.
		int corected = baseMoney;
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        for(int index = 0; index < 2; index++)
		{
		   	if(temp_datas[index].g_IsCanUseSkill)
		   	{
                switch(temp_datas[index].g_SkillEffectType)
                {
                    case MstSkillAce.SKILL_EFFECT_TYPE.GET_MONEY_UP:
				        corected += (int)(baseMoney * (temp_datas[index].g_EffectSize * 0.01f));
                        break;
                }   
            }
        }
		
		return corected;
	}
	
	//獲得経験値変化
	public int GetExpCorrected(int baseExp)
	{
		// Same rule for GET_EXP_UP; each share is cast to int before it is added.
		int corected = baseExp;
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        for(int index = 0; index < 2; index++)
		{
		   	if(temp_datas[index].g_IsCanUseSkill)
		   	{
                switch(temp_datas[index].g_SkillEffectType)
                {
                    case MstSkillAce.SKILL_EFFECT_TYPE.GET_EXP_UP:
				        corected += (int)(baseExp * (temp_datas[index].g_EffectSize * 0.01f));
                        break;
                }   
            }
        }
		
		return corected;
	}
	
	
	//クリティカル確率増加
	public int GetCriticalRateRevision(int idx)
	{
		// Returns a flat amount starting at 0, not a multiplier. Usable ace and friend
		// CRITICAL_RATE_UP skills count for every racer without a target check, and the racer's
		// assist entries add on top: skills of 5 and 3 plus an assist of 2 give 10.
		int corected = 0;

		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        for(int index = 0; index < 2; index++)
		{
		   	if(temp_datas[index].g_IsCanUseSkill)
		   	{
                switch(temp_datas[index].g_SkillEffectType)
                {
                    case MstSkillAce.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP:
				        corected += temp_datas[index].g_EffectSize;
                        break;
                }   
            }
        }
        
        for(int index = 0; index < this.g_CharaData[idx].g_EffectAssistSkillData.Count; index++)
		{
			AssistSkillData now_data = this.g_CharaData[idx].g_EffectAssistSkillData[index];
			switch(now_data.g_SkillEffectType)
            {
                case MstSkillAssist.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP:
				    corected += now_data.g_EffectSize;
                    break;
			}
		}
		
	    return corected;
	}
	
	public bool IsDisableRain()
	{
		// True when either the ace or the friend skill has type RAIN_DISABLE; g_IsCanUseSkill is
		// not read, and ReduceRemainBattleSkill never counts this type down.
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        for(int index = 0; index < 2; index++)
		{
		   	if(temp_datas[index].g_SkillEffectType == MstSkillAce.SKILL_EFFECT_TYPE.RAIN_DISABLE)
		   	{
                return true;
            }
        }
        return false;
	}
	
	public bool IsDisableStrongWind()
	{
		// Same test as IsDisableRain, for STRONG_WIND_DISABLE.
		AceSkillData[] temp_datas = {this.g_AceSkillData, this.g_FreindSkillData};
        for (int index = 0; index < 2; index++)
		{
		   	if (temp_datas[index].g_SkillEffectType == MstSkillAce.SKILL_EFFECT_TYPE.STRONG_WIND_DISABLE)
		   	{
                return true;
            }
        }
        return false;
	}

	//補助コマンドが使用できる状態なら発動中に変更
	public void SetExerciseAssistSkillState(int idx)
	{
	    //使用できるかセット
	    if(this.g_CharaData[idx].g_AssistSkillData.g_IsCanUseSkill)
	    {
	        //スタミナ0以外で発動中へ
	        if(g_CharaData[idx].g_Stamina > 0)
	        {
	            // Arming also zeroes g_CanNotExerciseAssistSkillBattleCount; a racer with an
	            // unusable assist skill or zero stamina is left unchanged rather than disarmed.
	            g_CharaData[idx].g_IsCanExerciseAssistSkill = true;
	            g_CharaData[idx].g_CanNotExerciseAssistSkillBattleCount = 0;
	        }
	    }
	}
	
	//キャラに補助スキルデータを追加
	public void AddAssistSkill(int idx, AssistSkillData skillData)
	{
	    // Stores a new instance carrying only the effect size, target type, remaining battles and
	    // effect type, so the countdown in ReduceRemainBattleSkill changes this entry, not
	    // skillData.
	    AssistSkillData data = new AssistSkillData();
		data.g_EffectSize = skillData.g_EffectSize;
		data.g_EffectTargetType = skillData.g_EffectTargetType;
		data.g_RemainBattle = skillData.g_RemainBattle;
		data.g_SkillEffectType = skillData.g_SkillEffectType;
		
	    g_CharaData[idx].g_EffectAssistSkillData.Add(data);
	}
	
	private RaceManager GetRaceManager()
	{
		// The as cast gives null when the current manager is not a RaceManager.
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

}
