/*
 * Switches between tab panels that each slide with a BaseUiTween, keyed by an integer panel id.
 * addTweenPanel registers a panel and replaces any earlier entry with the same id. changePanel
 * starts a coroutine that blocks touch, plays every registered panel out, waits, plays the chosen
 * one in, waits again and re-enables touch. Both waits poll isPlaying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タブ切り替えパネル用
/// </summary>
public class SwitchPanelCtrl : MonoBehaviour {
    // 内部変数
    private Dictionary<int,BaseUiTween> mTweenPanelList;

    // タブ切り替え判定
    public bool isPlaying {
        get {
            // True as soon as any registered panel is mid-tween. With no panels registered it is
            // false, so waits on it end at once.
            var is_playing = false;
            foreach(var info in mTweenPanelList) {
                if(info.Value.isPlay) {
                    is_playing = true;
                    break;
                }
            }
            return is_playing;
        }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 起動処理
    /// </summary>
    //--------------------------------------------------------------------------------
    void Awake() {
        // Created in Awake, so addTweenPanel and every other method depend on Awake having run
        // first.
        mTweenPanelList = new Dictionary<int, BaseUiTween>();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    //--------------------------------------------------------------------------------
    public void init() {
        foreach(var info in mTweenPanelList) {
            // Unity's object truth test skips entries whose tween component has been destroyed or
            // was stored as null.
            if(info.Value) {
                NGUITools.SetActive(info.Value.gameObject, true);
            }
        }
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// タブのパネルを登録する
    /// </summary>
    //--------------------------------------------------------------------------------
    public void addTweenPanel(int panel_id, BaseUiTween tween_panel) {
        mTweenPanelList[panel_id] = tween_panel;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 登録してあるパネルを取得する
    /// </summary>
    //--------------------------------------------------------------------------------
    public BaseUiTween getTweenPanel(int panel_id) {
        // Unlike playIn and playOut, an unknown id here returns null instead of throwing.
        if(mTweenPanelList.ContainsKey(panel_id) == false) {
            return null;
        }
        return mTweenPanelList[panel_id];
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// パネルの表示
    /// </summary>
    //--------------------------------------------------------------------------------
    public void playIn(int panel_id) {
        // An id that was never registered throws KeyNotFoundException.
        mTweenPanelList[panel_id].playIn();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// パネルの非表示
    /// </summary>
    //--------------------------------------------------------------------------------
    public void playOut(int panel_id) {
        mTweenPanelList[panel_id].playOut();
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 一覧表示パネルを切り替える
    /// </summary>
    //--------------------------------------------------------------------------------
    public void changePanel(int in_panel_id) {
        // Returns at once; the switch itself runs over later frames.
        StartCoroutine(changePanelProc(in_panel_id));
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 一覧表示パネルを切り替える
    /// </summary>
    //--------------------------------------------------------------------------------
    private IEnumerator changePanelProc(int in_panel_id) {
        // このタブの処理中はタッチ無効
        SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();

        foreach(var info in mTweenPanelList) {
            // The target panel is played out too, so choosing the tab that is already shown still
            // slides it out and back in.
            info.Value.playOut();
        }

        // パネル切り替え完了を待つ
        while(isPlaying == true) {
            yield return null;
        }

        // 選択したパネル
        playIn(in_panel_id);

        // パネル切り替え完了を待つ
        while(isPlaying == true) {
            // Touch is re-enabled only after the incoming panel stops tweening, so input cannot
            // start a second switch while the animation is still running.
            yield return null;
        }

        // このタブの処理終了
        SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();

        yield break;
    }
} // end class
