/*
 * Shared base for racer objects. It holds the speed, target position and state that the
 * subclasses' Update methods drive. m_Speed is an absolute speed, and Run moves the racer by its
 * difference from the race run speed, so a racer at run speed stays put on screen while faster or
 * slower ones drift forward or back. Every helper reaches the race phase through GameCtrl's
 * current manager, looking up "RacePhase" on each call, so they depend on a RaceManager being
 * current. Init reads the run speed and camera from that phase. SetDashEffect replaces any earlier
 * dash effect under m_ParentObj.
 */
using UnityEngine;

public class RacerBase : MonoBehaviour
{
    public enum TYPE
    {
        NONE = 0,
        PLAYER,
        ENEMY
    }

    public enum STATE
    {
        NONE = 0,
        AUTO,           // 自動進行
        NORMAL,         // 通常ボタン操作
        OVERTAKE,       // 追い抜き中
        AWAY,
        FOLLOW,
        SPEED_UP,
        SPEED_DOWN,
        KEEP,
        CHANGE,
        FRONT_MOVE,     // 前方移動中
        BACK_MOVE,      // 後方移動中
        TURN_OUT,       // ﾀｰﾝｱｳﾄ
        WONDERER_ENTER,
        WONDERER_SPEED_DOWN,
    }

    protected const string SPRINTER_DASH_EFFECT_NAME = "SprinterDashEffect";
    protected const string CLIMBER_DASH_EFFECT_NAME = "ClimberDashEffect";
    protected const string ALL_ROUNDER_DASH_EFFECT_NAME = "AllRounderDashEffect";

    public GameObject m_SpriteObj;
    public GameObject m_ParentObj;
    /// <summary>
    /// SetDashEffect destroys the existing dash effect before creating a new one, and
    /// PlayerRacer.Away destroys it as well.
    /// </summary>
    public GameObject m_DashEffectObj;
    public GameObject m_SkillEffectObj;
    public GameObject m_SweatEffectObj;

    /// <summary>
    /// Set by SetSkillEffect even when there is no skill effect object.
    /// </summary>
    protected bool m_IsUseSkill;

    /// <summary>
    /// Animation names played on m_SpriteObj's exSpriteAnimation; switching between them passes on
    /// the current playback time.
    /// </summary>
    public string m_NormalRunAnimeName;
    public string m_SprintRunAnimeName;


    protected bool m_IsOvertake;

    protected Vector3 m_TargetPos;
    /// <summary>
    /// Absolute speed; only its difference from the race run speed moves the racer.
    /// </summary>
    protected float m_Speed;

    public STATE m_State;

//=============================================================================
// public

    public bool IsUseSkill
    {
        get
        {
            return m_IsUseSkill;
        }
        set
        {
            m_IsUseSkill = value;
        }
    }

    public bool IsOvertake
    {
        get
        {
            return m_IsOvertake;
        }
        set
        {
            m_IsOvertake = value;
        }
    }

    public float Speed
    {
        get
        {
            return m_Speed;
        }
        set
        {
            m_Speed = value;
        }
    }
    public STATE State
    {
        get
        {
            return m_State;
        }
    }
    //=======================================================
    // Public function
    //=======================================================

    public void Init()
    {
        // Starting at the run speed makes Run move the racer by zero until something changes the
        // speed.
        m_Speed = GetRacePhase().GetRunSpeed();
        // RacerのカメラをRaceのrenderCameraに変更
        (m_SpriteObj.GetComponent<exSprite>() as exPlane).renderCamera = GetRacePhase().RaceCamera;
        // ｽｷﾙｴﾌｪｸﾄもRaceのカメラに変更
        if ( m_SkillEffectObj != null )
        {
            (m_SkillEffectObj.GetComponent<exSprite>() as exPlane).renderCamera = GetRacePhase().RaceCamera;
            // The skill effect starts hidden and is only shown again through SetSkillEffect.
            m_SkillEffectObj.SetActive( false );
        }
        m_IsUseSkill = false;
        m_IsOvertake = false;

        SetSweatEffect( false );
    }

    protected void Run()
    {
        // For example, with m_Speed 1900 and a run speed of 1500, x moves 400 units per second
        // forward; with 1100 it moves 400 per second back.
        float speed = m_Speed - GetRacePhase().GetRunSpeed();
        Vector3 basePos = this.transform.localPosition;
        basePos.x += speed * Time.deltaTime;
        SetPos( basePos );
    }

    protected void TransformZ()
    {
        Vector3 basePos = gameObject.transform.localPosition;
        // For example, y -50 gives z 200 and y 0 gives z 300, so draw depth follows the vertical
        // position.
        basePos.z = basePos.y * 2 + 300.0f;
        SetPos( basePos );
    }

    /// <summary>
    /// 指定ポジションに設定する
    /// </summary>
    public void SetPos( Vector3 pos )
    {
        this.transform.localPosition = pos;
    }

    //-------------------------------------------------------------------------
    // 状態設定
    //
    public void SetState( STATE state )
    {
        m_State = state;
    }

    //-------------------------------------------------------------------------
    // SKILL エフェクトの表示設定
    //
    public void SetSkillEffect( bool isActive )
    {
        // The flag is updated whether or not the effect object exists.
        m_IsUseSkill = isActive;
        if ( m_SkillEffectObj != null )
        {
            m_SkillEffectObj.SetActive( isActive );
        }
    }

    //-------------------------------------------------------------------------
    // RaceManagerのオブジェクト取得
    //
    protected RaceManager GetRaceManager()
    {
        // The 'as' cast yields null when the current manager is not a RaceManager.
        return ( SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager );
    }

    //-------------------------------------------------------------------------
    // RacePhaseのオブジェクト取得
    //
    protected RacePhase GetRacePhase()
    {
        // The phase is looked up by name on every call, with no caching.
        return ( GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>() );
    }

    public virtual RacerBase.TYPE GetRacerType()
    {
        return TYPE.NONE;
    }

    //-------------------------------------------------------------------------
    // 速度加算
    //
    public void AddSpeed( float speed )
    {
        m_Speed += speed;
    }

    //-------------------------------------------------------------------------
    // 汗エフェクトの表示設定
    //
    public void SetSweatEffect( bool isActive )
    {
        if ( m_SweatEffectObj != null )
        {
            m_SweatEffectObj.SetActive( isActive );
        }
    }

    //-------------------------------------------------------------------------
    // 通常走行アニメーションの再生
    //
    public void PlayNormalRunAnime()
    {
        exSpriteAnimState runAnimeState = m_SpriteObj.GetComponent<exSpriteAnimation>().GetCurrentAnimation();
        // Passing the current animation's time keeps the running cycle in phase when the animation
        // switches.
        m_SpriteObj.GetComponent<exSpriteAnimation>().Play( m_NormalRunAnimeName, runAnimeState.time );
    }
    
    //-------------------------------------------------------------------------
    // 全力アニメーションの再生
    //
    public void PlaySprintRunAnime()
    {
        // The sweat effect is hidden whenever the sprint animation starts.
        SetSweatEffect( false );

        exSpriteAnimState runAnimeState = m_SpriteObj.GetComponent<exSpriteAnimation>().GetCurrentAnimation();
        m_SpriteObj.GetComponent<exSpriteAnimation>().Play( m_SprintRunAnimeName, runAnimeState.time );
    }

    //-------------------------------------------------------------------------
    // ダッシュエフェクトの切り替え
    //
    public void SetDashEffect( MstItemCard.RACER_TYPE racerType )
    {
        if ( m_DashEffectObj != null )
        {
            Destroy( m_DashEffectObj );
            m_DashEffectObj = null;
        }

        string dashEffectName = string.Empty;
        switch ( racerType )
        {
        case MstItemCard.RACER_TYPE.ALLROUNDER:
            dashEffectName = ALL_ROUNDER_DASH_EFFECT_NAME;
            break;
        case MstItemCard.RACER_TYPE.CLIMBER:
            dashEffectName = CLIMBER_DASH_EFFECT_NAME;
            break;
        case MstItemCard.RACER_TYPE.SPRINTER:
            dashEffectName = SPRINTER_DASH_EFFECT_NAME;
            break;
        }

        // The new effect is parented under m_ParentObj with a reset rotation and scale and a small
        // z offset.
        m_DashEffectObj = GetRacePhase().CreateBackEffect( dashEffectName );
        m_DashEffectObj.transform.parent = m_ParentObj.transform;
        m_DashEffectObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.01f );
        m_DashEffectObj.transform.localRotation = Quaternion.identity;
        m_DashEffectObj.transform.localScale = Vector3.one;
    }

    public void SetChargeEffect()
    {
        GameObject obj =  GetRacePhase().CreateBackEffect( "RacerCharge" );
        // The charge effect is parented to the racer itself and is not stored, so this class never
        // destroys it.
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }

    //-------------------------------------------------------------------------
    // 指定メッセージをレースで使用するCollider情報クラス「RaceBattle」に送信
    //
    public void OnSendMesage( string methodName )
    {
        // The method named by methodName is sent to the battle racer with this racer's GameObject
        // as its argument.
        GetRacePhase().BattleRacer.SendMessage( methodName, gameObject );
    }
}
