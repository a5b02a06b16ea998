/*
 * On Start, points every listed exSprite at RacePhase's race camera so they render through it.
 */
using UnityEngine;

/// <summary>
/// ゲーム開始と終了の表示のＵＩクラス
/// </summary>
public class RaceObject : MonoBehaviour
{
	/// <summary>スプライトオブジェクト</summary>
	public GameObject[] m_SpriteObj;

	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
        for( int i = 0; i < m_SpriteObj.Length; i++ )
        {
		    // Each entry must carry an exSprite component.
		    m_SpriteObj[i].GetComponent<exSprite>().renderCamera = GetRacePhase().RaceCamera;
        }
	}

    //レースフェーズを取得
    RacePhase GetRacePhase(){ return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>(); }
}
