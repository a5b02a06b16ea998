/*
 * Abstract slide settings: target position, delay, duration and easing. The OnFinished tween
 * callback clears isPlay.
 */
using UnityEngine;

public abstract class BaseUiSlide : BaseUiTween
{

	public Vector3 target;
	public float delay = 0;
	public float duration = 0.3f;
	public UITweener.Method easeType = UITweener.Method.EaseInOut;

	void OnFinished(UITweener tween){
		isPlay = false;
	}
}
