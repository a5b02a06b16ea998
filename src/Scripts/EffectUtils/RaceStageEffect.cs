/*
 * Animation hooks: EndAnime destroys this object, and EndFade passes the fade end to the current
 * manager's RacePhase.
 */
using UnityEngine;
using TelbeNex;

public class RaceStageEffect : MonoBehaviour {

	//--------------------------------
	// 関数.
	//--------------------------------
	public void EndAnime() {
		Destroy( gameObject );
	}

	public void EndFade() {
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>().EndFade();
	}

}
