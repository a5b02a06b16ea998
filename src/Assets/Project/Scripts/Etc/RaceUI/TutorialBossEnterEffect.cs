/*
 * Instead of setting the boss-entry effect's wait timer, switches RacePhase to TUTORIAL_INIT.
 * RacePhase is fetched from the current manager's phase object on each call.
 */
using UnityEngine;

/// <summary>
/// ボス登場演出制御クラス
/// </summary>
public class TutorialBossEnterEffect : BossEnterEffect
{
    /// <summary>演出終了間際を設定</summary>
    protected override void OnSetWaitTimer( float time )
    {
        // チュートリアル制御
        GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
    }

    /// <summary>レースフェーズを取得</summary>
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }
}
