/*
 * Shows the boss's stamina as a row of icons.
 */
using UnityEngine;

/// <summary>
/// ボス情報クラス
/// </summary>
public class BossWindow : MonoBehaviour
{
	/// <summary>キャラクターアイコンスプライトオブジェクト</summary>
	public GameObject m_CharaIconSpriteObj;
	/// <summary>スタミナゲージアイコンオブジェクト</summary>
	public GameObject[] m_StaminaGuageIcon;

    /// <summary>スタミナゲージを更新</summary>
    public void UpdateStaminaGuage( int stamina )
    {
        // Always walks ten icons, so the array needs at least ten entries; e.g. stamina 3 shows
        // icons 0–2.
        for( int i = 0; i < 10; i++ )
        {
            m_StaminaGuageIcon[i].SetActive( i < stamina );
        }
	}
}
