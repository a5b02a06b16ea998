/*
 * Counts down 2.5 seconds from Start and then advances the race tutorial dialog once.
 */
using UnityEngine;

/**
* チュートリアルヘルメットUI
*/
public class TutorialHelmetUI : MonoBehaviour {
	
	private bool m_IsEndWait;

	private float m_Timer;

	//========================================

	/**
	* 開始時処理
	*/
	private void Start(){
		m_IsEndWait = false;
	
		m_Timer = 2.5f;
	}
	
	/**
	* 更新処理
	*/
	private void Update(){
		
		if( !m_IsEndWait ){
			m_Timer -= Time.deltaTime;
			if( m_Timer <= 0.0f ){
				// The flag is set before the call, so Update never calls ProcDialog a second time.
				m_IsEndWait = true;

				GetRacePhase().RaceTutorialCtrl.ProcDialog();
			}
		}
	}

	//=================================================
	/**
	* ゲームコントローラーからレースフェイズ取得
	*/
	private RacePhase GetRacePhase()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
	}
}
