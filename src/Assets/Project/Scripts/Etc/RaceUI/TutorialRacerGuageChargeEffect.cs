using UnityEngine;

/// <summary>
/// レーサーゲージ回復演出クラス
/// </summary>
public class TutorialRacerGuageChargeEffect : RacerGuageChargeEffect
{
    /// <summary>ホワイトオーバーレイをスタートさせる</summary>
    public void StartWhiteOverlay()
    {
        // チュートリアル時はデフォルトの処理を呼ぶ
        base.OnStartWhiteOverlay();
    }

	/// <summary>白下地開始</summary>
	protected override void OnStartWhiteOverlay()
	{
		// チュートリアル制御
		GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT );
	}
}
