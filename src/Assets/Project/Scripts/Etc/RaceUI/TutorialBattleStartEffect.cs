/*
 * Gates the battle-start screen on the tutorial controller. The level UI moves only when the
 * tutorial isn't explaining it. The start button works only after the battle-start explanation
 * ends. The end of the enter animation hands control to TUTORIAL_INIT, and the end of the exit
 * animation is overridden to do nothing.
 */
using UnityEngine;

/// <summary>
/// チュートリアルバトルタップ演出クラス
/// </summary>
public class TutorialBattleStartEffect : BattleStartEffect
{
    /// <summary>レベルUIを移動</summary>
    protected override void MoveLevelUI()
    {
        // チュートリアル制御
        if( GetRacePhase().RaceTutorialCtrl.IsExplainBattleStartLevelUI() == false )
        {
            base.MoveLevelUI();
        }
    }

    /// <summary>ボタンタップ</summary>
    protected override void OnBattleStartButton()
    {
        // チュートリアル制御
        if( GetRacePhase().RaceTutorialCtrl.IsEndExplainBattleStart() )
        {
            GetRacePhase().RaceTutorialCtrl.ProcDialog();
            base.OnBattleStartButton();
        }
    }

    /// <summary>出現演出終了</summary>
    protected override void OnEndEnterAnime()
    {
        base.OnEndEnterAnime();

        // チュートリアル制御
        GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
    }

    /// <summary>退場演出終了</summary>
    protected override void OnEndExitAnime()
    {}
}
