/*
 * Plays the UI tweens found under the phase's object. Init collects every BaseUiTween child once;
 * start plays them in and exit plays them out, each waiting until no tween reports isPlay. The
 * receiver routes button presses by the control object's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ex2D.UiTween;
using CruisingKng.Game;

public class TemplatePhase : BasePhase {
	public const string PHASE_NAME = "TemplatePhase";
	
	List<BaseUiTween> mUiTweenList;
	/// <summary>
	/// フェーズの初期化.
	/// </summary>
	public override IEnumerator initPhase()
	{
		mUiTweenList = new List<BaseUiTween>(GetComponentsInChildren<BaseUiTween>());
		
		isFinishInit = true;
		
		yield break;
	}
	
	/// <summary>
	/// フェーズの開始.
	/// </summary>
	public override IEnumerator startPhase()
	{
		foreach (BaseUiTween tween in mUiTweenList) {
			tween.playIn ();
		}
		// FindIndex returns -1 once no tween is playing, so the loop waits for the slowest one; an
		// empty list ends at once.
		while(mUiTweenList.FindIndex (x => x.isPlay) >= 0) {
			yield return null;
		}
		
		isFinishEntryAnime = true;
		yield break;
	}
	
	/// <summary>
	/// フェーズの終了.
	/// </summary>
	public override IEnumerator exitPhase()
	{
		
		foreach (BaseUiTween tween in mUiTweenList) {
			tween.playOut ();
		}
		while(mUiTweenList.FindIndex (x => x.isPlay) >= 0) {
			yield return null;
		}
		
		isFinishEntryAnime = true;
		yield break;
	}
	
	
	// ==============================
	// カスタムイベント
	// ==============================
	// メッセージ受け取り.
	/// <summary>
	/// Receiver the specified obj.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void receiver(GameObject obj)
	{
		CtrlObject ctrlObject = obj.GetComponent<CtrlObject>();
		BaseManager currentManager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		// ボタンによって処理を分岐.
		switch (ctrlObject.name)
		{
			// bt_temp_00 fades out and switches to the splash scene; any other name does nothing.
			case "bt_temp_00":
				// タイトルへ戻る.
				SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
				currentManager.changeScene(SplashManager.SCENE_NAME);
				break;
		}
	}
}
