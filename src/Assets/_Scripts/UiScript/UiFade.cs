/*
 * Fades a UI subtree by driving an NGUI TweenValue from fromAlpha to toAlpha and multiplying each
 * target's recorded alpha by the tween value. Awake gathers the panels and the widgets outside
 * them, records their alphas and sets them to fromAlpha. playIn and playOut run the tween forward
 * or backward, and OnFinished clears isPlay so callers can poll for the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiFade : BaseUiTween {
    private TweenValue mTween;
    private List<UIPanel> mPanelList;		// このフェードを行うパネルリスト
    private List<UIWidget> mWidgetList;		// このフェードを行うウィジェットリスト
    private Dictionary<object, float> mDefaultAlphaList;	// 対象それぞれの初期アルファ値

    public float fromAlpha;					// フェードやる場合は、当然ながら初期アルファは０にしないとね
    public float toAlpha = 1.0f;
    public float duration = 0.4f;
    public float delay;
    public UITweener.Method easeType = UITweener.Method.EaseInOut;			// 揺らし感のパターン

    void Awake() {
        mPanelList = new List<UIPanel>(this.GetComponentsInChildren<UIPanel>());
        mWidgetList = new List<UIWidget>(this.GetComponentsInChildren<UIWidget>());

        // パネルから取得できたウィジェットはリストから消す。
        foreach (UIPanel panel in mPanelList) {
            // Widgets drawn by one of the gathered panels are dropped, because the panel's alpha
            // already applies to them and scaling both would apply the fade twice.
            mWidgetList.RemoveAll(x => x.panel.Equals(panel));
        }

        // アルファ値初期化
        mDefaultAlphaList = new Dictionary<object, float>();
        foreach (UIPanel panel in mPanelList) {
            // Each component appears only once in GetComponentsInChildren, so Add never meets a
            // duplicate key.
            mDefaultAlphaList.Add(panel, panel.alpha);
        }
        foreach (UIWidget widget in mWidgetList) {
            mDefaultAlphaList.Add(widget, widget.alpha);
        }

        // フェードをTweenValueで行う。
        mTween = this.gameObject.GetComponent<TweenValue>();
        if(mTween == null) {
            mTween = this.gameObject.AddComponent<TweenValue>();
        }
        mTween.enabled = false;
        mTween.eventReceiver = this.gameObject;
        mTween.onChanged = OnChanged;
        mTween.onFinished = OnFinished;
        mTween.method = easeType;
        mTween.duration = duration;
        mTween.delay = delay;
        mTween.from = fromAlpha;
        mTween.to = toAlpha;

        foreach (UIPanel panel in mPanelList) {
            panel.alpha = fromAlpha;
        }
        foreach (UIWidget widget in mWidgetList) {
            widget.alpha = fromAlpha;
        }
    }

    /// <summary>
    /// Scales each target by its recorded alpha: a recorded 0.8 and a tween value of 0.5 give 0.4.
    /// Updates that arrive while isPlay is false are ignored.
    /// </summary>
    private void OnChanged(UITweener tween, float value) {
        if (this.isPlay) {
            foreach (UIPanel panel in mPanelList) {
                float defaultAlpha = mDefaultAlphaList[panel];
                panel.alpha = (value * defaultAlpha);
            }
            foreach (UIWidget widget in mWidgetList) {
                float defaultAlpha = mDefaultAlphaList[widget];
                widget.alpha = (value * defaultAlpha);
            }
        }
    }

    private void OnFinished(UITweener tween) {
        this.isPlay = false;
    }

    public override void playIn() {
        this.isPlay = true;
        this.isIn = true;
        mTween.Play(true);
    }

    public override void playOut() {
        this.isPlay = true;
        this.isIn = false;
        mTween.Play(false);
    }
}
