/*
 * Shows one incoming friend request so the player can accept or reject it, then reports the
 * server's answer in an OK dialog. Another phase hands over the request through the static
 * setFriend before changing to this phase, and startPhase reads it to fill the card panel and the
 * message panel. receiver maps button event names to actions. Yes and No send agree or reject
 * calls to NetworkCtrl, and their success callbacks register an OkDialog on first use and show it
 * with the requester's name formatted into its body. Pressing OK in either result dialog goes back
 * a phase, and exitPhase plays out the dialogs and tweens before releasing both dialog ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendPendingConfirmPhase : BaseHomePhase {

#region Constant
	public const string PHASE_NAME = "FriendPendingConfirmPhase";

	/// <summary>
	/// Event names given to the OK buttons of the result dialogs. receiver matches them in the same
	/// switch as the panel and header events, so they must not collide with those names.
	/// </summary>
	private const string DLG_BT_AGREE_OK		= "FriendDialogAgreeOk";
	private const string DLG_BT_REJECT_OK		= "FriendDialogRejectOk";
#endregion

#region Variable
	/// <summary>
	/// Holds tweens from both the shared header and this phase's own children, so header and panels
	/// slide in and out together.
	/// </summary>
	private List<BaseUiTween>		mUiSlideList;
	private FriendPendingConfirmPanelCtrl	mFriendPendingConfirmPanelCtrl;
	private FriendCardPanelCtrl		mFriendCardPanelCtrl;
	
	/// <summary>
	/// Ids returned by CommonUiDialogCtrl.registDialog. A callback assigns one only when
	/// isRegistDialog says it is not yet registered, so later successes reuse the same dialog.
	/// </summary>
	private int						mAgreeCompleteDialogId;
	private int						mRejectCompleteDialogId;
	
	/// <summary>
	/// Static so that setFriend can store it before this phase starts. Every handler reads the
	/// player, text and user id from it.
	/// </summary>
	private static FriendRequest	mFriendRequest	= null;
#endregion

#region Basic
	/// <summary>
	/// Collects the header tweens first, then the phase's own, and finds the two panel controllers
	/// by searching child components.
	/// </summary>
	public override IEnumerator initPhase () {
		this.mUiSlideList = new List<BaseUiTween>();
		this.mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		this.mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());
		
		this.mFriendPendingConfirmPanelCtrl = this.transform.GetComponentInChildren<FriendPendingConfirmPanelCtrl>();
		this.mFriendCardPanelCtrl			= this.transform.GetComponentInChildren<FriendCardPanelCtrl>();
		yield return StartCoroutine (base.initPhase());
	}
	
	public override IEnumerator startPhase () {
#region Header
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_PENDING_CONFIRM);
#endregion

#region FadeIn
		// Fades in only when the screen is closed, waiting frame by frame until isOpen. If the
		// screen is already open, this step is skipped.
		if(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen) yield return null;
		}
#endregion
		
		// setFriend must have been called before this phase starts, since both panel inits read
		// mFriendRequest.
		this.mFriendCardPanelCtrl.init(0, mFriendRequest.player, false);
		this.mFriendPendingConfirmPanelCtrl.init(mFriendRequest.text);
		
#region UiTween
		// Starts every tween, then waits until FindIndex finds none still playing, so
		// base.startPhase runs only after the slide-in ends.
		this.mUiSlideList.ForEach(x => x.playIn());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0) yield return null;
#endregion
		yield return StartCoroutine (base.startPhase());
	}
	
	public override IEnumerator exitPhase () {
#region Dialog
		// Dialogs play out alongside the tweens. The loop below also waits on isPlayDialog, so the
		// release calls come only after every animation has finished.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mAgreeCompleteDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mRejectCompleteDialogId);
#endregion
		
#region UiTween
		this.mUiSlideList.ForEach(x => x.playOut());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) yield return null;
#endregion
		
#region Dialog
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(this.mAgreeCompleteDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(this.mRejectCompleteDialogId);
#endregion
		
		yield return StartCoroutine (base.exitPhase());
	}

	/// <summary>
	/// Each button reports a CtrlObject whose strVal names the event. Unrecognised names fall
	/// through to the base receiver.
	/// </summary>
	public override IEnumerator receiver (GameObject obj) {
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		switch(ctrl.strVal) {
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "FriendCardPanelCtrl_EventCardIcon":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
			CardDetailPhase.setDetailCard(mFriendRequest.player.ace_card);
			manager.changePhase("CardDetailPhase");
			break;
		case "FriendPendingConfirmPanelCtrl_EventButtonYes":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// Sends the requester's user id together with the greeting the player entered in the
			// confirm panel. The result dialog appears only from the callback.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_agree_friend(requestPlayerAgreeFriendSuccess, mFriendRequest.player.user_id, this.mFriendPendingConfirmPanelCtrl.getGreetText());
			break;
		case "FriendPendingConfirmPanelCtrl_EventButtonNo":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_reject_friend(requestPlayerRejectFriendSuccess, mFriendRequest.player.user_id);
			break;
		// Both result dialogs end the same way: after OK, the manager goes back a phase.
		case DLG_BT_AGREE_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.backPhase();
			break;
		case DLG_BT_REJECT_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.backPhase();
			break;
		default:
			StartCoroutine (base.receiver(obj));
			break;
		}
		yield break;
	}
#endregion
	
#region Phase
	/// <summary>
	/// Must be called before changing to this phase. FriendPendingListPhase does this with the
	/// request the player picked.
	/// </summary>
	public static void setFriend(FriendRequest friend_request) {
		mFriendRequest				= friend_request;
	}
#endregion

#region Request
	/// <summary>
	/// Error responses go to requestFailure and show no dialog. On success, dialog.body is used as
	/// a format string, so the requester's player_name fills its placeholder before the dialog
	/// plays in.
	/// </summary>
	private void requestPlayerAgreeFriendSuccess(RequestBase nobj) {
		if(nobj.head.err_code != Head.ERROR_CODE.NONE) {
			requestFailure(nobj);
			return;
		}
		
		// Registers the OkDialog prefab only on the first success. A second success reuses the
		// same id.
		if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(this.mAgreeCompleteDialogId)) {
			this.mAgreeCompleteDialogId		= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		}
		OkDialog dialog	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(this.mAgreeCompleteDialogId);
		dialog.setDialogData(DialogData.ID.FRIEND_AGREE_RESULT);
		dialog.body		= string.Format (dialog.body, mFriendRequest.player.player_name);
		dialog.setCtrlTypeOkBt(0, DLG_BT_AGREE_OK);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(this.mAgreeCompleteDialogId, true);
	}

	/// <summary>
	/// Same flow as the agree callback, but it uses the reject-result text and puts
	/// DLG_BT_REJECT_OK on the button.
	/// </summary>
	private void requestPlayerRejectFriendSuccess(RequestBase nobj) {
		if(nobj.head.err_code != Head.ERROR_CODE.NONE) {
			requestFailure(nobj);
			return;
		}
		
		if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(this.mRejectCompleteDialogId)) {
			this.mRejectCompleteDialogId	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		}
		OkDialog dialog	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(this.mRejectCompleteDialogId);
		dialog.setDialogData(DialogData.ID.FRIEND_REJECT_RESULT);
		dialog.body		= string.Format (dialog.body, mFriendRequest.player.player_name);
		dialog.setCtrlTypeOkBt(0, DLG_BT_REJECT_OK);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(this.mRejectCompleteDialogId, true);
	}
#endregion
}
