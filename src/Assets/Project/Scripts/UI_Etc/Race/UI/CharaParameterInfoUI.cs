/*
 * Shows a racer's details when the player touches it: portrait, name, attack, assist skill and
 * stamina icons, plus effects for a usable skill or empty stamina. m_IsTouchPanel gates closing
 * and is false until the enter animation ends. If the tutorial permits it, a screen touch clears
 * the flag, may advance the tutorial dialog and queues the exit animation, whose end deactivates
 * the object.
 */
using UnityEngine;

/// <summary>
/// プレイヤーがタッチ時に表示する情報のＵＩ
/// </summary>
public class CharaParameterInfoUI : MonoBehaviour
{
	/// <summary>キャラスプライトオブジェクト</summary>
	public GameObject m_CharaSpriteObj;
	/// <summary>キャラ名テキストオブジェクト</summary>
	public GameObject m_CharaNameTextObj;
	/// <summary>アタックテキストオブジェクト</summary>
	public GameObject m_AttackTextObj;
    /// <summary>スキル名テキストオブジェクト</summary>
    public GameObject m_SkillNameTextObj;
    /// <summary>スキルレベル用キャプションオブジェクト</summary>
    public GameObject m_SkillLevelCaptionObj;
	/// <summary>スキルレベルテキストオブジェクト</summary>
	public GameObject m_SkillLevelTextObj;
	/// <summary>スキルの説明テキストオブジェクト</summary>
	public GameObject m_SkillDescriptTextObj;
    /// <summary>スタミナアイコンオブジェクト</summary>
    public GameObject[] m_StaminaIconObj;
    /// <summary>スタミナエフェクト</summary>
    public GameObject m_ZeroStaminaStateFxObj;
    /// <summary>スキルエフェクト</summary>
    public GameObject m_SkillStateFxObj;

    /// <summary>画面をタッチ可能か</summary>
    bool m_IsTouchPanel = false;

    void Start()
    {
        // 演出途中のタッチで終了するのを防ぐ
        m_IsTouchPanel = false;
    }

	/// <summary>データをセットする</summary>
	public void SetData( RacePlayerCharacterData data, Texture tex )
	{
        // キャラボタンスプライトオブジェクト
        AssetImage.attach(m_CharaSpriteObj, tex);
		// キャラクター名テキストオブジェクト
		m_CharaNameTextObj.GetComponent<UILabel>().text = data.g_Name;
		// アタックテキストオブジェクト
		m_AttackTextObj.GetComponent<UILabel>().text = data.g_Attack.ToString();
        
        //---スキルデータがあるか-------------------------------------------
        // スキルテキスト
        m_SkillLevelCaptionObj.SetActive( data.g_AssistSkillData.g_IsHave );

        // Without a skill, the three skill labels are blanked so nothing from a previously shown
        // racer remains.
        if( data.g_AssistSkillData.g_IsHave )
		{
			// スキル名テキストオブジェクト
			m_SkillNameTextObj.GetComponent<UILabel>().text = data.g_AssistSkillData.g_Name;
			// スキルレベルテキストオブジェクト
			m_SkillLevelTextObj.GetComponent<UILabel>().text = data.g_AssistSkillData.g_Level.ToString();
			// スキルの説明テキストオブジェクト
			m_SkillDescriptTextObj.GetComponent<UILabel>().text = data.g_AssistSkillData.g_Descript;
		}
		else
        {
            m_SkillNameTextObj.GetComponent<UILabel>().text = string.Empty;
            m_SkillLevelTextObj.GetComponent<UILabel>().text = string.Empty;
            m_SkillDescriptTextObj.GetComponent<UILabel>().text = string.Empty;
        }
        //---ここまで-------------------------------------------------------
        
        //---スタミナデータ-------------------------------------------------
        // スタミナ分ループ
        for( int i = 0; i < m_StaminaIconObj.Length; i++ )
        {
            // レーサーの持つスタミナの最大値を超えているか
            if( i >= data.g_StaminaMax )
            {
                // してたら非表示
                m_StaminaIconObj[i].SetActive( false );
            }
            else
            {
                // してなかったら表示
                m_StaminaIconObj[i].SetActive( true );
                // スタミナ番号がスタミナ数以上か
                m_StaminaIconObj[i].GetComponent<StaminaIcon>().SetActiveIcon( i < data.g_Stamina );
            }
        }

        //---ここまで-------------------------------------------------------

        m_SkillStateFxObj.SetActive( data.g_IsCanExerciseAssistSkill );
        // Icons below g_StaminaMax are shown, and those below g_Stamina get SetActiveIcon(true).
        // For example, with StaminaMax 5, Stamina 2 and eight icons, icons 0–1 get true, 2–4 get
        // false and 5–7 are hidden. The empty-stamina effect appears at 0 or less.
        m_ZeroStaminaStateFxObj.SetActive( data.g_Stamina <= 0 );
    }

    //レースフェーズを取得
    RacePhase GetRacePhase(){ return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>(); }

    /// <summary>
    /// Reached at the end of the enter animation; from here on a touch can close the panel.
    /// </summary>
    private void OnEndEnterAnime()
    {
        m_IsTouchPanel = true;
    }

	/// <summary>退場アニメ終了</summary>
	void OnEndExitAnime()
	{
		// The panel hides itself once the exit animation finishes.
		gameObject.SetActive( false );
	}

    /// <summary>画面タッチ</summary>
    private void OnTouchScreen()
    {
        // チュートリアル制御
        if( GetRacePhase().RaceTutorialCtrl.IsPermitCharaParameterInfoTouch() )
        {
            // The tutorial permit is checked first, so while it is withheld, touches do nothing
            // even after the enter animation.
            if( m_IsTouchPanel )
            {
                // The dialog advances only when the tutorial's status-info explanation is at its
                // end; the panel closes either way.
                if( GetRacePhase().RaceTutorialCtrl.IsEndExplainStatusInfoTouch() )
                {
                    GetRacePhase().RaceTutorialCtrl.ProcDialog();
                }

                // Clearing the flag before queuing the exit keeps further taps from queuing it
                // again.
                m_IsTouchPanel = false;
                animation.Stop();
                animation.PlayQueued( "chara_param_info_ui_exit" );
            }
        }
    }
}
