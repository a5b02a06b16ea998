/*
 * Runs the splash scene. Awake hides the common background, header and footer. Start forces the
 * fader closed if it is not already, waits for it, pauses 0.1 seconds, then creates SplashPhase,
 * waits for its init, fades in and runs its start. Because the close step is conditional, the
 * sequence works whether or not the screen arrived covered.
 */
using UnityEngine;
using System.Collections;
using CruisingKng.Game;

public class SplashManager : BaseManager {
	
	/// <summary>
	/// Scene name that TemplatePhase passes to changeScene to come back here.
	/// </summary>
	public static string SCENE_NAME = "Splash";
	
	
	// =================================
	// アセット.
	// =================================
	
	// アセットフォルダ.
	public override string PREFAB_PATH
	{
		get { return "Prefabs/Splash"; }
	}
	
	
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// 共通ＵＩを消す.
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Xs the start.
	/// </summary>
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		
		// フェードアウトできていない場合.
		if (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
			// フェードインを開始.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeClose();
		}
		// フェードアウトが完了するまで待機.
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
			yield return null;
		}
		//初期化のためにちょっと待機.
		yield return new WaitForSeconds(0.1f);
		
		// フェーズを初期化.
		initPhase("SplashPhase");
		
		// フェーズの初期化待ち.
		StartCoroutine(currentPhase.initPhase());
		while (!currentPhase.isFinishInit) {
			yield return null;
		}
		
		// フェードインを開始.
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		// フェードアウトが完了するまで待機.
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen) {
			yield return null;
		}
		
		// フェーズの初期化待ち.
		StartCoroutine(currentPhase.startPhase());
		// The coroutine ends once the phase reports its entry animation done.
		while (!currentPhase.isFinishEntryAnime) {
			yield return null;
		}
	}
}
