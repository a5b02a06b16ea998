/*
 * Shows the race name and a stage-progress panel, and puts a racer model on the panel slot for the
 * current stage. Init must run first. It creates the panel once under m_StageDataUISetPos, moves
 * it to the start layout, resets it and places the racer. MoveRacer then tweens the racer from the
 * previous slot to the current one. SetRaceResultMode moves the panel to the result layout and
 * hides the racer. Stage numbers all come from the RaceManager that GameCtrl holds as its current
 * manager.
 */
using UnityEngine;

/**
* レース開始・リザルト時のステージ情報
*/
public class RaceStageInfoUI : MonoBehaviour {

	private const string STAGE_DATA_PREFAB_NAME = "StageData_";

	//=====================================================

	//レース名の文字オブジェクト
	public GameObject m_RaceNameTextObj;

	//ステージ情報の設置位置
	public GameObject m_StageDataUISetPos;

	//プレイヤーモデル
	public GameObject m_RacerObj;

	// ステージ開始時のステージ情報の設置位置
	public GameObject m_StageStartSetPos;

	// リザルト時のステージ情報の設置位置
	public GameObject m_StageResultSetPos;

	private GameObject m_StageDataUIObj;    //ステージ情報プレハブのオブジェクト


	//===================================================
	/**
	* 初期化
	*/
	public void Init()
	{
		m_RacerObj.SetActive( true );

		// The master race row is looked up by the RaceManager's RaceId, and only its name is used
		// here.
		MstRace race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData( GetRaceManager().RaceId );
		
		m_RaceNameTextObj.GetComponent<UILabel>().text = race.race_name;

		// The panel prefab is created on the first Init only. Later calls reuse it, so a repeated
		// Init just resets the panel state and the positions.
		if( m_StageDataUIObj == null )
		{
			// The prefab name ends with StageNumMax, so StageNumMax 5 loads "StageData_5". That
			// prefab's slot count has to match that number of stages.
			m_StageDataUIObj = GetRacePhase().CreateFrontEffect( STAGE_DATA_PREFAB_NAME + GetRaceManager().StageNumMax );
			m_StageDataUIObj.transform.parent = m_StageDataUISetPos.transform;
			m_StageDataUIObj.transform.localPosition = Vector3.zero;
			m_StageDataUIObj.transform.localRotation = Quaternion.identity;
			m_StageDataUIObj.transform.localScale = Vector3.one;
		}

		// This is copied on every Init, which undoes an earlier SetRaceResultMode.
		m_StageDataUISetPos.transform.localPosition = m_StageStartSetPos.transform.localPosition;

		m_StageDataUIObj.GetComponent<StageDataUI>().Init();

		// The racer goes to slot StageNum - 1, clamped to 0. StageNum 3 gives slot 2, and StageNum
		// 0 gives slot 0.
		m_RacerObj.transform.localPosition = m_StageDataUIObj.GetComponent<StageDataUI>().GetPos( 
																			( GetRaceManager().StageNum - 1 < 0 )? 
																			0 : GetRaceManager().StageNum - 1 );
	}

	/**
	* リザルト状態に変更
	*/
	public void SetRaceResultMode()
	{
		m_StageDataUISetPos.transform.localPosition = m_StageResultSetPos.transform.localPosition;
		
		m_RacerObj.SetActive( false );
	}

	/**
	* レイサー移動
	*/
	public void MoveRacer()
	{
		// The tween runs from the previous slot to slot StageNum. StageNum 2 moves from slot 1 to
		// slot 2. With StageNum 0, fromNum becomes 0 as well, so the racer stays put and no slot
		// is darkened.
		int fromNum = GetRaceManager().StageNum - 1;
		int toNum	= GetRaceManager().StageNum;

		if( fromNum < 0 )
		{
			fromNum = toNum;
		}

		m_RacerObj.GetComponent<TweenPosition>().enabled = true;
		m_RacerObj.GetComponent<TweenPosition>().from = m_StageDataUIObj.GetComponent<StageDataUI>().GetPos( fromNum );
		m_RacerObj.GetComponent<TweenPosition>().to   = m_StageDataUIObj.GetComponent<StageDataUI>().GetPos( toNum );

		// Reset rewinds the tween before Play, so every call starts again from the new from
		// position.
		m_RacerObj.GetComponent<TweenPosition>().Reset();
		m_RacerObj.GetComponent<TweenPosition>().Play( true );
		//移動していないステージに暗くなる演出を掛ける
		if( fromNum != toNum )
		{
			m_StageDataUIObj.GetComponent<StageDataUI>().ActiveBlackOverlaySprite( fromNum );
		}
	}

	//==============================
	private RaceManager GetRaceManager()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	/**
	* フェイズ取得
	*/
	private RacePhase GetRacePhase()
	{
		return GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
	}

	/**
	* レーサー移動演出終了
	*/
	private void OnEndMoveRacer()
	{
		// Lights up the slot at StageNum, which is the slot the racer moved to in MoveRacer, and
		// then starts the stage-start enter animation.
		m_StageDataUIObj.GetComponent<StageDataUI>().BrinkOverlaySprite( GetRaceManager().StageNum );
		GetRacePhase().BattleUIEffect.PlayStageStartEffectEnterAnime();
	}
}
