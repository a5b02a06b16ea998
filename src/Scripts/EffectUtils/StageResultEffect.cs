/*
 * Displays a stage's result and waits for the player to continue. Start fills in the clear rank
 * and the player's ranking, centers them, swaps both stage sprites to the current stage and labels
 * the next button. When the entry clip ends, a cleared battle queues the clear clip, while an
 * uncleared one calls OnCreateResultEffect at once. OnCreateResultEffect places the matching
 * effect under its set point. EnterNextButton slides the button in, and pressing it plays a sound
 * and moves the race phase to the stage result end state.
 */
using UnityEngine;
using TelbeNex;

public class StageResultEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_ClearRankObj;
	public GameObject m_ClearRankText;
	public GameObject m_RankObj;
	public GameObject m_RankText;
	public GameObject m_StageSprite;
	public GameObject m_StageSpriteSmall;
	public GameObject m_ClearEffectSetPos;
	public GameObject m_GameOverEffectSetPos;
	public GameObject m_NextButtonObj;
	public GameObject m_ButtonText;

	//--------------------------------
	// 関数.
	//--------------------------------

	/// <summary>
	/// 開始.
	/// </summary>
	void Start() {
		// 順位の反映、センタリングを行う.
		m_ClearRankText.GetComponent<UILabel>().text = GetRaceManager().ClearRank.ToString();
		m_RankText.GetComponent<UILabel>().text = GetRaceManager().PlayerRanking.ToString();
		m_ClearRankObj.GetComponent<RaceCenteringText>().Centering();
		m_RankObj.GetComponent<RaceCenteringText>().Centering();

		// ステージスプライトを差し替える.
		m_StageSprite.GetComponent<UISprite>().spriteName = string.Format( "emo_result_stage{0}", GetRaceManager().StageNum + 1 );
		m_StageSprite.GetComponent<UISprite>().MakePixelPerfect();
		m_StageSpriteSmall.GetComponent<UISprite>().spriteName = string.Format( "emo_stage{0}_battlesta", GetRaceManager().StageNum + 1 );
		m_StageSpriteSmall.GetComponent<UISprite>().MakePixelPerfect();

		SetButtonText();
	}

	private void SetButtonText() {
		string nextText = string.Empty;
		// The last stage leads to the race results whatever its number. Otherwise the label names
		// the next stage, e.g. StageNum 1 (stage 2) gives "3rdSTAGEへ".
		if( GetRaceManager().StageNum + 1 == GetRaceManager().StageNumMax ) {
			nextText = "レース結果へ";
		}
		else {
			switch( GetRaceManager().StageNum + 1 ) {
			case 1:
				nextText = "2ndSTAGEへ";
				break;
			case 2:
				nextText = "3rdSTAGEへ";
				break;
			case 3:
				nextText = "4thSTAGEへ";
				break;
			case 4:
				nextText = "5thSTAGEへ";
				break;
			case 5:
				nextText = "レース結果へ";
				break;
			// Past stage 5 without reaching StageNumMax, the button text stays empty.
			default:
				break;
			}
		}
		m_ButtonText.GetComponent<UILabel>().text = nextText;
	}

	public virtual void EnterNextButton() {
		m_NextButtonObj.GetComponent<TweenPosition>().enabled = true;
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
	/// 入場アニメ終了イベント.
	/// </summary>
	private void OnEndEnterAnime() {
		this.animation.Stop();
		if( GetRacePhase().IsClearBattle ) {
			this.animation.PlayQueued( "stage_result_clear" );
		}
		else {
			// クリアしていない場合は再生しない.
			OnCreateResultEffect();
		}
	}

	private void OnCreateResultEffect() {
		GameObject obj = null;
		GameObject setPos = null;
		// The same IsClearBattle flag checked in OnEndEnterAnime picks the effect and its set
		// point.
		if( GetRacePhase().IsClearBattle ) {
			setPos = m_ClearEffectSetPos;
			obj = GetRacePhase().CreateFrontEffect( "StageRaceClearEffect" );
		}
		else {
			setPos = m_GameOverEffectSetPos;
			obj = GetRacePhase().CreateFrontEffect( "StageRaceGameOverEffect" );
		}
		obj.transform.parent = setPos.transform;
		// Resetting local position, rotation and scale after parenting puts the effect exactly on
		// the set point at its own size.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		GetRacePhase().BattleUIEffect.Add( obj );

	}

	protected virtual void OnNextButton() {
		// The collider is disabled first, so further taps cannot trigger the sound and state
		// change again.
		m_NextButtonObj.collider.enabled = false;
		// SE.
		SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
		GetRacePhase().ChangeState( RacePhase.STATE.STAGE_RESULT_END );
	}

}
