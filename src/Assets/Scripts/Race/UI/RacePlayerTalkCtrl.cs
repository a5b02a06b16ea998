/*
 * Runs a short two-racer conversation as a per-frame state machine. StartTalk opens it, and Update
 * builds a message window with each racer's name, line and small card image, then holds it 1.5
 * seconds. It may then hand control to the race tutorial before playing the exit clip and waiting
 * 0.5 seconds. IsEnd turns true once both the talk steps and the outer states have run out.
 * UpRacerIdx, DownRacerIdx and CharaTalkData must be set before StartTalk, since the window step
 * reads them.
 */
using UnityEngine;

public class RacePlayerTalkCtrl : MonoBehaviour
{
	private enum STATE
	{
		NONE,
		OPEN,
		UPDATE,
		CLOSE,
		END,
	}
	public enum TALK_STATE
	{
		INIT,
		WINDOW_INIT,
		WINDOW_WAIT,
        WINDOW_EXPLAIN,
		WINDOW_EXIT,
		WINDOW_END,
		END,
	}
	
	/// <summary>
	/// The outer state frames the talk: OPEN resets the talk steps, UPDATE runs them, and CLOSE and
	/// END finish it.
	/// </summary>
	private STATE m_State = STATE.NONE ;
	private TALK_STATE m_TalkState ;
	
	private float 		m_Timer;
	private GameObject m_MessageWindowObj;
	
	private int m_UpRacerIdx;
	public int UpRacerIdx
	{
		set{ m_UpRacerIdx = value; }
		get{ return m_UpRacerIdx; }
	}
	
	private int m_DownRacerIdx;
	public int DownRacerIdx
	{
		set{ m_DownRacerIdx = value; }
		get{ return m_DownRacerIdx; }
	}
	
	private MstCharTalk m_CharaTalkData;
	public MstCharTalk CharaTalkData
	{
		// Write-only; serif1 goes to the upper racer and serif2 to the lower one.
		set{ m_CharaTalkData = value; }
	}


	// Use this for initialization
	void Start ()
	{ 
		m_State = STATE.NONE;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch( m_State )
		{
			case STATE.NONE:
				break;
				
			case STATE.OPEN:
			    m_TalkState = TALK_STATE.INIT;
				m_State = STATE.UPDATE;
				break;
				
			case STATE.UPDATE:
			
				switch( m_TalkState )
				{
					case TALK_STATE.INIT:
						m_TalkState = TALK_STATE.WINDOW_INIT;
						break;
						
					case TALK_STATE.WINDOW_INIT:
					
						//走者データ取得
						MstChar upRacerData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharAll.getData( GetRaceManager().PlayerData.g_CharaData[m_UpRacerIdx].g_CharaId );
						MstChar downRacerData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharAll.getData( GetRaceManager().PlayerData.g_CharaData[m_DownRacerIdx].g_CharaId );
					
						m_MessageWindowObj = GetRacePhase().BattleUIEffect.CreateTalkMessageWindow();
						m_MessageWindowObj.GetComponent<PlayerTalkMessageWindow>().SetUpPlayerText( upRacerData.char_name, m_CharaTalkData.serif1 );
						m_MessageWindowObj.GetComponent<PlayerTalkMessageWindow>().SetDownPlayerText( downRacerData.char_name, m_CharaTalkData.serif2 );
						
						//プレイヤー画像
						AssetImage.attach( m_MessageWindowObj.GetComponent<PlayerTalkMessageWindow>().m_UpPlayerSpriteObj, GetRacePhase().TextureCache.GetPlayerSmallCardTexture( m_UpRacerIdx ) );
						AssetImage.attach( m_MessageWindowObj.GetComponent<PlayerTalkMessageWindow>().m_DownPlayerSpriteObj, GetRacePhase().TextureCache.GetPlayerSmallCardTexture( m_DownRacerIdx ) );
	
						m_Timer = 1.5f;
						m_TalkState = TALK_STATE.WINDOW_WAIT;
						break;
						
					case TALK_STATE.WINDOW_WAIT:
						m_Timer -= Time.deltaTime;
						if( m_Timer <= 0.0f )
						{
                            // In tutorial mode the race phase switches to TUTORIAL_INIT, and the
                            // window stays up until the tutorial reports the explanation done.
                            if (GetRacePhase().RaceTutorialCtrl.IsExplainPlayerTalk())
                            {//チュートリアル
                                m_TalkState = TALK_STATE.WINDOW_EXPLAIN;
                                GetRacePhase().ChangeState(RacePhase.STATE.TUTORIAL_INIT);
                                
                            }
                            else
                            { 
                                m_MessageWindowObj.animation.Stop();
                                m_MessageWindowObj.animation.PlayQueued("talk_message_exit");
                                m_Timer = 0.5f;
                                m_TalkState = TALK_STATE.WINDOW_EXIT;
                            }
						}
						break;
                    case TALK_STATE.WINDOW_EXPLAIN:
                        {
                            if (GetRacePhase().RaceTutorialCtrl.IsEndExplainPlayerTalk())
                            { 
                                m_MessageWindowObj.animation.Stop();
                                m_MessageWindowObj.animation.PlayQueued("talk_message_exit");
                                m_Timer = 0.5f;
                                m_TalkState = TALK_STATE.WINDOW_EXIT;
                            }
                        }
                        break;
					case TALK_STATE.WINDOW_EXIT:
						// Once this timer expires, three more Update calls pass through
						// WINDOW_END, talk END and CLOSE before IsEnd reports true.
						m_Timer -= Time.deltaTime;
						if( m_Timer <= 0.0f )
						{
							m_TalkState = TALK_STATE.WINDOW_END;
						}
						break;
						
					case TALK_STATE.WINDOW_END:
						m_TalkState = TALK_STATE.END;
						break;
						
					case TALK_STATE.END:
						m_State = STATE.CLOSE;
						break;
				}
				break;
				
			case STATE.CLOSE:
			    m_State = STATE.END;
				break;
			
			case STATE.END:
				break;
		}
	}
	
	public void StartTalk()
	{
		m_State = STATE.OPEN;
	}
	
	public void ChangeTalkState( TALK_STATE state )
	{
		// Lets outside code jump to any talk step. It only takes effect while the outer state is
		// UPDATE, and a step set before StartTalk is overwritten by INIT.
		m_TalkState = state;
	}
	
	public bool IsEnd()
	{
		return m_State == STATE.END;
	}
	
	RaceManager GetRaceManager()
	{
		return GameCtrl.Instance.currentManager as RaceManager;
	}
	RacePhase GetRacePhase()
	{
		// Unlike GetRaceManager, this reads the phase object from the current manager without a
		// RaceManager cast.
		return GameCtrl.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
	}
}
