/*
 * Drives the post-battle result screen. On Start it reads the bonus score for this stage and
 * battle, builds the ranking panel and picks which "next" caption to show. A chain of end-of-clip
 * handlers then reveals the ranking, the optional bonus, the optional card-get and finally the
 * next button. Each handler picks the following step and skips any step whose condition fails: a
 * bonus above zero, or a knocked-out boss. The button press is accepted once, blocks further input
 * with a guard collider and moves the race phase to BATTLE_RESULT_END.
 */
using UnityEngine;

public class BattleResultEffect : MonoBehaviour
{
    public GameObject m_RaceRankingUISetPos;
    public GameObject m_BrinkEffectSetPos;
	public GameObject m_ButtonObj;
	public GameObject m_ButtonGuardObj;
	public GameObject m_NextTextObj;
	public GameObject m_NextBattleTextObj;
	public GameObject m_BonusPointObj;
    
    /// <summary>
    /// Bonus for the current stage and battle. It is read once in SetBonusPoint and checked again
    /// when the ranking clip ends, to decide whether the bonus clip plays.
    /// </summary>
    private int m_GetBattleBonusPoint;

    /// <summary>
    /// Write-only from outside. It must be set before the bonus step ends, because only then is it
    /// read to choose the card-get clip.
    /// </summary>
    public bool IsKnockOutBoss
    {
        private get;
        set;
    }

    /// <summary>
    /// Latches the first press so repeated clicks cannot change the race state twice.
    /// </summary>
    protected bool m_IsPushBtn;

    void Start()
    {
        m_IsPushBtn = false;
        SetBonusPoint();
        CreatePlayerRank();

        // BattleNum is zero-based. With BattleNumMax 3, battle index 2 gives 3 >= 3, so the final
        // caption shows; indexes 0 and 1 show the next-battle caption.
        if (GetRaceManager().BattleNum + 1 >= GetRaceManager().BattleNumMax)
        {
            m_NextBattleTextObj.SetActive(false);
            m_NextTextObj.SetActive(true);
        }
        else
        {
            m_NextBattleTextObj.SetActive(true);
            m_NextTextObj.SetActive(false);
        }

    }

    public void Init()
    { 
    }

    RaceManager GetRaceManager()
    {
        return GameCtrl.Instance.currentManager as RaceManager;
    }

    protected RacePhase GetRacePhase()
    {
        return GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }

    //ボーナスポイント取得
    private void SetBonusPoint()
    {
        // The bonus panel is switched on only for a positive value; at zero or below its active
        // state is left untouched here.
        m_GetBattleBonusPoint = GetRaceManager().ResultData.g_GetBattleBonusPoint[ GetRaceManager().StageNum, GetRaceManager().BattleNum ];

        if (m_GetBattleBonusPoint > 0)
        { 
            m_BonusPointObj.SetActive(true);
            m_BonusPointObj.GetComponent<RaceNumSprite>().SetNum(m_GetBattleBonusPoint, "race_bonus_");
			m_BonusPointObj.GetComponent<RaceNumSprite>().Centering();
        }
    }

    //プレイヤーランク表示
    private void CreatePlayerRank()
    {
        // Event races get no ranking panel or rank effect at all.
        if (GetRaceManager().IsPlayEventRace)
        {
        }
        else
        { 
            GameObject rankingUI = null;

            bool isNextBattle = GetRaceManager().BattleNum < GetRaceManager().BattleNumMax - 1 ;
            if( isNextBattle )
            {
                rankingUI = GetRacePhase().CreateFrontEffect("RaceRankingPassUI");
            }
            else
            {
                rankingUI = GetRacePhase().CreateFrontEffect("RaceRankingUI");
            }
            
            // Reparenting keeps the world position, so the local transform is reset to snap the
            // panel exactly onto the anchor with no rotation or scale carried over.
            rankingUI.transform.parent = m_RaceRankingUISetPos.transform;
            rankingUI.transform.localPosition = Vector3.zero;
            rankingUI.transform.localRotation = Quaternion.identity;
            rankingUI.transform.localScale = Vector3.one;

            int playerRanking = GetRaceManager().PlayerRanking;
            rankingUI.GetComponent<RaceRankingUI>().SetRank( playerRanking, true , !isNextBattle );

            if( isNextBattle )
            {
                rankingUI.GetComponent<RaceRankingUI>().SetPass( playerRanking );
            }

            // Ranks 1 to 3 add the highlight effect. It is registered in the phase's
            // BattleUIEffect list so the phase holds it alongside its other effects.
            if( playerRanking <= 3 )
            {
                //限界強調エフェクト
                GameObject brinkEffect = GetRacePhase().CreateFrontEffect("BrinkRankEffect");
                brinkEffect.transform.parent = m_BrinkEffectSetPos.transform;
                brinkEffect.transform.localPosition = Vector3.zero;
                brinkEffect.transform.localRotation = Quaternion.identity;
                brinkEffect.transform.localScale = Vector3.one;
                GetRacePhase().BattleUIEffect.Add( brinkEffect );
            }
        }
    }

    protected virtual void EnterNextButton()
	{
        // Enabling the tween starts the button's slide-in. The guard collider stays on until
        // OnEndNextButtonEnterAnime clears it.
        m_ButtonObj.GetComponent<TweenPosition>().enabled = true;
	}

    void OnEndRankingEnterAnime()
    {
        animation.Stop();
        if(m_GetBattleBonusPoint > 0)
        {
            animation.PlayQueued("battle_result_battle_bonus_enter");
        }
        else
        {
            EnterNextButton();
        }
    }

    void OnEndBattleBonusEnterAnime()
    {
        animation.Stop();
        if (IsKnockOutBoss)
        {
            animation.PlayQueued("battle_result_card_get");
        }
        else
        {
            EnterNextButton();
        }
    }

    protected virtual void OnEndCardGetAnime()
    {
        animation.Stop();
        EnterNextButton();
    }

	void OnCreateBrinkEffect()
	{
        GetRacePhase().BattleUIEffect.Add(GetRacePhase().CreateFrontEffect("BrinkRankEffect"));
	}

    void OnEndNextButtonEnterAnime()
    {
        // The button becomes pressable only once its entry motion has finished.
        m_ButtonGuardObj.collider.enabled = false;
    }

    protected virtual void OnPushNextButton()
    {
        if (m_IsPushBtn == false)
        {
            m_IsPushBtn = true;
            // The guard goes back on before the state change so the button cannot be pressed again
            // during the transition.
            m_ButtonGuardObj.collider.enabled = true;
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_RESULT_END);
        }
    }
}
