/*
 * Plays the gauge charge animation for one player racer and shows its stamina icons. Init must run
 * first. It stores the racer index, derives the overlay time from the racer's attack collection
 * value (cut to a tenth when stamina is empty), and builds one icon per point of maximum stamina.
 * Later animation events fade the white overlay, play a sound and a charge light effect. At the
 * end they queue the exit clip, animate the last lit stamina icon and start the charge effect on
 * the leading player racer.
 */
using UnityEngine;
using TelbeNex;

public class RacerGuageChargeEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_CharaSpriteObj;
	public GameObject m_WhiteOverlayObj;
	public GameObject m_StaminaIconSetPos;

	private int m_TargetPlayerIdx;
	/// <summary>
	/// Base for the overlay fade time; OnStartWhiteOverlay uses half of it as the tween duration.
	/// </summary>
	private float m_GuageNum;

	private GameObject[]	m_StaminaIconObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	public void Init( int idx ) {

		m_TargetPlayerIdx = idx;
	
		// ゲージ充填時のアニメーション量を計算.
		m_GuageNum = GetRaceManager().PlayerData.GetAttackCollectionValue( idx, true );

		// スタミナが無い場合はアニメーション量を減らす.
		if( GetRaceManager().PlayerData.g_CharaData[idx].g_Stamina <= 0 ) {
			// For example, a value of 2.0 with no stamina becomes 0.2, so the overlay fades in 0.1
			// seconds instead of 1.0.
			m_GuageNum *= 0.1f;
		}

		CreateStaminaIcon();

	}

	/// <summary>
	/// スタミナ用のアイコンを生成.
	/// </summary>
	private void CreateStaminaIcon() {

		int staminaMax = GetRaceManager().PlayerData.g_CharaData[m_TargetPlayerIdx].g_StaminaMax;
		// One slot per maximum stamina point; a maximum of 0 leaves the array empty and creates no
		// icons.
		m_StaminaIconObj = new GameObject[ staminaMax ];

		for( int i = 0; i < staminaMax; ++i ) {
			m_StaminaIconObj[i] = GetRacePhase().CreateFrontEffect( "StaminaIcon" );
			m_StaminaIconObj[i].transform.parent = m_StaminaIconSetPos.transform;
			Vector3 iconPos = m_StaminaIconObj[i].transform.localPosition;
			// Icons sit 13 units apart from the set point, e.g. the third icon (i = 2) at x = 26.
			iconPos.x = 13.0f * i;
			iconPos.y = 0.0f;
			iconPos.z = 0.0f;
			m_StaminaIconObj[i].transform.localPosition = iconPos;
			m_StaminaIconObj[i].transform.localScale = Vector3.one;

			// アイコンの見た目を調整.
			m_StaminaIconObj[i].GetComponent<StaminaIcon>().SetActiveIcon( ( i < GetRaceManager().PlayerData.g_CharaData[m_TargetPlayerIdx].g_Stamina ) );
		}
	}

	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	protected RacePhase GetRacePhase() {
		return GetRaceManager().getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

	//--------------------------------
	// イベント.
	//--------------------------------
	protected virtual void OnStartWhiteOverlay() {
		TweenAlpha component = m_WhiteOverlayObj.GetComponent<TweenAlpha>();
		component.duration = m_GuageNum * 0.5f;
		component.enabled = true;

		// The sound plays only when the tutorial control allows the gauge charge sound.
		if( GetRacePhase().RaceTutorialCtrl.IsPlayGuageChargeSe() ) {
			// SE.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_12_2 );
		}

		GetRacePhase().BattleUIEffect.CreateRacerGuageChargeLightEffect( GetRaceManager().PlayerData.g_CharaData[m_TargetPlayerIdx].g_Stamina, GetRaceManager().PlayerData.g_AceRacerIdx == m_TargetPlayerIdx );

	}

	protected virtual void OnEndWhiteOverlay() {
		this.animation.Stop();
		this.animation.PlayQueued( "racer_guage_charge_exit" );

		// スタミナアイコンのアニメーションを再生.
		int staminaNum = GetRaceManager().PlayerData.g_CharaData[m_TargetPlayerIdx].g_Stamina;
		// The last lit icon is index stamina - 1, so with stamina 2, icon 1 plays its decrease
		// animation; at zero stamina no icon does.
		if( staminaNum > 0 ) {
			m_StaminaIconObj[ (staminaNum - 1) ].GetComponent<StaminaIcon>().PlayDecreaseAnime();
		}

		// プレイヤーの先頭レーサーを参照して、アタックチャージUIを再生.
		GetRacePhase().BattleRacer.PlayerRacerLeader.GetComponent<RacerBase>().SetChargeEffect();

	}

}
