using UnityEngine;

/// <summary>
/// 追い越しメッセージ情報クラス
/// </summary>
public class OvertakeBattleMessageWindow : MonoBehaviour
{
    /// <summary>プレイヤーキャラクタースプライトオブジェクト</summary>
    public GameObject m_PlayerSpriteObj;
}
