/*
 * Slides the ranking panel in and out horizontally using its own TweenPosition. Enter refreshes
 * the player's rank and starts the tween from 500 units to the right when the player attacks, and
 * from 500 to the left otherwise. Exit hides the overtake count text and tweens from 0 toward the
 * opposite side. The finish callback then destroys the panel.
 */
using UnityEngine;
using TelbeNex;

public class RaceRankingEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_RankingUIObj;
	public GameObject m_TotalOvertakeNumTextObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	public void Enter( bool isPlayerAttack ) {

		UpdateRank();

		TweenPosition tween = GetComponent<TweenPosition>();
		if( isPlayerAttack ) {
			tween.from.x = 500.0f;
		}
		else {
			tween.from.x = -500.0f;
		}
		// Enter neither resets the tween nor changes its target, so it plays toward whatever to
		// value the component already holds.
		tween.enabled = true;
	}

	public void Exit( bool isPlayerAttack ) {

		m_TotalOvertakeNumTextObj.SetActive( false );
		TweenPosition tween = GetComponent<TweenPosition>();
		tween.from.x = 0.0f;
		if( isPlayerAttack ) {
			tween.to.x = -500.0f;
		}
		else {
			tween.to.x = 500.0f;
		}
		// Reset rewinds the tween so it can replay after Enter. OnEndExitAnime, named here,
		// destroys the panel, so Exit is the panel's last step.
		tween.callWhenFinished = "OnEndExitAnime";
		tween.Reset();
		tween.enabled = true;

	}

	public void UpdateRank() {
		// ランキングの反映.
		m_RankingUIObj.GetComponent<RaceRankingUI>().SetRank( GetRaceManager().PlayerRanking, true, true );

	}

	//--------------------------------
	// 関数.
	//--------------------------------
	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	private RacePhase GetRacePhase() {
		return GetRaceManager().getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

	//--------------------------------
	// イベント.
	//--------------------------------
	private void OnEndExitAnime() {
		NGUITools.Destroy( this.gameObject );
	}

}
