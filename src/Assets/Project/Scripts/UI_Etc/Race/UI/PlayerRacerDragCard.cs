/*
 * Lets the player drag a racer card onto a slot. While pressed, the card sits at z = -7 and the
 * status info's touch guard is on. On the last release it selects the racer if it is touching a
 * trigger named AceRacerPos or AssistRacerPos, and otherwise drops the guard. In both cases it
 * then snaps back to x = 0, y = 0, z = -1.
 */
using UnityEngine;


/// <summary>
/// プレイヤーのレーサー持ち中カード
/// </summary>
public class PlayerRacerDragCard : MonoBehaviour
{
    /// <summary>
    /// 子のＵＩスプライトオブジェクト
    /// </summary>
    public GameObject m_SpriteObj;

    /// <summary>
    /// ＵＩボタンのOnClickを発生させる接触数
    /// OnClickが発生しない時にoffに戻す
    /// </summary>
    private int m_InputCount = 0;

    /// <summary>パネルに触れているか</summary>
    private bool m_IsHitPanel = false;

    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        m_InputCount = 0;
    }

    /// <summary>
    /// Touch
    /// </summary>
    void OnPress( bool isPressed )
    {
        if( enabled )
        {
            Vector3 pos = gameObject.transform.localPosition;

            if( isPressed )
            {
                // The count tracks overlapping presses, so only the release that brings it to 0 or
                // below ends the drag.
                m_InputCount++;

                // 奥に移動
                pos.z = -7.0f;
                GetRacePhase().PlayerStatusInfo.SetActiveTouchGuard( true );
            }
            else
            {
                m_InputCount--;

                if( m_InputCount <= 0 )
                {
                    // パネルに開放したらレーサーを設定する
                    if( m_IsHitPanel )
                    {
                        // The racer is identified by this card's CtrlObject intVal; the touch
                        // guard is left on in this branch.
                        GetRacePhase().BattleManager.SelectRacer( gameObject.GetComponent<CtrlObject>().intVal );
                        m_IsHitPanel = false;
                    }
                    else
                    {
                        GetRacePhase().PlayerStatusInfo.SetActiveTouchGuard( false );
                    }

                    pos.x = 0f;
                    pos.y = 0f;
                    pos.z = -1f;
                }
            }

            gameObject.transform.localPosition = pos;
        }
    }

    private void OnTriggerEnter( Collider col )
    {
        // タグ利用だとコリジョンが拾ってくれないので硬い書き方
        if( ( col.gameObject.name == "AceRacerPos" )|| ( col.gameObject.name == "AssistRacerPos" ) )
        {
            m_IsHitPanel = true;
        }
    }

    /// <summary>
    /// Any trigger exit clears the hit flag, whichever collider it is.
    /// </summary>
    private void OnTriggerExit( Collider col )
    {
        // 板に触れてなかったら
        m_IsHitPanel = false;
    }

    //---以下スクリプト内共通---//
    /// <summary>レースフェーズを取得</summary>
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }
}
