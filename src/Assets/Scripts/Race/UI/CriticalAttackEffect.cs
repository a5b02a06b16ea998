/*
 * When the entry clip ends, switches to the "critical_attack_wait" animation.
 */
using UnityEngine;

public class CriticalAttackEffect : MonoBehaviour {

	void OnEndEnterAnime()
	{
		animation.Stop();
		animation.PlayQueued( "critical_attack_wait" );
	}
}
