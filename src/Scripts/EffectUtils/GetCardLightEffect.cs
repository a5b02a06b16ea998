/*
 * Flies a light from a caller-given point to a fixed UI point using the TweenPosition on
 * m_LightEffectObj. When the move-end event fires, it adds a "GetCardEffect" front effect to the
 * race phase's battle UI and queues the end clip. Move must run first, since it sets up and starts
 * the tween.
 */
using UnityEngine;
using TelbeNex;

public class GetCardLightEffect : MonoBehaviour {

	//--------------------------------
	// 定数.
	//--------------------------------
	const string END_ANIME_NAME = "get_card_light_end";

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_LightEffectObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	public void Move( Vector3 startPos ) {

		TweenPosition component = m_LightEffectObj.GetComponent<TweenPosition>();
		Vector3 from = startPos;
		// The start z is forced to 0, so only x and y come from the caller.
		from.z = 0.0f;
		component.from = from;
		Vector3 to = Vector3.zero;
		to.x = -218.0f;
		to.y = 444.0f;
		component.to = to;
		// Reset rewinds the tween before Play, so a repeated Move starts again from the new from
		// point.
		component.Reset();
		component.Play( true );

	}

	//--------------------------------
	// イベント.
	//--------------------------------
	private void OnEndMove() {
		GetRacePhase().BattleUIEffect.Add( GetRacePhase().CreateFrontEffect( "GetCardEffect" ) );
		// PlayQueued lets the end clip start after the current clip rather than cutting it off.
		this.animation.PlayQueued( END_ANIME_NAME );
	}

	//--------------------------------
	// 関数.
	//--------------------------------
	private RacePhase GetRacePhase() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}
}
