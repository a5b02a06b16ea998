/*
 * Fills in the boss message window's message and name labels and runs its exit. When the enter
 * animation ends, OnEndEnterAnime immediately queues the exit animation, so the window plays in
 * and straight back out.
 */
using UnityEngine;

/// <summary>
/// ボスメッセージ情報クラス
/// </summary>
public class BossMessageWindow : MonoBehaviour
{
	/// <summary>ボスメッセージテキストオブジェクト</summary>
	public GameObject m_MessageObj;
    /// <summary>ボス名テキストオブジェクト</summary>
    public GameObject m_NameTextObj;
    /// <summary>ボススプライトオブジェクト</summary>
    public GameObject m_SpriteObj;

    /// <summary>メッセージを設定する</summary>
	public void SetMessage( string message )
	{
		m_MessageObj.GetComponent<UILabel>().text = message;
	}
    
    /// <summary>名前を設定する</summary>
    public void SetName( string name )
    {
        m_NameTextObj.GetComponent<UILabel>().text = name;
    }

    /// <summary>退場アニメを再生</summary>
    public void PlayExitAnime()
    {
        animation.Stop();
        // Stopping first clears whatever is playing, so the queued exit starts at once instead of
        // waiting behind it.
        animation.PlayQueued( "boss_message_window_exit" );
    }

    //---以下スクリプト内共通---//
    /// <summary>レースフェーズを取得</summary>
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }

    /// <summary>入場アニメ終了</summary>
    private void OnEndEnterAnime()
    {
        PlayExitAnime();
    }
}
