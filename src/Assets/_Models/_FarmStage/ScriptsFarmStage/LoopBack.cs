/*
 * Scrolls a row of repeating background pieces left and wraps each piece to the back of the row
 * after it crosses a repeat line. The pieces' sprites can optionally fade in or out. Start sets
 * the line from the first piece's starting x. Update moves every piece by the run speed, or by a
 * fixed rate, times m_OffsetRate, and pushes any piece that reaches the line right by the length
 * of the whole row. Show and Hidden start an alpha ramp that Update advances, and Hidden
 * deactivates the object once it is fully transparent.
 */
using UnityEngine;

public class LoopBack : MonoBehaviour
{
    private enum STATE
    {
        NONE = 0,
        SHOW,
        HIDDEN
    }

    public GameObject[] m_LoopBackObj;
    public GameObject[] m_LoopBackSpriteObj;

    public bool m_IgnoreRunSpeed;
    /// <summary>
    /// Multiplier on the run speed; when m_IgnoreRunSpeed is set, it is the scroll speed itself in
    /// units per second.
    /// </summary>
    public float m_OffsetRate = 1f;
    private float m_RepeatLine;

    private STATE m_State;
    private float m_Alpha = 1.0f;

    //-------------------------------------------------------------------------
    // 初期化
    //
    private void Start()
    {
        // 開始時にループ判定行を開始時座標の２倍の座標とする
        m_RepeatLine = m_LoopBackObj[0].transform.localPosition.x * 2;
    }

    //-------------------------------------------------------------------------
    // 更新
    //
    private void Update()
    {
        switch ( m_State )
        {
        case STATE.SHOW:
            // Alpha changes at 4 per second, so a full fade takes 0.25 seconds.
            m_Alpha += Time.deltaTime * 4.0f;
            if ( m_Alpha >= 1.0f )
            {
                m_Alpha = 1.0f;
                m_State = STATE.NONE;
            }
            SetAlpha( m_Alpha );
            break;
        case STATE.HIDDEN:
            m_Alpha -= Time.deltaTime * 4.0f;
            if ( m_Alpha <= 0.0f )
            {
                m_Alpha = 0.0f;
                m_State = STATE.NONE;
                // Deactivating the object also stops this Update, so scrolling halts until the
                // object is enabled again.
                gameObject.SetActive( false );
            }
            SetAlpha( m_Alpha );
            break;
        }

        for ( int i = 0; i < m_LoopBackObj.Length; ++i )
        {
            Vector3 basePos = m_LoopBackObj[i].transform.localPosition;
            if ( !m_IgnoreRunSpeed )
            {
                basePos.x -= GetRacePhase().GetRunSpeed() * Time.deltaTime * m_OffsetRate;
            }
            else
            {
                basePos.x -= Time.deltaTime * m_OffsetRate;
            }
            // ループ判定より手前にきたらループポイントに再設定（左側なのでマイナス）
            if ( basePos.x <= m_RepeatLine )
            {
                // For example, if the first piece starts at x -512, the line is -1024; with 3
                // pieces each wrap adds 1536, moving a piece at -1024 to 512.
                basePos.x += Mathf.Abs( m_RepeatLine * 0.5f * m_LoopBackObj.Length );
            }
            m_LoopBackObj[i].transform.localPosition = basePos;
        }
    }

    public void Show()
    {
        m_Alpha = 0.0f;
        // Alpha jumps to 0 at once so the fade-in starts from invisible; Hidden likewise starts
        // from fully opaque.
        SetAlpha( m_Alpha );
        m_State = STATE.SHOW;
    }

    public void Hidden()
    {
        m_Alpha = 1.0f;
        SetAlpha( m_Alpha );
        m_State = STATE.HIDDEN;
    }

    private void SetAlpha( float alpha )
    {
        for ( int i = 0; i < m_LoopBackSpriteObj.Length; ++i )
        {
            m_LoopBackSpriteObj[i].GetComponent<UISprite>().alpha = alpha;
        }
    }

    //-------------------------------------------------------------------------
    // RacePhaseのオブジェクト取得
    //
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }
}
