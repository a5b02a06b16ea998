/*
 * Drives a row of gauge bars that fill according to a float value, one unit per bar. SetGuageNum
 * must run first to create the bars under m_GuageSetPos, and SetMaxValue sets the cap.
 * SetState(UP) makes Update raise the value by 3 per second up to the cap. DOWN lowers it by 1 per
 * second down to zero. NONE leaves it unchanged. The bars are redrawn every frame while the state
 * is UP or DOWN.
 */
using UnityEngine;

/**
* レーサーのアクションゲージ
*/
public class RacerRunGuage : MonoBehaviour {

	public enum STATE
	{
		NONE,
		UP,
		DOWN,
	}

	//ゲージの設置位置
	public GameObject m_GuageSetPos;

	//レーサーの状態
	private STATE m_State;

	//各ゲージのバー格納変数
	private GameObject[] m_GuageBarObject;
	
	//ゲージのスプライトのサイズ
	private float m_Value;

	//ゲージのスプライトの最大サイズ
	private float m_MaxValue;

	//=======================================
	/**
	* 生成時
	*/
	private void Awake()
	{
		m_State = STATE.NONE;
	}

	/**
	* 更新
	*/
	private void Update()
	{
		switch( m_State )
		{
		case STATE.UP :
			// The gauge rises three times as fast as it falls.
			m_Value += Time.deltaTime * 3.0f;
			if( m_Value > m_MaxValue ){
				m_Value = m_MaxValue;
			}
			SetValue( m_Value );
		break;
		case STATE.DOWN :
			m_Value -= Time.deltaTime;
			if( m_Value < 0.0f ){
				m_Value = 0.0f;
			}
			SetValue( m_Value );
		break;
		}
	}

	/**
	* ゲージの個数 セット
	*/
	public void SetGuageNum( int num )
	{
		m_GuageBarObject = new GameObject[ num ];
		for( int i = 0; i < num; i++ ){
			// Each bar gets its index, which picks its sprite and its draw depth.
			m_GuageBarObject[i] = GetRacePhase().CreateFrontEffect( "RacerRunGuageBar" );
			m_GuageBarObject[i].transform.parent = m_GuageSetPos.transform;
			m_GuageBarObject[i].transform.localPosition = Vector3.zero;
			m_GuageBarObject[i].transform.localScale = Vector3.one;
			m_GuageBarObject[i].GetComponent<RacerRunGuageBar>().SetGuageNum( i );
		}
	}

	/**
	* 最大値セット
	*/
	public void SetMaxValue( float val )
	{
		m_MaxValue = val;
	}

	/**
	* 数値　セット
	*/
	public void SetValue( float val )
	{
		for( int i = 0; i > m_GuageBarObject.Length; i++ ){
			Vector3 scale = m_GuageBarObject[i].transform.localScale;
			scale.x = 0;
			m_GuageBarObject[i].transform.localScale = scale;
		}

		// The value is spread across the bars, with each whole unit filling one bar. For example,
		// 2.4 gives x scales 1, 1, 0.4 and then 0 for the rest. Only the local copy of val
		// changes, not m_Value.
		for( int i = 0; i < m_GuageBarObject.Length; i++ ){
			float scl = 1.0f;
			if( val < 1.0f ){
				scl = val;
			}
			Vector3 scale = m_GuageBarObject[i].transform.localScale;
			scale.x = scl;
			m_GuageBarObject[i].transform.localScale = scale;
			// Whatever is left after filling this bar moves on to the next, clamped at zero.
			val--;
			if( val < 0 ){
				val = 0.0f;
			}
		}
	}

	/**
	* ゲージにより　向き変更
	*/
	public void SetState( STATE state )
	{
		m_State = state;
	}
	//=====================================

	/**
	* レースマネージャー取得
	*/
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
}
