/*
 * Moves the player's racer through state-driven manoeuvres layered on RacerBase. FrontMove,
 * BackMove, Interchange, Change and Away only store a target position and pick a state. Each frame
 * Update adjusts m_Speed for that state and calls Run, which shifts x by the speed beyond the race
 * run speed, and then calls TransformZ. Run is skipped for unlisted states and on the frame a move
 * finishes. Front and back moves end by snapping to the target x and switching to AUTO, which
 * falls into the default branch and stays still. SPEED_UP, SPEED_DOWN and TURN_OUT each change the
 * speed once and return to NORMAL.
 */
using UnityEngine;

public class PlayerRacer : RacerBase
{
    /// <summary>
    /// Lane index that Interchange(int) multiplies by 125 units to find the target x.
    /// </summary>
    private int m_LineId;
    private int m_CharaId;
    /// <summary>
    /// Racer whose speed FOLLOW copies and whose position Change aims at; it has to be assigned
    /// through FollowTarget before either state is entered.
    /// </summary>
    private GameObject m_FollowTarget;
    
//=============================================================================
// public

    public int LineId
    {
        get
        {
            return m_LineId;
        }
        set
        {
            m_LineId = value;
        }
    }
    public int CharaId
    {
        get
        {
            return m_CharaId;
        }
        set
        {
            m_CharaId = value;
        }
    }

    public GameObject FollowTarget
    {
        set
        {
            m_FollowTarget = value;
        }
    }

    //=======================================================
    // Public function
    //=======================================================

    /// <summary>
    /// 毎フレームの更新
    /// </summary>
    void Update()
    {
        // Run is skipped when this is false: for states the switch does not list, and on the frame
        // a front or back move arrives, so the snapped x is not shifted again.
        bool isExec = true;
        switch( m_State )
        {
        case STATE.NORMAL:      // 通常
            break;
        case STATE.AWAY:
            // The 20 is taken off once per frame, not scaled by deltaTime.
            m_Speed -= 20.0f;
            Vector3 basePos2 = transform.localPosition;
            // y falls at 180 units per second and is clamped at the y set by Away; for example,
            // going from y 0 to a target of -90 takes half a second.
            basePos2.y -= 180.0f * Time.deltaTime;
            if ( m_TargetPos.y > basePos2.y)
            {
                basePos2.y = m_TargetPos.y;
            }
            SetPos( basePos2 );
            break;
        case STATE.FOLLOW:
            // The followed racer's speed is copied every frame, so Run keeps the gap between the
            // two racers unchanged.
            m_Speed = m_FollowTarget.GetComponent<RacerBase>().Speed;
            break;
        case STATE.SPEED_UP:
            // The speed is raised once and the state goes back to NORMAL, where Run keeps applying
            // the new speed on later frames.
            m_Speed += 40.0f;
            m_State = STATE.NORMAL;
            break;
        case STATE.SPEED_DOWN:
            m_Speed -= 80.0f;
            m_State = STATE.NORMAL;
            break;
        case STATE.KEEP:
            m_Speed = GetRacePhase().GetRunSpeed();
            break;
        case STATE.CHANGE:
            // 400 above the run speed makes Run advance x by 400 units per second. Arrival is
            // checked against the position before this frame's Run.
            m_Speed = GetRacePhase().GetRunSpeed() + 400;
            Vector3 basePos3 = gameObject.transform.localPosition;
            // Once past the target, x is clamped to it and the speed is reset to the run speed, so
            // this frame's Run moves it by zero.
            if ( m_TargetPos.x < basePos3.x )
            {
                m_Speed = GetRacePhase().GetRunSpeed();
                basePos3.x = m_TargetPos.x;
                m_State = STATE.KEEP;
            }
            SetPos( basePos3 );
            break;
        case STATE.TURN_OUT:
            // One-shot drop of 160, then back to NORMAL like SPEED_UP and SPEED_DOWN.
            m_Speed -= 160.0f;
            m_State = STATE.NORMAL;
            break;
        case STATE.FRONT_MOVE:      // 前方移動中
            Vector3 basePos4 = gameObject.transform.localPosition;
            // For example, a 125-unit FrontMove at 400 units per second takes about 0.31 seconds.
            m_Speed = GetRacePhase().GetRunSpeed() + 400;
            // On arrival the state becomes AUTO, which the default branch leaves still, and Run is
            // skipped so the snapped x stands.
            if ( m_TargetPos.x <= basePos4.x )
            {
                isExec = false;
                m_Speed = GetRacePhase().GetRunSpeed();
                basePos4.x = m_TargetPos.x;
                m_State = STATE.AUTO;
            }
            SetPos( basePos4 );
            break;
        case STATE.BACK_MOVE:       // 後方移動中
            Vector3 basePos5 = gameObject.transform.localPosition;
            // Running 400 below the run speed makes Run move x back by 400 units per second until
            // it reaches the target.
            m_Speed = GetRacePhase().GetRunSpeed() - 400;
            if ( m_TargetPos.x >= basePos5.x )
            {
                isExec = false;
                m_Speed = GetRacePhase().GetRunSpeed();
                basePos5.x = m_TargetPos.x;
                m_State = STATE.AUTO;
            }
            SetPos( basePos5 );
            break;
        default:
            isExec = false;
            break;
        }

        if ( isExec )
        {
            Run();
        }

        // zをyとposYから算出して、表示を前とｘがすぐに被らないようにする
        TransformZ();
    }

//=============================================================================
// public

    //-------------------------------------------------------------------------
    // 自身のタイプ取得
    //
    public override RacerBase.TYPE GetRacerType()
    {
        return RacerBase.TYPE.PLAYER;
    }

    //-------------------------------------------------------------------------
    // 指定Y位置にAway状態に変更
    //
    public void Away( float targetY )
    {
        m_State = STATE.AWAY;
        // Only the target y is set; the x and z left by any earlier move stay in m_TargetPos.
        m_TargetPos.y = targetY;
        // Turns off the skill effect, destroys the dash effect and returns to the normal run
        // animation before the racer drops away.
        SetSkillEffect( false );
        Destroy( m_DashEffectObj );
        m_DashEffectObj = null;
        PlayNormalRunAnime();
    }

    public void Change()
    {
        m_State = STATE.CHANGE;
        // The followed racer's local position is copied at call time and compared directly against
        // this racer's local position; CHANGE uses only its x.
        m_TargetPos = m_FollowTarget.transform.localPosition;
    }

    /// <summary>
    /// 前への行列移動
    /// </summary>
    public void FrontMove()
    {
        // The speed is reset here, and Update then overrides it with run speed plus 400 from the
        // next frame.
        m_Speed = GetRacePhase().GetRunSpeed();
        m_TargetPos = transform.localPosition;
        // One lane step is 125 units along x.
        m_TargetPos.x += 125;
        m_State = STATE.FRONT_MOVE;
    }

    /// <summary>
    /// 後方への行列移動
    /// </summary>
    public void BackMove()
    {
        m_Speed = GetRacePhase().GetRunSpeed();
        m_TargetPos = transform.localPosition;
        m_TargetPos.x -= 125;
        m_State = STATE.BACK_MOVE;
    }

    public void BackMove( float localPosX )
    {
        m_Speed = GetRacePhase().GetRunSpeed();
        m_TargetPos = transform.localPosition;
        m_TargetPos.x = localPosX;
        m_State = STATE.BACK_MOVE;
    }

    /// <summary>
    /// 指定LineIDまでの交換移動
    /// </summary>
    public void Interchange( int targetLineId )
    {
        m_Speed = GetRacePhase().GetRunSpeed();
        m_TargetPos = transform.localPosition;
        // For example, moving from LineId 2 to target 0 gives x + 125 * 2 = x + 250, so lower lane
        // ids lie further ahead.
        m_TargetPos.x -= 125 * ( targetLineId - LineId );

        // When the target equals the current x, BACK_MOVE is chosen, and it finishes on the first
        // frame because target >= x already holds.
        if ( transform.localPosition.x < m_TargetPos.x )
        {
            m_State = STATE.FRONT_MOVE;
        } else {
            m_State = STATE.BACK_MOVE;
        }
    }

    /// <summary>
    /// 指定ローカル位置まで交換移動
    /// </summary>
    public void Interchange( float localPosX )
    {
        m_Speed = GetRacePhase().GetRunSpeed();
        m_TargetPos = transform.localPosition;
        m_TargetPos.x = localPosX;

        // Same direction choice as the lane version, but with an absolute local x instead of a
        // lane difference.
        if ( transform.localPosition.x < m_TargetPos.x )
        {
            m_State = STATE.FRONT_MOVE;
        } else {
            m_State = STATE.BACK_MOVE;
        }
    }
}
