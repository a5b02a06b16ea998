/*
 * Shows the battle intro. Start fills the stage sprite, the "BATTLEn" label and the battle-type
 * caption, then spawns a level UI prefab chosen by the total battle count and places it under its
 * anchor. Animation callbacks then run in order: fade-in, enter clip, start button plus level
 * slide. On press the exit clip plays, and its end moves the race phase to
 * BATTLE_START_EFFECT_END.
 */
using UnityEngine;


public class BattleStartEffect : MonoBehaviour
{
	public GameObject m_StageNumSprite;
	public GameObject m_BattleNumText;
	public GameObject m_CaptionSprite;
	public GameObject m_BattleLevelUISetPos;
	public GameObject m_BattleStartBtnObj;
	public GameObject m_FadeSprite;

	private GameObject m_BattleLevelUIObj;
	
	void Start()
	{
		// StageNum and BattleNum are zero-based and shown one-based: stage 0, battle 1 yields
		// "emo_stage1_battlesta" and "BATTLE2".
		m_StageNumSprite.GetComponent<UISprite>().spriteName = string.Format("emo_stage{0}_battlesta", GetRaceManager().StageNum+1);
		m_StageNumSprite.GetComponent<UISprite>().MakePixelPerfect();
		
		m_BattleNumText.GetComponent<UILabel>().text = string.Format("BATTLE{0}", GetRaceManager().BattleNum+1 );
        SetCaptionSprite();
		
		// The prefab name carries BattleNumMax, e.g. "BattleLevelUI_3" for a three-battle stage,
		// so a prefab must exist for each count used.
		m_BattleLevelUIObj = GetRacePhase().CreateFrontEffect( "BattleLevelUI_" + GetRaceManager().BattleNumMax );
		m_BattleLevelUIObj.transform.parent = m_BattleLevelUISetPos.transform;
		m_BattleLevelUIObj.transform.localPosition = Vector3.zero;
		m_BattleLevelUIObj.transform.localRotation = Quaternion.identity;
		m_BattleLevelUIObj.transform.localScale = Vector3.one;
		
		m_BattleLevelUIObj.GetComponent<BattleLevelUI>().Init();
		m_BattleLevelUIObj.GetComponent<BattleLevelUI>().SetBattleStartEffectMode();
	}

    private void SetCaptionSprite()
    {
        UISprite captionSpriteUIScript = m_CaptionSprite.GetComponent<UISprite>();

        // A battle type without a case keeps the sprite's previous name, and MakePixelPerfect
        // still resizes to it.
        switch (GetRaceManager().BattleData.g_BattleType[GetRaceManager().BattleNum])
        {
            case RaceBattleData.BATTLE_TYPE.HOT_SPOT:
                captionSpriteUIScript.spriteName = "emo_battleinfo_h1";
                break;
            case RaceBattleData.BATTLE_TYPE.KING_OF_MOUNTAIN:
                captionSpriteUIScript.spriteName = "emo_battleinfo_s1";
                break;
            case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_FLAT:
                captionSpriteUIScript.spriteName = "emo_battleinfo_h2";
                break;
            case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_HILL:
                captionSpriteUIScript.spriteName = "emo_battleinfo_s2";
                break;
        }

        captionSpriteUIScript.MakePixelPerfect();
    }

    RaceManager GetRaceManager()
    {
        return GameCtrl.Instance.currentManager as RaceManager;
	}
	protected RacePhase GetRacePhase()
	{
        return GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
	}
	
	protected virtual void MoveLevelUI()
	{
		TweenPosition levelUITweenPos = m_BattleLevelUISetPos.GetComponent<TweenPosition>();
		levelUITweenPos.enabled = true;
		
		//- x移動
		Vector3 to = m_BattleLevelUIObj.GetComponent<BattleLevelUI>().GetLevelSetPos( GetRaceManager().BattleNum );
		// The target is the current battle's level position mirrored in x, with y held at the
		// tween's start height and z flattened. For example, (120, 40, 5) becomes (-120, from.y,
		// 0).
		to.x *= -1.0f; 
		to.y = levelUITweenPos.from.y;
        to.z = 0.0f;
		levelUITweenPos.to = to;
		
		// Reset rewinds the tween so Play(true) runs forward from the start even if it has played
		// before.
		levelUITweenPos.Reset();
		levelUITweenPos.Play( true );
	}
	
	//===========
	//NGUIの機能
	//===========
	
	protected virtual void OnBattleStartButton()
    {
		// Disabling the collider first makes the start press one-shot.
		m_BattleStartBtnObj.collider.enabled = false;
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
        animation.Stop();
        animation.PlayQueued("battle_start_exit");
	}
	
    void OnEndFadeIn()
    {
        animation.Stop();
        animation.PlayQueued("battle_start_enter");
        // The fade sprite is turned off only once fade-in has ended, so it no longer covers the
        // screen.
        m_FadeSprite.SetActive(false);
    }

    protected virtual void OnEndEnterAnime()
    {
        m_BattleStartBtnObj.SetActive(true);
        MoveLevelUI();
    }

    protected virtual void OnEndExitAnime()
	{
        GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_START_EFFECT_END);
	}
}
