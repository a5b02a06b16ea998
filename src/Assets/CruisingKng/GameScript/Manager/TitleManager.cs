/*
 * Opens the title scene. Awake hides the common header, footer and background, then Start waits
 * for the base start, creates TitlePhase and steps it through init, fade-in and start, waiting on
 * each flag in turn.
 */
using UnityEngine;
using System.Collections;

public class TitleManager : BaseManager {
	
	/// <summary>
	/// SplashPhase changes to this scene name as soon as its start runs.
	/// </summary>
	public static string SCENE_NAME = "Title";
	
	
	// =================================
	// アセット.
	// =================================
	
	// アセットフォルダ.
	public override string PREFAB_PATH
	{
		get { return "Prefabs/Title"; }
	}
	
	// =================================
	/**
	 * GameObjectベースのAwakeに変更してあります.
	 * 初期化はStartを使用しています.
	 */
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// 共通ＵＩを消す.
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Xs the start.
	/// </summary>
	protected override IEnumerator Start()
	{
		
		// 必ず呼ぶ.
		yield return StartCoroutine(base.Start());
		
		// フェーズを初期化.
		initPhase("TitlePhase");
		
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
		// The coroutine returns once the phase's entry animation reports done.
		while (!currentPhase.isFinishEntryAnime) {
			yield return null;
		}
	}
}
