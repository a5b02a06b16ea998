/*
 * Scales its GameObject between scaleFrom and scaleTo with an NGUI TweenScale added in Awake.
 * playIn runs forward and playOut runs backward, and the tween calls OnFinished by name, which
 * clears isPlay for callers that poll it.
 */
using UnityEngine;

public class UiScale : BaseUiTween {
    private TweenScale mTween;

    public Vector3 scaleFrom;
    public Vector3 scaleTo;
    public float duration = 0.3f;
    public float delay;
    public UITweener.Method easeType = UITweener.Method.EaseInOut;			// 揺らし感のパターン

    void Awake() {
        // The object starts at scaleFrom, so it shows its out scale until playIn first runs.
        gameObject.transform.localScale = scaleFrom;
        isPlay = false;
        mTween = this.gameObject.AddComponent<TweenScale>();
        mTween.enabled = false;
        mTween.eventReceiver = this.gameObject;
        mTween.callWhenFinished = "OnFinished";
        mTween.method = easeType;
        mTween.duration = duration;
        mTween.delay = delay;
        mTween.from = scaleFrom;
        mTween.to = scaleTo;
    }

    /// <summary>
    /// 開始地点から目的地へ。
    /// 見える状態を想定してます。
    /// </summary>
    public override void playIn() {
        this.isPlay = true;
        this.isIn = true;
        mTween.Play(true);
    }

    /// <summary>
    /// 目的地から開始地点へ。
    /// 見えない状態を想定してます。
    /// </summary>
    public override void playOut() {
        this.isPlay = true;
        this.isIn = false;
        mTween.Play(false);
    }

    private void OnFinished(UITweener tween) {
        this.isPlay = false;
    }
}
