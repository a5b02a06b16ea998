/*
 * Shows the stage start banner with the clear rank and stage number, then hands control back to
 * the race phase. PlayEnterAnime starts the entry clip. When the clip's end event sets
 * m_isEndEnterAnime, Update counts down WAIT_TIMER seconds and then changes the race phase to the
 * stage start effect end state.
 */
using UnityEngine;
using TelbeNex;

public class StageStartEffect : MonoBehaviour {

	//--------------------------------
	// 定数.
	//--------------------------------
	const float WAIT_TIMER = 2.0f;

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_ClearRankObj;
	public GameObject m_ClearRankText;
	public GameObject m_StageNumSprite;

	//--------------------------------
	private bool m_isEndEnterAnime;
	private float m_WaitTimer;

	//--------------------------------
	// 関数.
	//--------------------------------

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start() {
		// アニメーション開始待ちに入った判定.
		m_isEndEnterAnime = false;
		// アニメーション待機時間を設定.
		m_WaitTimer = WAIT_TIMER;

		// クリア順位を設定.
		m_ClearRankText.GetComponent<UILabel>().text = GetRaceManager().ClearRank.ToString();
		m_ClearRankObj.GetComponent<RaceCenteringText>().Centering();

		// ステージ数の反映.
		m_StageNumSprite.GetComponent<UISprite>().spriteName = string.Format( "emo_stage{0}_battlesta", GetRaceManager().StageNum + 1 );
		m_StageNumSprite.GetComponent<UISprite>().MakePixelPerfect();
	}

	void Update() {
		// アニメーション開始待ちに入ったら.
		if( m_isEndEnterAnime ) {
			// 待機時間を更新.
			m_WaitTimer -= Time.deltaTime;
			// 待機時間が終了した場合に、ステージ開始演出終了ステートに変更.
			if( m_WaitTimer <= 0.0f ) {
				// With the 2-second wait at 60 frames per second, about 120 frames pass before
				// this change.
				GetRacePhase().ChangeState( RacePhase.STATE.STAGE_START_EFFECT_END );
				// Clearing the flag stops the countdown, so Update does not request the state
				// change again on later frames.
				m_isEndEnterAnime = false;
			}
		}
	}

	//--------------------------------
	// 外部から操作する.
	//--------------------------------

	/// <summary>
	/// 入場アニメの開始.
	/// </summary>
	public void PlayEnterAnime() {

		// Stop clears any playing clip, so the entry clip queued next starts right away instead of
		// waiting behind it.
		this.animation.Stop();
		this.animation.PlayQueued( "stage_start_enter" );
	}

	//--------------------------------
	// 関数.
	//--------------------------------
	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	protected RacePhase GetRacePhase() {
		return GetRaceManager().getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

	//--------------------------------
	// イベント.
	//--------------------------------

	/// <summary>
	/// [アニメーション]入場終了.
	/// </summary>
	protected virtual void OnEndEnterAnime() {
		// アニメーション開始待ちモードに移行する.
		m_isEndEnterAnime = true;
	}

}
