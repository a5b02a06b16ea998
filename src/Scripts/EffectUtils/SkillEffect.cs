/*
 * Waits until the skill effect's Animation stops, then sends OnSendMessage with "OnEndSkillEffect"
 * to the components on this GameObject.
 */
using UnityEngine;
using System.Collections;

public class SkillEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_CharaSpriteObj;
	public GameObject m_CharaOverlaySpriteObj;

	//--------------------------------
	// 関数.
	//--------------------------------

	/// <summary>
	/// アニメーションが終わるのを待って、スキル演出の終了を BattleUIEffect 経由で知らせる.
	/// </summary>
	IEnumerator Start() {
		// One frame passes before isPlaying is read. Without an Animation component, the message
		// is sent after that frame.
		yield return null;
		Animation anim = GetComponent<Animation>();
		while( anim != null && anim.isPlaying ) {
			yield return null;
		}
		SendMessage( "OnSendMessage", "OnEndSkillEffect", SendMessageOptions.DontRequireReceiver );
	}
}
