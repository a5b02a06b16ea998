/*
 * Shows the player's rank and overtake count in event races. Enter slides the panel in, and Exit
 * slides it out to x -500, after which it destroys itself.
 */
using UnityEngine;

public class EventOvertakeNumEffect : MonoBehaviour {

	public GameObject m_PlayerRankingText;
	public GameObject[] m_OvertakeNumObj;
	
	public void Enter()
	{
		UpdateRank();
		
		TweenPosition tweenPos = GetComponent<TweenPosition>();
		tweenPos.enabled = true;
	}
	
	public void Exit()
	{
		TweenPosition tweenPos = GetComponent<TweenPosition>();
		tweenPos.from.x = 0.0f; 
		tweenPos.to.x = -500.0f;
		tweenPos.callWhenFinished = "OnEndExitAnime";
		// Reset rewinds so the exit slide starts at x 0 even after Enter's tween has run.
		tweenPos.Reset();
		tweenPos.enabled = true;
	}
	
	public void UpdateRank()
	{
		m_PlayerRankingText.GetComponent<UILabel>().text = GetRaceManager().PlayerRanking.ToString() + "位！";
		int overtakeNum = GetRaceManager().EventOvertakeNum;
		
		// The digit count picks the sprite group: 7 uses index 0, 42 index 1 and 150 index 2, so
		// m_OvertakeNumObj needs at least three entries.
		int overtakeNumIdx = 0;
		if( overtakeNum < 10 )
		{
			overtakeNumIdx = 0;
		}
		else if( overtakeNum < 100 )
		{
			overtakeNumIdx = 1;
		}
		else
		{
			overtakeNumIdx = 2;
		}

		for( int i=0; i<m_OvertakeNumObj.Length; ++i )
		{
			m_OvertakeNumObj[i].SetActive( i == overtakeNumIdx );
		}
		m_OvertakeNumObj[overtakeNumIdx].GetComponent<RaceNumSprite>().SetNum( overtakeNum, "emo_rank_" );
	}
	
	RaceManager GetRaceManager()
	{
		return GameCtrl.Instance.currentManager as RaceManager;
	}
	
	void OnEndExitAnime()
	{
		NGUITools.Destroy( gameObject );
	}
}
