/*
 * Lets the player type a user id, looks that player up on the server and, if found, switches to
 * FriendSearchResultPhase. The search button sends the id read from the info panel. The success
 * callback parses the "player" entry into a PlayerSimple and stores it in
 * FriendSearchResultPhase's static field before the phase change. Error responses go to
 * requestFailure instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSearchPhase : BaseHomePhase {

#region Constant
	public const string PHASE_NAME = "FriendSearchPhase";
#endregion

#region Variable
	private List<BaseUiTween>			mUiSlideList;
	private FriendSearchInfoPanelCtrl	mFriendSearchInfoPanelCtrl;
#endregion
	
#region Basic
	public override IEnumerator initPhase () {
		this.mUiSlideList				= new List<BaseUiTween>();
		this.mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		this.mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());
		
		// Finds the info panel controller among child components. The search handler later reads
		// the typed user id from it.
		this.mFriendSearchInfoPanelCtrl	= base.gameObject.GetComponentInChildren<FriendSearchInfoPanelCtrl>();
		yield return StartCoroutine (base.initPhase());
	}
	
	public override IEnumerator startPhase () {
#region Header
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_SEARCH);
#endregion

#region FadeIn
		// Fades in only if the screen is closed, waiting each frame until isOpen.
		if(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen) yield return null;
		}
#endregion
		
		this.mFriendSearchInfoPanelCtrl.init(null);
		
#region UiTween
		this.mUiSlideList.ForEach(x => x.playIn());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0) yield return null;
#endregion
		yield return StartCoroutine (base.startPhase());
	}

	public override IEnumerator exitPhase () {
#region UiTween
		this.mUiSlideList.ForEach(x => x.playOut());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0) yield return null;
#endregion
		
		yield return StartCoroutine (base.exitPhase());
	}

	public override IEnumerator receiver (GameObject obj) {
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		switch(ctrl.strVal) {
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "FriendSearchInfoPanelCtrl_EventButtonSearch":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// receiver does not wait for this request. The phase change happens inside the
			// callback once the response arrives.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_simple_data(requestPlayerGetSimpleDataSuccess, this.mFriendSearchInfoPanelCtrl.getInputUserId());
			break;
		default:
			StartCoroutine (base.receiver(obj));
			break;
		}
		yield break;
	}
#endregion

#region Request
	private void requestPlayerGetSimpleDataSuccess(RequestBase nobj) {
		if(nobj.head.err_code != Head.ERROR_CODE.NONE) {
			requestFailure(nobj);
			return;
		}
		RequestAPItoMSGP request						= (RequestAPItoMSGP)nobj;
		PlayerSimple found_player						= new PlayerSimple(request.response["player"] as IDictionary);
		// Set before changePhase so the result phase already has the found player when it starts.
		FriendSearchResultPhase.foundPlayer			= found_player;
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("FriendSearchResultPhase");
	}
#endregion
}
