/*
 * Bends the battle-result screen to the tutorial. Entering the next button and finishing the card
 * animation both hand control to RacePhase's TUTORIAL_INIT state, and a tap advances the tutorial
 * dialog. PlayEnterNextButtonAnime runs the base button entry without that state change.
 */
using UnityEngine;

/// <summary>
/// バトルリザルトの続行ボタンタップ演出クラス
/// </summary>
public class TutorialBattleResultEffect : BattleResultEffect
{
	/// <summary>続行ボタンタップ</summary>
	protected override void EnterNextButton()
	{
	    // ステートを変更
		base.EnterNextButton();
		GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
	}

	/// <summary>次へボタンタップ</summary>
	protected override void OnPushNextButton()
	{
		// m_IsPushBtn makes the tap act only once.
		if( !m_IsPushBtn )
		{
			m_IsPushBtn = true;
			
			m_ButtonGuardObj.collider.enabled = true;
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );

		    // チュートリアル
		    GetRacePhase().RaceTutorialCtrl.ProcDialog();
		}
	}

    /// <summary>タップ演出終了</summary>
	protected override void OnEndCardGetAnime()
	{
		animation.Stop();
		// ステートを変更
		GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
	}

    /// <summary>次へボタンコライダーON</summary>
    public void PlayEnterNextButtonAnime()
    {
        base.EnterNextButton();
    }
}
