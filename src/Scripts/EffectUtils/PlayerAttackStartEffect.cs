/*
 * On start, sets the stage sprite and the battle label from the race manager's stage and battle
 * numbers, both shown one-based.
 */
using UnityEngine;
using TelbeNex;

public class PlayerAttackStartEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_StageSprite;
	public GameObject m_BattleTextObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	void Start() {
		// StageNum is zero-based, so stage 0 picks emo_stage1_battlesta. MakePixelPerfect then
		// resizes the sprite to its new image.
		m_StageSprite.GetComponent<UISprite>().spriteName = string.Format( "emo_stage{0}_battlesta", GetRaceManager().StageNum + 1 );
		m_StageSprite.GetComponent<UISprite>().MakePixelPerfect();
		m_BattleTextObj.GetComponent<UILabel>().text = string.Format( "BATTLE{0}", GetRaceManager().BattleNum + 1 );
	}

	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}
}
