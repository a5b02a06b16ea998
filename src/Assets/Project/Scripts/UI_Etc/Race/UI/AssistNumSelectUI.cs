/*
 * Shows the assist-racer count picker for the stage and records the single number the player taps.
 * Start reveals the button set matching RaceManager.StageAssistNum and, during the tutorial, its
 * matching overlay. The touch guard is dropped when the enter animation ends and raised again on a
 * pick, which also queues the exit animation. Other code reads the pick through AssistNum.
 */
using UnityEngine;

/// <summary>
/// アシストレーサー数の選択ＵＩクラス
/// </summary>
public class AssistNumSelectUI : MonoBehaviour
{
	/// <summary>数字ボタン</summary>
	public GameObject[] m_ButtonSet;
	/// <summary>タッチガードオブジェクト</summary>
	public GameObject m_TouchGuardObj;
    /// <summary>チュートリアルオーバーレイオブジェクト</summary>
    public GameObject[] m_TutorialOverlay;

	//---以下スクリプト内共通---//
    /// <summary>選択したアシストレーサー数</summary>
    private int m_AssistNum;
    //開始
    void Start()
    {
        m_AssistNum = 0;
        // StageAssistNum is one-based here: a value of 3 activates m_ButtonSet[2].
        m_ButtonSet[GetRaceManager().StageAssistNum - 1].SetActive( true );

        // チュートリアル中の処理
        if( GetRacePhase().RaceTutorialCtrl.IsOperateAssistSelectNum() )
        {
            m_TutorialOverlay[GetRaceManager().StageAssistNum - 1].SetActive( true );
        }
    }

	//アシストレーサー数を取得
	public int AssistNum{ get{ return m_AssistNum; } }


	//レースマネージャーを取得
	RaceManager GetRaceManager(){ return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager; }

    /// <summary>レースフェーズを取得</summary>
    private RacePhase GetRacePhase()
    {
        return GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }
	
    /// <summary>「入場アニメ」が終了</summary>
	void OnEndEnterAnime()
	{
		m_TouchGuardObj.SetActive( false );
	}

    /// <summary>数字タッチ</summary>
    private void OnNumButton( GameObject btnObj )
    {
        // m_AssistNum stays 0 until a pick, so only the first tap is taken.
        if (m_AssistNum < 1)
        {
            m_TouchGuardObj.SetActive(true);
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            m_AssistNum = btnObj.GetComponent<CtrlObject>().intVal;

            // 次の処理を積む
            animation.Stop();
            animation.PlayQueued("assist_num_select_exit");
        }
    }
}
