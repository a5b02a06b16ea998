/*
 * Shows the player's takeover code. The panel starts blank, slides in, and is then filled with the
 * user id and a password fetched from the server. Both the back button and the panel's OK button
 * return to the previous phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TakeoverCodeConfirmPhase : BasePhase {

	public const string PHASE_NAME = "TakeoverCodeConfirmPhase";
    List<BaseUiTween> mUiSlideList;
	
	private TakeoverCodeConfirmPanelCtrl mTakeoverCodeConfirmPanelCtrl;
	
	/// <summary>
	/// Set by requestAccountGetPasswordSuccess; keeps its empty default until that callback runs.
	/// </summary>
	string mPassword = string.Empty;

    public override IEnumerator initPhase() {
        mUiSlideList = new List<BaseUiTween>();
		
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		
		mTakeoverCodeConfirmPanelCtrl = gameObject.GetComponentInChildren<TakeoverCodeConfirmPanelCtrl>();

        isFinishInit = true;
        yield break;
    }

    public override IEnumerator startPhase() {
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.TAKEOVER);
		
		// Blanks the panel so it shows empty fields during the slide-in.
		mTakeoverCodeConfirmPanelCtrl.init(string.Empty, string.Empty);
		
		mUiSlideList.ForEach((x) => {
            x.playIn();
        });
        
		while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }
		
		//パスワード取得
		SingletonMonoBehaviour<NetworkCtrl>.Instance.account_get_password(requestAccountGetPasswordSuccess);
		while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()){
			yield return null;
		}

		mTakeoverCodeConfirmPanelCtrl.init(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.user_id, mPassword);
		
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

        switch (ctrl.strVal) {
		case "HeaderFrame_EventButtonBack": {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		}
		
		case "TakeoverCodeConfirmPanelCtrl_EventButtonOk":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.backPhase();
			break;
        }

        yield break;
    }
	
	/// <summary>
	/// Copies the response's password field into mPassword for startPhase to put on the panel.
	/// </summary>
	private void requestAccountGetPasswordSuccess(RequestBase nobj){
		RequestAPItoMSGP reqObj = (RequestAPItoMSGP)nobj;
		
		mPassword = reqObj.response["password"].ToString();
	}
	
}
