/*
 * Short phase between race stages. The init, start and exit coroutines finish at once, setting
 * their finished flags. On the first Update after start it either returns to RacePhase while
 * stages remain or, after the last stage, changes to the home scene's result phase. It then sits
 * in END so the transition is requested only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageResultPhase : BasePhase
{
    // ゲーム移行に指定する文字列
    public const string PHASE_NAME = "StageResultPhase";
    private const int TEAM_COUNT_MAX = 3;

    public enum STATE
    {
        INIT = 0,
        END,
    }

    public STATE m_State;

    // フェーズ開始時に呼ばれる
    public override IEnumerator initPhase()
    {
        isFinishInit = true;
        yield break;
    }

    // 更新処理の直前に１回呼ばれる
    public override IEnumerator startPhase()
    {
        // Reset to INIT on every start, so each visit triggers exactly one transition.
        m_State = STATE.INIT;
        isFinishEntryAnime = true;
        yield break;
    }

    // フェーズ終了時に呼ばれる
    public override IEnumerator exitPhase()
    {
        isFinishExitAnime = true;
        yield break;
    }

    private void Update()
    {
        switch ( m_State )
        {
        case STATE.INIT:
            // For example, StageNum 2 with StageNumMax 3 goes back to RacePhase, while StageNum 3
            // leaves the race scene.
            if ( GetRaceManager().StageNum < GetRaceManager().StageNumMax )
            {
                SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase( "RacePhase" );
            } else {
                GetRaceManager().changeScene( HomeManager.SCENE_NAME, "RaceResultResultPhase" );
            }
            // END makes every later frame do nothing until the phase starts again.
            m_State = STATE.END;
            break;
        case STATE.END:
            // 何もしない
            break;
        }
    }

    //-------------------------------------------------------------------------
    // RaceManagerのオブジェクト取得
    //
    private RaceManager GetRaceManager()
    {
        return ( SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager );
    }
}
