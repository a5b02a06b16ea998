/*
 * Destroys its own game object when the OnEndAnime event fires.
 */
using UnityEngine;
using TelbeNex;

public class RacerChargeEffect : MonoBehaviour {

	//--------------------------------
	// イベント.
	//--------------------------------
	private void OnEndAnime() {
		GameObject.Destroy( this.gameObject );
	}

}
