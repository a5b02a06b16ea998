/*
 * Scrolls a goal sprite left each frame at the stage's run speed and lets its texture be swapped
 * for pixel-perfect display.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public GameObject m_SpriteObj;

    void Update()
    {
        Vector3 basePos = gameObject.transform.localPosition;
        // Reads the speed from RaceStageSpeed on RacingStage; for example, at 1500 the goal moves
        // 25 units left in a 1/60 second frame.
        basePos.x += -GetRacePhase().RacingStage.GetComponent<RaceStageSpeed>().RunSpeed * Time.deltaTime;
        gameObject.transform.localPosition = basePos;
    }

    //-------------------------------------------------------------------------
    // RacePhaseのオブジェクト取得
    //
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }

    public void SetTexture( Texture tex )
    {
        AssetImage.attach( m_SpriteObj, tex );
        // Resizes the sprite to the attached texture's pixel size.
        m_SpriteObj.GetComponent<UISprite>().MakePixelPerfect();
    }
}
