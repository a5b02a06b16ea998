/*
 * When the stage-start enter animation ends, control passes to RacePhase's TUTORIAL_INIT state.
 */
using UnityEngine;

/// <summary>
/// ステージスタート表示クラス
/// </summary>
public class TutorialStageStartEffect : StageStartEffect
{
    /// <summary>出現アニメ終了</summary>
    protected override void OnEndEnterAnime()
    {
        GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
    }
}
