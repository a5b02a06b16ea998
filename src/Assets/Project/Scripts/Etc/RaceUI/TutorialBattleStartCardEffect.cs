using UnityEngine;

/// <summary>
/// チュートリアルバトル演出クラス
/// </summary>
public class TutorialBattleStartCardEffect : MonoBehaviour
{
    /// <summary>キャラスプライトオブジェクト</summary>
    public GameObject[] m_RacerSpriteObj;
}
