/*
 * Two-slot talk window: each setter writes a name and a message into the upper or lower pair of
 * UILabels, so the two speakers can be filled independently.
 */
using UnityEngine;

/// <summary>
/// プレイヤメッセージ情報クラス
/// </summary>
public class PlayerTalkMessageWindow : MonoBehaviour
{
    /// <summary>上側のプレイヤーキャラクタースプライトオブジェクト</summary>
    public GameObject m_UpPlayerSpriteObj;
    /// <summary>下側のプレイヤーキャラクタースプライトオブジェクト</summary>
    public GameObject m_DownPlayerSpriteObj;

    /// <summary>上側のプレイヤーキャラクター名オブジェクト</summary>
    public GameObject m_UpPlayerNameTextObj;
    /// <summary>下側のプレイヤーキャラクター名オブジェクト</summary>
    public GameObject m_DownPlayerNameTextObj;

    /// <summary>上側のプレイヤーのメッセージオブジェクト</summary>
    public GameObject m_UpPlayerMessageTextObj;
    /// <summary>下側のプレイヤーのメッセージオブジェクト</summary>
    public GameObject m_DownPlayerMessageTextObj;

    /// <summary>上側のテキストを設定</summary>
    public void SetUpPlayerText( string name, string message )
    {
        // Both labels change together; pass the same name again to change only the message.
        m_UpPlayerNameTextObj.GetComponent<UILabel>().text = name;
        m_UpPlayerMessageTextObj.GetComponent<UILabel>().text = message;
    }

    /// <summary>下側のテキストを設定</summary>
    public void SetDownPlayerText( string name, string message )
    {
        // Mirrors SetUpPlayerText for the lower slot.
        m_DownPlayerNameTextObj.GetComponent<UILabel>().text = name;
        m_DownPlayerMessageTextObj.GetComponent<UILabel>().text = message;
    }
}
