/*
 * Keeps the stage scroll speed as a base of 1500 plus 200 per level. Start sets level 0.
 * LevelUpRunSpeed adds levels and recomputes the speed. SetRunSpeed overrides the speed without
 * changing the level, and Reset recomputes the speed from the stored level, which undoes such an
 * override.
 */
using UnityEngine;

public class RaceStageSpeed : MonoBehaviour
{
    private const float BASE_SPEED = 1500.0f;
    private const float LEVEL_SPEED = 200.0f;

    public int m_RunSpeedLevel;
    public float m_RunSpeed;

    public float RunSpeed
    {
        get
        {
            return m_RunSpeed;
        }
    }

    private void Start()
    {
        SetRunSpeedLevel( 0 );
    }
    private void Update()
    {
    }

    /// <summary>
    /// 速度レベルを上げる
    /// </summary>
    /// <param name="level"></param>
    public void LevelUpRunSpeed( int level )
    {
        m_RunSpeedLevel += level;
        // The level is added, not replaced; for example, level 0 raised by 2 gives 1500 + 200 * 2
        // = 1900.
        m_RunSpeed = BASE_SPEED + LEVEL_SPEED *  m_RunSpeedLevel;
    }

    /// <summary>
    /// 速度を設定する
    /// </summary>
    public void SetRunSpeed( float speed )
    {
        m_RunSpeed = speed;
    }

    /// <summary>
    /// 速度レベルを設定する
    /// </summary>
    public void SetRunSpeedLevel( int level )
    {
        m_RunSpeedLevel = level;
        m_RunSpeed = BASE_SPEED + LEVEL_SPEED * m_RunSpeedLevel;
    }

    /// <summary>
    /// リセットする
    /// </summary>
    public void Reset()
    {
        // Recomputes from the current level, keeping the level unchanged.
        SetRunSpeedLevel( m_RunSpeedLevel );
    }
}
