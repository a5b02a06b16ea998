/*
 * Controls the racer-selection HUD: a top panel with ace and assist slots, and a lower status
 * panel of draggable racer cards. Each select mode shows its slot's overlay and enables only that
 * slot's collider. Choosing a card shows it in the slot and hides its drag source until
 * ResetRacerDragObj restores all sources. Per-card guards, drag enabling, and overlays for zero
 * stamina or a usable skill are set separately. A full-screen touch guard and a card parameter
 * panel sit on top.
 */
using UnityEngine;

public class PlayerStatusInfoCtrl : MonoBehaviour
{
    public GameObject[]		m_RacerSpriteObj;				//走者顔画像
    public GameObject[]		m_RacerDragObj;					//ドラッグオブジェクト
    public GameObject[]		m_RacerDragGuardObj;			//ドラッグガード
    public GameObject[]     m_RacerDragZeroStaminaOverlayObj;   //スタミナ0枠
    public GameObject[]     m_RacerDragSkillOverlayObj;         //カードスキル枠
    public GameObject		m_AssistRacerEffectSetPos;		//エフェクト配置座標
    public GameObject		m_AceRacerEffectSetPos;			//エフェクト配置座標
	public GameObject		m_RacerSetPanel;				//トップ走者編成パネル
    public GameObject       m_RacerStatusPanel;             //下部走者編成パネル
    public GameObject		m_AceRacerSetPos;				//エース走者配置座標
	public GameObject		m_AssistRacerSetPos;			//アシスト走者配置座標
	public GameObject		m_AceRacerOverlayObj;			//エース走者重ね画像
	public GameObject		m_AssistRacerOverlayObj;		//アシスト走者重ね画像
	public GameObject 		m_SelectAceRacerCardObj;		//選択中のエースカード画像
	public GameObject 		m_SelectAssistRacerCardObj;		//選択中のアシストカード画像
    public GameObject       m_TouchGuardObj;                //全画面タッチガード
    public GameObject m_ParameterInfoUIObj;               //カードパラメータ情報UI
	
	/// <summary>
	/// Tracks whether the top panel is shown, so the enter and exit clips only play on a real
	/// change.
	/// </summary>
	private bool m_IsDrawRacerSetPanel;
	
	
	// Use this for initialization
	void Start ()
	{
		// Starts with both slot overlays off, the top panel hidden and the parameter panel closed.
		SetBrinkAceRacerSetObj( false );
		SetBrinkAssistRacerSetObj( false );
		
		HiddenRacerSetPanel();
        m_ParameterInfoUIObj.SetActive( false );
    }
	
    /// <summary>
    /// 全画面ガードの設定
    /// </summary>
    public void SetActiveTouchGuard( bool isActive )
    {
        // An enabled collider blocks touches beneath it; both select modes turn it off.
        m_TouchGuardObj.collider.enabled = isActive;
    }

	public GameObject GetCharaSprite( int idx )
	{
		return m_RacerSpriteObj[ idx ];
	}
	
	public void EnterRacerSetPanel()
	{
		if( m_IsDrawRacerSetPanel == false )
		{
			m_IsDrawRacerSetPanel = true;
			m_RacerSetPanel.animation.Stop();
			m_RacerSetPanel.animation.PlayQueued( "racer_set_panel_enter" );
		}
	}
	
	public void ExitRacerSetPanel()
	{
		if( m_IsDrawRacerSetPanel == true )
		{
			m_IsDrawRacerSetPanel = false;
			m_RacerSetPanel.animation.Stop();
			m_RacerSetPanel.animation.PlayQueued( "racer_set_panel_exit" );
		}
	}
	
	public void HiddenRacerSetPanel()
	{
		// Unlike Exit, this clears the flag and plays the hidden clip unconditionally, so the next
		// EnterRacerSetPanel always plays its clip.
		m_IsDrawRacerSetPanel = false;
		m_RacerSetPanel.animation.Stop();
		m_RacerSetPanel.animation.PlayQueued( "racer_set_panel_hidden" );
	}
    
    //ステータスパネル
    public void EnterRacerStatusPanel( )
    {
        m_RacerStatusPanel.animation.Stop();
        m_RacerStatusPanel.animation.PlayQueued("racer_status_panel_enter");
    }

    public void ExitRacerStatusPanel()
    {
        m_RacerStatusPanel.animation.Stop();
        m_RacerStatusPanel.animation.PlayQueued("racer_status_panel_exit");
    }

	public void SetAceSelectMode()
	{
		EnterRacerSetPanel();
		SetBrinkAceRacerSetObj( true );
		// Only the ace slot accepts drops here, and the touch guard is lifted so cards can be
		// dragged.
		m_AceRacerSetPos.collider.enabled = true;
		m_AssistRacerSetPos.collider.enabled = false;
        SetActiveTouchGuard( false );
	}
	
	public void SetAssistSelectMode()
	{
		EnterRacerSetPanel();
		SetBrinkAssistRacerSetObj( true );
		m_AceRacerSetPos.collider.enabled = false;
		m_AssistRacerSetPos.collider.enabled = true;
        SetActiveTouchGuard( false );
	}

	public void SetBrinkAceRacerSetObj( bool isBrink )
	{
		m_AceRacerOverlayObj.SetActive( isBrink );
	}
	
	public void SetBrinkAssistRacerSetObj( bool isBrink )
	{
		m_AssistRacerOverlayObj.SetActive( isBrink );
	}

    /// <summary>
    /// カードパラメータ情報UI開始
    /// </summary>
    public void EnterCharaParamInfoUI( RacePlayerCharacterData charaData, Texture tex )
    {
        m_ParameterInfoUIObj.GetComponent<CharaParameterInfoUI>().SetData( charaData, tex );
        m_ParameterInfoUIObj.SetActive( true );
    }

	public void SelectAce( int idx, Texture tex )
	{
		AssetImage.attach( m_SelectAceRacerCardObj, tex );
		m_AssistRacerSetPos.collider.enabled = false;
		m_SelectAceRacerCardObj.SetActive( true );
		m_AceRacerOverlayObj.SetActive( false );
		// The chosen card's drag source is hidden so the same racer cannot be dropped again.
		m_RacerDragObj[ idx ].SetActive( false );
	}
	
	public void SelectAssist( int idx, Texture tex )
	{
		AssetImage.attach( m_SelectAssistRacerCardObj, tex );
		m_AssistRacerSetPos.collider.enabled = false;
		m_SelectAssistRacerCardObj.SetActive( true );
		m_AssistRacerOverlayObj.SetActive( false );
		m_RacerDragObj[ idx ].SetActive( false );
	}
	
	public void ResetAce()
	{
		m_SelectAceRacerCardObj.SetActive( false );
	}
	
	public void ResetAssist()
	{
		m_SelectAssistRacerCardObj.SetActive( false );
	}

	public void ResetRacerDragObj()	
	{
		foreach( GameObject dragObj in m_RacerDragObj )
		{
			// Restores every drag source hidden by SelectAce or SelectAssist.
			dragObj.SetActive( true );
		}
	}
    public void ResetRacerStatusPanel()
    {
        // Fixed at six slots, so both overlay arrays need at least six entries.
        for (int i = 0; i < 6; i++)
        {
            m_RacerDragSkillOverlayObj[i].SetActive(false);
            m_RacerDragZeroStaminaOverlayObj[i].SetActive(false);
        }
    }
	
	public void AllActiveRacerSelectGuard()
	{
		for( int i=0; i<m_RacerDragGuardObj.Length; ++i )
		{
			m_RacerDragGuardObj[ i ].SetActive( true );
		}
	}
	
	public void ClearRacerSelectGuard()
	{
		for( int i=0; i<m_RacerDragGuardObj.Length; ++i )
		{
			m_RacerDragGuardObj[ i ].SetActive( false );
		}
	}
	
	public void SetActiveRacerSelectGuard( int idx,  bool isActive )
	{
		m_RacerDragGuardObj[ idx ].SetActive( isActive );
	}
	
	public void SetEnableRacerDrag( bool isEnable )
	{
		for( int i=0; i<m_RacerDragObj.Length; ++i )
		{
			// Only the drag component is toggled; the cards stay visible.
			m_RacerDragObj[ i ].GetComponent<UIDragObject>().enabled = isEnable;
		}
	}

    /// <summary>
    /// プレイヤーカードスキルを使用可能を確認し、表示を切り替える
    /// </summary>
    public void SetPlayerSelectState(RacePlayerData playerData)
    {
        // Zero stamina takes priority: a racer with stamina 0 whose skill is usable shows only the
        // zero-stamina frame. Entries 0 to 5 of g_CharaData must exist.
        for (int i = 0; i < 6; i++)
        {
            if (playerData.g_CharaData[i].g_Stamina <= 0)
            {//スタミナ０
                m_RacerDragSkillOverlayObj[i].SetActive(false);
                m_RacerDragZeroStaminaOverlayObj[i].SetActive(true);
            }
            else if (playerData.g_CharaData[i].g_IsCanExerciseAssistSkill)
            {//スキル使用可能
                m_RacerDragSkillOverlayObj[i].SetActive(true);
                m_RacerDragZeroStaminaOverlayObj[i].SetActive(false);
            }
            else
            {//通常
                m_RacerDragSkillOverlayObj[i].SetActive(false);
                m_RacerDragZeroStaminaOverlayObj[i].SetActive(false);
            }
        }
    }

    public bool IsActiveCharaParameterInfoUI()
    {
        // activeSelf reports the panel's own flag, regardless of whether its parents are active.
        return m_ParameterInfoUIObj.activeSelf;
    }
}
