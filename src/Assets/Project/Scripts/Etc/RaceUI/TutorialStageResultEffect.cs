/*
 * On the tutorial stage result, the next button's entry then hands control to TUTORIAL_INIT. A tap
 * disables the button's collider, plays a sound and advances the tutorial dialog.
 */
using UnityEngine;

/// <summary>
/// ステージリザルトの続行ボタンタップ演出クラス
/// </summary>
public class TutorialStageResultEffect : StageResultEffect
{
    /// <summary>次へボタンの有効化</summary>
	public override void EnterNextButton()
	{
		base.EnterNextButton();

		GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
	}

    /// <summary>次へボタンタップ</summary>
    protected override void OnNextButton()
    {
        m_NextButtonObj.collider.enabled = false;
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
        GetRacePhase().RaceTutorialCtrl.ProcDialog();
    }
}
