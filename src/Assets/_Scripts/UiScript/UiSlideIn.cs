/*
 * Slides its GameObject in from one screen length past an edge to the position it held when reset
 * ran, using a TweenPosition it reuses or adds. playIn plays toward that rest position and playOut
 * plays back off screen.
 */
using UnityEngine;

public class UiSlideIn : BaseUiSlide {
    private TweenPosition mTween;
    private Vector3 mDefaultPostion;

    public enum SLIDE_DIR {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM
    }
    public SLIDE_DIR slideDir = SLIDE_DIR.RIGHT;			// スライドインするときのアレ

    void Awake() {
        reset();
    }

    /// <summary>
    /// リセットです。
    /// </summary>
    public void reset() {
        // The current local position becomes the rest point, so reset must run while the object
        // sits at its on-screen spot; calling it after a slide-out would turn the off-screen point
        // into the rest point.
        Vector3 target = gameObject.transform.localPosition;
        mDefaultPostion = target;

        // 抽出した方向によってスタート地点を決める。
        switch (slideDir) {
        case SLIDE_DIR.LEFT:
            target.x -= AspectUtility.screenWidth;
            break;
        case SLIDE_DIR.RIGHT:
            target.x += AspectUtility.screenWidth;
            break;
        case SLIDE_DIR.TOP:
            target.y += AspectUtility.screenHeight;
            break;
        case SLIDE_DIR.BOTTOM:
            target.y -= AspectUtility.screenHeight;
            break;
        }
        this.target = target;
        gameObject.transform.localPosition = target;

        // Position委任。
        mTween = this.gameObject.GetComponent<TweenPosition>();
        if (!mTween) {
            mTween = this.gameObject.AddComponent<TweenPosition>();
        }
        mTween.enabled = false;
        mTween.eventReceiver = this.gameObject;
        mTween.callWhenFinished = "OnFinished";
        mTween.duration = duration;
        mTween.from = this.target;
        mTween.method = easeType;
        mTween.delay = delay;
        mTween.to = mDefaultPostion;
    }

    /// <summary>
    /// 画面外から画面内。
    /// </summary>
    public override void playIn() {
        this.isPlay = true;
        this.isIn = true;
        mTween.Play(true);
    }

    /// <summary>
    /// 画面内から画面外。
    /// </summary>
    public override void playOut() {
        this.isPlay = true;
        this.isIn = false;
        mTween.Play(false);
    }
}
