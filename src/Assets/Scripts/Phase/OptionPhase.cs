/*
 * Shows the option screen. The header and this phase's tweens slide in on start and out on exit,
 * and local data is saved once the slide-out ends. receiver either returns to the previous phase
 * or opens the takeover code issue or input phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionPhase : BasePhase {

    public const string PHASE_NAME = "OptionPhase";

    /// <summary>
    /// BaseUiTweens under the shared header and under this phase, collected in initPhase.
    /// </summary>
    private List<BaseUiTween> mUiSlideList;

    public override IEnumerator initPhase() {
        mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        isFinishInit = true;
        yield break;
    }

    public override IEnumerator startPhase() {
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.OPTION);

        mUiSlideList.ForEach((x) => {
            x.playIn();
        });
        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }

        isFinishEntryAnime = true;
    }

    public override IEnumerator exitPhase() {
        mUiSlideList.ForEach((x) => {
            x.playOut();
        });
        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }

        // Saving runs only after every tween has stopped, and before isFinishEntryAnime is set.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

        isFinishEntryAnime = true;
        yield break;
    }

    public IEnumerator receiver(GameObject obj) {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();

        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // Matched on the CtrlObject's strVal; the back button uses backPhase, while the two
        // takeover buttons change phase by name.
        switch (ctrl.strVal) {
		case "HeaderFrame_EventButtonBack": {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		}
		
		case "OtherOptionPanelCtrl_EventButtonIssue":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("TakeoverCodeConfirmPhase");
			break;
			
		case "OtherOptionPanelCtrl_EventButtonImput":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase("TakeoverCodeInputPhase");
			break;
        }

        yield break;
    }

}
