/*
 * Drives an enemy racer's horizontal motion each frame from the state it inherits from RacerBase.
 * Update changes m_Speed according to the current state, lets RacerBase.Run turn the speed above
 * or below the race run speed into an x shift, and then recomputes z from y through TransformZ.
 * SetWondererState starts an entry move toward a target x. When the racer passes that x it snaps
 * to it and SetWondererWaitState leaves it in KEEP with an idle animation. In the speed-down state
 * the racer is handed to the battle racer for clearing once it has gone far enough left.
 */
using UnityEngine;

public class EnemyRacer : RacerBase
{
    private const string NORMAL_DASH_EFFECT_NAME = "EnemyRacerDashEffect";
    private const string SKILL_DASH_EFFECT_NAME = "EnemyRacerSkillDashEffect";

    public GameObject m_StaminaGuageSetPos;

    //=======================================================
    // Public function
    //=======================================================

    /// <summary>
    /// 毎フレームの更新
    /// </summary>
    void Update()
    {
        bool isExec = false;
        switch( m_State )
        {
        case STATE.NORMAL:      // 通常
            Run();
            break;
        case STATE.OVERTAKE:    // 追い抜き中
            // Speed grows by a random 300 to 600 per second, so over one second it rises by about
            // 450 on average, and Run moves the racer forward by the excess over the run speed.
            m_Speed += Time.deltaTime * Random.Range( 300f, 600f );
            Run();
            break;
        case STATE.KEEP:
            // KEEP pins the speed to the run speed and skips Run, so x does not change.
            m_Speed = GetRacePhase().GetRunSpeed();
            break;
        case STATE.WONDERER_ENTER:
            m_Speed += Time.deltaTime * Random.Range( 250f, 550f );
            Run();
            // The entry move ends only after x has passed the target, and the position is then
            // snapped back to exactly m_TargetPos so the last frame's overshoot is removed.
            if ( m_TargetPos.x < transform.localPosition.x )
            {
                isExec = false;
                transform.localPosition = m_TargetPos;
                SetWondererWaitState();
            }
            break;
        case STATE.WONDERER_SPEED_DOWN:
            m_Speed -= Time.deltaTime * Random.Range( 250f, 550f );
            Run();
            // The -600 threshold is tested on the world position, not the local one. The return
            // also skips TransformZ on the clearing frame.
            if ( transform.position.x < -600.0f )
            {
                GetRacePhase().BattleRacer.ClearEnemyWonderer( this.gameObject );
                return;
            }
            break;
        }

        if ( isExec )
        {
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
        return RacerBase.TYPE.ENEMY;
    }

    //-------------------------------------------------------------------------
    // チュートリアル状態設定
    //
    public void SetTutoialState()
    {
        m_State = STATE.KEEP;
    }

    //-------------------------------------------------------------------------
    // さまよい状態に移行
    //
    public void SetWondererState( float targetX )
    {
        // Only x is replaced, so y and z stay as they are and the entry move is purely horizontal.
        m_TargetPos = transform.localPosition;
        m_TargetPos.x = targetX;
        m_State = STATE.WONDERER_ENTER;
    }

    //-------------------------------------------------------------------------
    // さまよい位置での待機状態設定
    //
    public void SetWondererWaitState()
    {
        // Each waiting enemy gets a random idle playback speed between 0.5 and 1.5, so several
        // enemies waiting together are less likely to animate in step.
        animation["enemyracer_idle"].speed = Random.Range( 0.5f, 1.5f );
        animation.Play( "enemyracer_idle" );
        m_State = STATE.KEEP;
    }
}
