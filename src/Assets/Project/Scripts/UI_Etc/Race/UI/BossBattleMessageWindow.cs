/*
 * Holds the player and boss portrait and name objects of the boss-battle message window. The two
 * setters write the given name into the matching side's UILabel, one for the player and one for
 * the boss.
 */
using UnityEngine;

/// <summary>
/// ボスメッセージ情報クラス
/// </summary>
public class BossBattleMessageWindow : MonoBehaviour
{
    /// <summary>プレイヤーキャラクタースプライトオブジェクト</summary>
    public GameObject m_PlayerSpriteObj;
    /// <summary>ボスキャラクタースプライトオブジェクト</summary>
    public GameObject m_BossSpriteObj;

    /// <summary>プレイヤーキャラクター名オブジェクト</summary>
    public GameObject m_PlayerNameTextObj;
    /// <summary>ボスキャラクター名オブジェクト</summary>
    public GameObject m_BossNameTextObj;

    /// <summary>プレイヤーキャラクターIDを設定</summary>
    public void SetPlayerCharaId( int id, string name )
    {
        m_PlayerNameTextObj.GetComponent<UILabel>().text = name;
    }

    /// <summary>ボスキャラクターIDを設定</summary>
    public void SetBossCharaId( int id, string name )
    {
        m_BossNameTextObj.GetComponent<UILabel>().text = name;
    }
}
