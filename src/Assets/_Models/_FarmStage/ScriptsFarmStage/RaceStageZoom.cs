/*
 * Animates a linear zoom of this object. SetZoom records the current scale and position, the end
 * scale and the end position, then switches to ZOOM. Update then calls Zoom every frame, which
 * interpolates x and y scale and the position by elapsed time over the duration and returns to
 * NONE at the end.
 */
using UnityEngine;

public class RaceStageZoom : MonoBehaviour
{
    private enum STATE
    {
        NONE = 0,
        ZOOM,
    }

    private STATE m_State;

    private float m_Timer;
    private float m_TimerMax;
    private float m_StartScaleRate;
    private float m_EndScaleRate;
    private Vector2 m_StartPos;
    private Vector2 m_TargetPos;

    private void Update()
    {
        switch ( m_State )
        {
        case STATE.NONE:
            break;
        case STATE.ZOOM:
            Zoom();
            break;
        }
    }

    private void Zoom()
    {
        m_Timer += Time.deltaTime;
        // Clamping the timer makes the last frame land exactly on the end scale and position.
        if( m_Timer >= m_TimerMax )
        {
            m_State = STATE.NONE;
            m_Timer = m_TimerMax;
        }

        float timeRate = m_Timer / m_TimerMax;
        // For example, from scale 1 to 2, halfway through the duration gives 1.5.
        float scaleRate = m_StartScaleRate + ( m_EndScaleRate - m_StartScaleRate ) * timeRate;
        Vector3 scale = Vector3.one;
        // Only x and y are scaled; z scale is set to 1.
        scale.x = scaleRate;
        scale.y = scaleRate;
        gameObject.transform.localScale = scale;

        Vector2 pos = m_StartPos + ( m_TargetPos - m_StartPos ) * timeRate;
        Vector3 splitPos = Vector3.zero;
        splitPos.x = pos.x;
        splitPos.y = pos.y;
        // Assigning the Vector2 sets z to 0 on every frame of the zoom.
        gameObject.transform.localPosition = pos;
    }

    public void SetZoom( Vector2 targetPos, float scale, float time )
    {
        m_TimerMax = time;
        m_Timer = 0.0f;
        // The start scale is taken from x alone, and the same value is used for y.
        m_StartScaleRate = gameObject.transform.localScale.x;
        m_EndScaleRate = scale;
        m_StartPos.x = gameObject.transform.localPosition.x;
        m_StartPos.y = gameObject.transform.localPosition.y;
        // The object ends at the negative of the given point.
        m_TargetPos = -targetPos;
        m_State = STATE.ZOOM;
    }

    public float GetZoom()
    {
        return gameObject.transform.localScale.x;
    }
}
