/*
 * Shows the event's total overtake count, read from the race manager at start. It clamps the count
 * to 9999 and picks the digit display whose index is the digit count minus one. Only that display
 * stays active, and it receives the value. An animation event stops the entry animation.
 */
using UnityEngine;
using TelbeNex;

public class EventTotalOvertakeNumEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject[] m_OvertakeNumObj;
	public GameObject m_BrinkEffectSetPos;

	//--------------------------------
	// 関数.
	//--------------------------------
	void Start() {
		ChangeNum( GetRaceManager().EventTotalOvertakeNum );
	}

	private void ChangeNum( int num ) {
		// 数値制限.
		if( num > 9999 ) { num = 9999; }

		// idx is the digit count minus one after clamping, e.g. 57 gives 1 and 1234 gives 3; a
		// negative count falls to 0. m_OvertakeNumObj needs at least four entries for index 3 to
		// exist.
		int idx = 0;
		if( num < 10 ) { idx = 0; }
		else if( num < 100) { idx = 1; }
		else if( num < 1000) { idx = 2; }
		else { idx = 3; }

		for( int i = 0; i < m_OvertakeNumObj.Length; ++i ) {
			m_OvertakeNumObj[i].SetActive( idx == i );
		}

		m_OvertakeNumObj[ idx ].GetComponent<RaceNumSprite>().SetNum( num, "emo_rank_" );

	}

	// 関数.
	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	// イベント.
	private void OnSetTotalOvertakeNum() {

	}

	private void OnEndEnterAnime() {
		this.gameObject.animation.Stop();
	}

}
