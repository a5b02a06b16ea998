/*
 * Holds the stage's layered backdrops, the set points for enemies, the player and the goal, and
 * the goal objects. Awake loads the goal and goal-line prefabs from Resources once and keeps them
 * hidden. SetGoal and SetGoalLine place one of them at m_GoalSetPos, move it under the race
 * phase's racing panel while keeping that spot, texture it from the stage map data and show it.
 * GetGoalPos reports the x of whichever is active, checking the goal first. SetRotate tilts the
 * stage and both race panels by the same angle.
 */
using UnityEngine;

public class RaceStage : MonoBehaviour
{
    private const string GOAL_PREFAB_PATH = "Prefabs/Race/Racer/Goal";
    private const string GOAL_LINE_PREFAB_PATH = "Prefabs/Race/Racer/GoalLine";

    public const float FLAT_DEGREE = 0;
    /// <summary>
    /// Also used by SetGoal and SetGoalLine as a z offset.
    /// </summary>
    public const float HILL_DEGREE = 10;

    public GameObject m_UpperUpEnemySetPos;
    public GameObject m_UpperDownEnemySetPos;
    public GameObject m_LowerUpEnemySetPos;
    public GameObject m_LowerDownEnemySetPos;

    public GameObject m_PlayerSetPos;

    public GameObject m_GoalSetPos;

    public GameObject[] m_SkySprite;
    public GameObject[] m_BackGroundSprite;
    public GameObject[] m_MiddleGroundSprite;
    public GameObject[] m_NearGroundSprite;

    private GameObject m_GoalObj;
    private GameObject m_GoalLineObj;

    public Vector3 PlayerSetPos
    {
        get
        {
            return m_PlayerSetPos.transform.localPosition;
        }
    }

    public Vector3 BossSetPos
    {
        get
        {
            // The boss shares the lower-up enemy set point.
            return m_LowerUpEnemySetPos.transform.localPosition;
        }
    }

    private void Awake()
    {
        // Both objects are created at the origin, hidden, and reused on every SetGoal, SetGoalLine
        // and DeleteGoal call.
        m_GoalObj = Instantiate( Resources.Load( GOAL_PREFAB_PATH ), Vector3.zero, Quaternion.identity ) as GameObject;
        m_GoalObj.SetActive( false );
        m_GoalLineObj = Instantiate( Resources.Load( GOAL_LINE_PREFAB_PATH ), Vector3.zero, Quaternion.identity ) as GameObject;
        m_GoalLineObj.SetActive( false );
    }

    /// <summary>
    /// 回転を行う
    /// </summary>
    public void SetRotate( float deg )
    {
        Vector3 euler = Vector3.zero;
        euler.z = deg;
        Quaternion quaternion = Quaternion.Euler( euler );
        gameObject.transform.localRotation = quaternion;
        // The panels get the same rotation as the stage; for example, SetRotate(HILL_DEGREE) tilts
        // all three by 10 degrees about z.
        GetRacePhase().m_RacingPanel.transform.localRotation = quaternion;
        GetRacePhase().m_FrontEffectPanel.transform.localRotation = quaternion;
    }

    public void SetGoal()
    {
        // Zeroing the local position under the set point puts the goal on that point. The
        // following reparent keeps its world position, so its local position becomes the set point
        // expressed in the panel's space.
        m_GoalObj.transform.parent = m_GoalSetPos.transform;
        m_GoalObj.transform.localPosition = Vector3.zero;
        m_GoalObj.transform.parent = GetRacePhase().m_RacingPanel.transform;

        Vector3 basePos = m_GoalObj.transform.localPosition;
        // Shifts the goal 10 units along z, reusing HILL_DEGREE as the amount.
        basePos.z -= HILL_DEGREE;
        m_GoalObj.transform.localPosition = basePos;
        m_GoalObj.transform.localRotation = Quaternion.identity;
        m_GoalObj.transform.localScale = Vector3.one;
        m_GoalObj.GetComponent<Goal>().SetTexture( GetRacePhase().TextureCache.GetStageTexture( GetRaceManager().StageMapData.g_GoalFileName ) );
        m_GoalObj.SetActive( true );
    }

    public void SetGoalLine()
    {
        // Same placement steps as SetGoal, but using the goal-line texture name.
        m_GoalLineObj.transform.parent = m_GoalSetPos.transform;
        m_GoalLineObj.transform.localPosition = Vector3.zero;
        m_GoalLineObj.transform.parent = GetRacePhase().m_RacingPanel.transform;

        Vector3 basePos = m_GoalLineObj.transform.localPosition;
        basePos.z -= HILL_DEGREE;
        m_GoalLineObj.transform.localPosition = basePos;
        m_GoalLineObj.transform.localRotation = Quaternion.identity;
        m_GoalLineObj.transform.localScale = Vector3.one;
        m_GoalLineObj.GetComponent<Goal>().SetTexture( GetRacePhase().TextureCache.GetStageTexture( GetRaceManager().StageMapData.g_GoalLineFileName ) );
        m_GoalLineObj.SetActive( true );
    }

    public void DeleteGoal()
    {
        // The objects are only hidden, so they can be placed again later.
        m_GoalObj.SetActive( false );
        m_GoalLineObj.SetActive( false );
    }

    private RaceManager GetRaceManager()
    {
        return ( SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager );
    }

    private RacePhase GetRacePhase()
    {
        return ( SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>() );
    }

    public void SetSkyTexture( Texture tex )
    {
        foreach ( GameObject obj in m_SkySprite )
        {
            AssetImage.attach( obj, tex );
        }
    }

    public void SetBackGroundTexture( Texture tex )
    {
        foreach ( GameObject obj in m_BackGroundSprite )
        {
            AssetImage.attach( obj, tex );
        }
    }

    public void SetMiddleGroundTexture( Texture tex )
    {
        foreach ( GameObject obj in m_MiddleGroundSprite )
        {
            AssetImage.attach( obj, tex );
        }
    }

    public void SetNearGroundTexture( Texture tex )
    {
        foreach ( GameObject obj in m_NearGroundSprite )
        {
            AssetImage.attach( obj, tex );
        }
    }

    public float GetGoalPos()
    {
        // The goal takes priority when both are active, and 0 is returned when neither is, which
        // is the same as a goal at x 0.
        if ( m_GoalObj.activeSelf )
        {
            return m_GoalObj.transform.localPosition.x;
        }
        if ( m_GoalLineObj.activeSelf )
        {
            return m_GoalLineObj.transform.localPosition.x;
        }

        return 0;
    }
}
