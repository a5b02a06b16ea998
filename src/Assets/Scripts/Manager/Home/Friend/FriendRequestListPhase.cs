/*
 * Lists the friend requests the player has sent and lets the player cancel one after a yes/no
 * confirmation. startPhase fetches the list and builds panels from mFriendRequestList, which the
 * fetch callback sets. Picking a panel stores the request in mCancelFriendRequest and shows a
 * YesNoDialog. Yes closes it, waits for the close animation and sends the cancel call, whose
 * success callback shows an OkDialog. Pressing that OK fetches the list again and rebuilds the
 * panels, so they reflect the server's list after the cancel.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;
using UnityEngine;

public class FriendRequestListPhase : BaseHomePhase {

#region Constant
	public const string PHASE_NAME = "FriendRequestListPhase";
	
	/// <summary>
	/// Event names for the dialog buttons, matched in receiver's switch alongside the panel and
	/// header events.
	/// </summary>
	private const string DLG_BT_CANCEL_CONFIRM_YES	= "DialogBtCancelConfirmYes";
	private const string DLG_BT_CANCEL_CONFIRM_NO	= "DialogBtCancelConfirmNo";
	private const string DLG_BT_CANCEL_COMPLETE_OK	= "DialogBtCancelConfirmOk";
#endregion

#region Variable
	private List<BaseUiTween>			mUiSlideList;
	private FriendRequestPanelListCtrl	mFriendRequestPanelListCtrl;
	
	private List<FriendRequest>			mFriendRequestList;

	private int							mCancelConfirmDialogId;
	private int							mCancelCompleteDialogId;
	/// <summary>
	/// The request picked from the list. It is kept between opening the confirm dialog and pressing
	/// Yes so the cancel call knows which user id to send. The card-icon handler also overwrites
	/// it.
	/// </summary>
	private FriendRequest					mCancelFriendRequest;
#endregion
	
#region Basic
	public override IEnumerator initPhase () {
		this.mUiSlideList = new List<BaseUiTween>();
		this.mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		this.mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());
		
		this.mFriendRequestPanelListCtrl	= this.transform.GetComponentInChildren<FriendRequestPanelListCtrl>();
		yield return StartCoroutine (base.initPhase());
	}
	
	public override IEnumerator startPhase () {
#region Header
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_REQUEST_LIST);
#endregion

#region Network
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_request_friend_list(requestPlayerGetRequestListSuccess);
		while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) yield return null;
		// Must follow the wait loop, since mFriendRequestList is only set by the callback.
		this.mFriendRequestPanelListCtrl.init(mFriendRequestList);
#endregion
		
#region UiTween
		this.mUiSlideList.ForEach(x => x.playIn());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0) yield return null;
#endregion
		yield return StartCoroutine (base.startPhase());
	}
	
	public override IEnumerator exitPhase () {
#region UiTween
		// The loop below also waits for any dialog still animating, so the release calls run only
		// once dialogs have stopped playing.
		this.mUiSlideList.ForEach(x => x.playOut());
		while(this.mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) yield return null;
#endregion
		
#region Dialog
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(this.mCancelConfirmDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(this.mCancelCompleteDialogId);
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
		case "FriendRequestPanelCtrl_EventCardIcon":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
			this.mCancelFriendRequest = mFriendRequestPanelListCtrl.getFriendRequestData(ctrl.intVal);
			CardDetailPhase.setDetailCard(this.mCancelFriendRequest.player.ace_card);
			manager.changePhase("CardDetailPhase");
			break;
		case "FriendRequestPanelCtrl_EventPanel":
		case "FriendRequestPanelCtrl_EventButtonCancel":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The panel's intVal selects the request. Its player_name is formatted into the
			// confirm text before the dialog plays in.
			this.mCancelFriendRequest = mFriendRequestPanelListCtrl.getFriendRequestData(ctrl.intVal);
			// Registers the YesNoDialog prefab on first use only, and later selections reuse the
			// id.
			if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(this.mCancelConfirmDialogId)) {
				this.mCancelConfirmDialogId	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");
			}
			YesNoDialog dialog					= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoDialog>(this.mCancelConfirmDialogId);
			dialog.setDialogData(DialogData.ID.FRIEND_CANCEL_CONFIRM);
			dialog.body							= string.Format(dialog.body, this.mCancelFriendRequest.player.player_name);
			dialog.setCtrlTypeYesBt(0, DLG_BT_CANCEL_CONFIRM_YES);
			dialog.setCtrlTypeNoBt(0, DLG_BT_CANCEL_CONFIRM_NO);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(this.mCancelConfirmDialogId, true);
			break;
		// Waits until the confirm dialog has finished closing before sending the cancel, so it is
		// gone before the callback opens the completion dialog. The wait works because receiver is
		// itself a coroutine.
		case DLG_BT_CANCEL_CONFIRM_YES:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mCancelConfirmDialogId);
			while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) yield return null;
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_cancel_friend(requestPlayerCancelFriendSuccess, this.mCancelFriendRequest.player.user_id);
			break;
		case DLG_BT_CANCEL_CONFIRM_NO:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mCancelConfirmDialogId);
			break;
		// Closes the result dialog, then refetches the list and waits for that request before
		// rebuilding the panels from the new data.
		case DLG_BT_CANCEL_COMPLETE_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(this.mCancelCompleteDialogId);
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_request_friend_list(requestPlayerGetRequestListSuccess);
			while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) yield return null;
			this.mFriendRequestPanelListCtrl.init(mFriendRequestList);
			break;
		default:
			StartCoroutine (base.receiver(obj));
			break;
		}
		yield break;
	}
#endregion
	
#region Request
	/// <summary>
	/// Replaces mFriendRequestList with the "request_list" entry of the response. It is used both
	/// when the phase starts and after a cancel.
	/// </summary>
	private void requestPlayerGetRequestListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request					= (RequestAPItoMSGP)nobj;
		this.mFriendRequestList						= Data.createResponseDataList<FriendRequest>(request.response["request_list"] as IList);
	}
	
	/// <summary>
	/// Errors go to requestFailure with no dialog. On success it shows an OkDialog with the
	/// cancel-result text, and its OK button fires DLG_BT_CANCEL_COMPLETE_OK.
	/// </summary>
	private void requestPlayerCancelFriendSuccess(RequestBase nobj) {
		if(nobj.head.err_code != Head.ERROR_CODE.NONE) {
			requestFailure(nobj);
			return;
		}
		
		if(!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(this.mCancelCompleteDialogId)) {
			this.mCancelCompleteDialogId	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		}
		OkDialog dialog						= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(this.mCancelCompleteDialogId);
		dialog.setDialogData(DialogData.ID.FRIEND_CANCEL_RESULT);
		dialog.setCtrlTypeOkBt(0, DLG_BT_CANCEL_COMPLETE_OK);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(this.mCancelCompleteDialogId, true);
	}
#endregion
}
