/*
 * Drives a full-screen fade overlay under the current manager's common UI root. Each public call
 * first runs checkFadeType so the overlay exists, then plays an animation and sets fadeState.
 * Update polls that animation, moving IN to STOP_OPEN and OUT to STOP_CLOSE once it stops. A
 * finished fade-out also adds a loading animation, which fadeOpen, fadeIn and OnDestroy remove.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeEffectCtrl : SingletonMonoBehaviour<FadeEffectCtrl> {
	
	/// <summary>
	/// STOP_OPEN and STOP_CLOSE are resting states; IN and OUT last only while the overlay's
	/// animation plays.
	/// </summary>
	public enum FADE_STATE {
		STOP_OPEN,
		STOP_CLOSE,
		IN,
		OUT,
	}
	public enum FADE_TYPE {
		NONE = 0,
		BLACK_OUT = 1,
	}
	/// <summary>
	/// Gives both the prefab file name under PREFAB_PATH and the object name searched for under the
	/// UI root; NONE has no entry.
	/// </summary>
	public static readonly Dictionary<FADE_TYPE, string> FADE_NAME = new Dictionary<FADE_TYPE, string>(){
		{FADE_TYPE.BLACK_OUT, "FadeEffect"},
	};
	
	private GameObject mFadeEffectObject = null;
	public FADE_STATE fadeState = FADE_STATE.STOP_OPEN;
	public FADE_TYPE fadeType = FADE_TYPE.NONE;
	/// <summary>
	/// Loading animation added when a fade-out ends; null whenever none is shown.
	/// </summary>
	private GameObject mLoadingAnimeObject = null;
	
	private string PREFAB_PATH = "Prefabs/System/Effect" ;

	public bool isFading { get { return (fadeState == FADE_STATE.IN || fadeState == FADE_STATE.OUT); } }
	public bool isFadeIn { get { return (fadeState == FADE_STATE.IN); } }
	public bool isFadeOut { get { return (fadeState == FADE_STATE.OUT); } }
	public bool isOpen { get { return (fadeState == FADE_STATE.STOP_OPEN); } }
	public bool isClose { get { return (fadeState == FADE_STATE.STOP_CLOSE); } }
	
	// Use this for first processing
	protected override void Awake() {
		base.Awake();
		// 2重Instance排除
		if (!CheckInstance()) {
			return;
		}
		mFadeEffectObject = null;
		fadeState = FADE_STATE.STOP_OPEN;
		fadeType = FADE_TYPE.NONE;
	}

	void OnDestroy () {
		if (mLoadingAnimeObject) {
			NGUITools.Destroy(mLoadingAnimeObject);
			mLoadingAnimeObject = null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// A fade ends when its animation stops; resting states are skipped, so each fade is
		// finished once.
		if (isFading == true &&
			mFadeEffectObject &&
			mFadeEffectObject.animation.isPlaying == false) {
			switch (fadeState) {
			case FADE_STATE.IN:
				fadeState = FADE_STATE.STOP_OPEN;
				break;
			case FADE_STATE.OUT:
				fadeState = FADE_STATE.STOP_CLOSE;

				GameObject uiRootCommonObj = GameCtrl.Instance.currentManager.uiRootCommonObject;
				string loadingFadeAnimeName = string.Format ("Prefabs/System/Effect/LoadingAnimeFade");
				GameObject loadingFadeAnimeObj = Resources.Load(loadingFadeAnimeName) as GameObject;
				this.mLoadingAnimeObject = NGUITools.AddChild(uiRootCommonObj, loadingFadeAnimeObj);
				this.mLoadingAnimeObject.name = loadingFadeAnimeObj.name;

				break;
			}
		}
	}
	#region - private -
	private void checkFadeType(FADE_TYPE type) {
		// With both current and requested type NONE, the request becomes BLACK_OUT, because
		// FADE_NAME has no NONE key to look up.
		if (fadeType == type && fadeType == FADE_TYPE.NONE) {
			type = FADE_TYPE.BLACK_OUT;
		}
		// The overlay is rebuilt only when the type changes or none was created yet, so repeated
		// fades reuse one instance.
		if (fadeType != type || mFadeEffectObject == null) {
			fadeType = type;
			if (mFadeEffectObject != null) {
				GameObject.Destroy(mFadeEffectObject);
				mFadeEffectObject = null;
			}
			GameObject commonCameraObject = GameCtrl.Instance.currentManager.uiRootCommonObject;
			GameObject child = Util.findChildRecursion (commonCameraObject.transform, FADE_NAME[fadeType]);
			// Any object already under the UI root with the overlay's name is removed before the
			// new one is added.
			if (child) {
				GameObject.Destroy(child);
				child = null;
			}
			GameObject fadeEffectObject = Resources.Load(string.Format("{0}/{1}", PREFAB_PATH, FADE_NAME[fadeType])) as GameObject;
			mFadeEffectObject = NGUITools.AddChild(commonCameraObject, fadeEffectObject);
			mFadeEffectObject.name = fadeEffectObject.name;
			
		}
	}
	
	public void fadeOpen() {
		fadeOpen(fadeType);
	}
	
	public void fadeOpen(FADE_TYPE type) {
		checkFadeType(type);
		// Stops any running animation and jumps straight to the open state without a fade.
		mFadeEffectObject.animation.Stop();
		fadeState = FADE_STATE.STOP_OPEN;
		if (mLoadingAnimeObject) {
			NGUITools.Destroy(mLoadingAnimeObject);
			mLoadingAnimeObject = null;
		}
	}
	
	public void fadeClose() {
		fadeClose(fadeType);
	}
	
	public void fadeClose(FADE_TYPE type) {
		checkFadeType(type);
		// Sets the closed state at once instead of passing through OUT, so Update never adds the
		// loading animation on this path.
		mFadeEffectObject.animation.Play("fade_interval");
		fadeState = FADE_STATE.STOP_CLOSE;
	}
	
	public void fadeIn() {
		fadeIn(fadeType);
	}
	
	public void fadeIn(FADE_TYPE type) {
		checkFadeType(type);
		// Fading in starts only from the closed state; otherwise the call does nothing beyond
		// checkFadeType.
		if (!isClose) {
			return;
		}
		switch (fadeType) {
		case FADE_TYPE.BLACK_OUT:
		default:
			mFadeEffectObject.animation .Play("fade_in");
			break;
		}
		fadeState = FADE_STATE.IN;

		if (mLoadingAnimeObject) {
			NGUITools.Destroy(mLoadingAnimeObject);
			mLoadingAnimeObject = null;
		}
	}
	
	public void fadeOut() {
		fadeOut(fadeType);
	}
	
	public void fadeOut(FADE_TYPE type) {
		checkFadeType(type);
		// Fading out starts only from the open state, so calls mid-fade or while closed are
		// ignored.
		if (!isOpen) {
			return;
		}
		switch( fadeType ){
		case FADE_TYPE.BLACK_OUT:
		default:
			mFadeEffectObject.animation.Play("fade_out");
			break;
		}
		fadeState = FADE_STATE.OUT;
	}
	
	#endregion
	
}
