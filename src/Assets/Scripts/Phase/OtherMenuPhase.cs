/*
 * Shows the other-menu screen, sliding the header and this phase's tweens in on start and out on
 * exit. receiver maps each button to a sound and an action. It can go back, open the option phase,
 * or open a web view for notices, help, terms of use or inquiries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OtherMenuPhase : BasePhase {

    public const string PHASE_NAME = "OtherMenuPhase";

    /// <summary>
    /// Gathered in initPhase from the shared header and this phase's children; startPhase and
    /// exitPhase wait until none is still playing.
    /// </summary>
    List<BaseUiTween> mUiSlideList;

    public override IEnumerator initPhase() {
        mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        isFinishInit = true;
        yield break;
    }

    public override IEnumerator startPhase() {
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.OTHER_MENU);

        foreach (BaseUiTween slide in mUiSlideList) {
            slide.playIn();
        }

        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }
		
        // Set only after every tween has finished its slide-in.
        isFinishEntryAnime = true;
    }

    public override IEnumerator exitPhase() {
        mUiSlideList.ForEach((x) => {
            x.playOut();
        });
        
        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }

        isFinishEntryAnime = true;
        yield break;
    }

    public IEnumerator receiver(GameObject obj) {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();

        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Unlike the other phases, this switch matches the control's GameObject name rather than
        // strVal, so renaming a button object changes which case it hits.
        switch (ctrl.name) {
            case "bt_com_back": {
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
					manager.backPhase();
                    break;
                }
            case "bt_00_notice":										//お知らせ
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// Each web button passes a fixed page key to WebViewCtrl without changing
					// phase.
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("announce");
                    break;
                
            case "bt_01_help":											//ヘルプ
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("help");
                    break;
                
            case "bt_02_option":										//オプション
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase ("OptionPhase");
                    break;
            
            case "bt_03_user_policy":									//利用規約
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("user_policy");
                    break;
            
            case "bt_04_inquiry":										//お問い合わせ
                    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("inquiry");
                    break;
        }


        yield break;
    }
}
