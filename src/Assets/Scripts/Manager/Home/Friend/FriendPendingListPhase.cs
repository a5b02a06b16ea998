/*
 * Loads the player's pending incoming friend requests from the server and lists them. From the
 * list the player can open a card detail or move to the confirm phase for one request. startPhase
 * sends the request and waits while NetworkCtrl reports a request in progress. It then builds the
 * panel list from mFriendRequestList, which the success callback fills. receiver uses the
 * CtrlObject's intVal to find which request a tapped panel belongs to.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;
using UnityEngine;

public class FriendPendingListPhase : BaseHomePhase {

#region Constant
	public const string PHASE_NAME = "FriendPendingListPhase";
#endregion

#region Variable
	private List<BaseUiTween>			mUiSlideList;
	private FriendPendingPanelListCtrl	mFriendPendingPanelListCtrl;
	
	private List<FriendRequest>			mFriendRequestList;
#endregion

#region Basic
	public override IEnumerator initPhase () {
		this.mUiSlideList = new List<BaseUiTween>();
		this.mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		this.mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());
		
		this.mFriendPendingPanelListCtrl	= this.transform.GetComponentInChildren<FriendPendingPanelListCtrl>();
		yield return StartCoroutine (base.initPhase());
	}
	
	public override IEnumerator startPhase () {
#region Header
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_PENDING_LIST);
#endregion

#region Request
		// The callback fills mFriendRequestList during the wait loop, so the init below must come
		// after that loop.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_pending_friend_list(requestPlayerGetPendingFriendListSuccess);
		while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) yield return null;
		this.mFriendPendingPanelListCtrl.init(mFriendRequestList);
#endregion
		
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
		case "FriendPendingPanelCtrl_EventCardIcon":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
			// intVal identifies which panel raised the event, and the list controller maps it back
			// to its FriendRequest.
			FriendRequest friend = this.mFriendPendingPanelListCtrl.getFriendRequestData(ctrl.intVal);
			CardDetailPhase.setDetailCard(friend.player.ace_card);
			manager.changePhase("CardDetailPhase");
			break;
		// Tapping the panel itself and tapping its confirm button lead to the same place. The
		// chosen request is handed to FriendPendingConfirmPhase through its static setter before
		// the phase change, because that phase reads it when it starts.
		case "FriendPendingPanelCtrl_EventPanel":
		case "FriendPendingPanelCtrl_EventButtonConfirm":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			FriendRequest panel_friend = this.mFriendPendingPanelListCtrl.getFriendRequestData(ctrl.intVal);
			FriendPendingConfirmPhase.setFriend(panel_friend);
			manager.changePhase(FriendPendingConfirmPhase.PHASE_NAME);
			break;
		default:
			StartCoroutine (base.receiver(obj));
			break;
		}
		yield break;
	}
#endregion
	
#region Request
	private void requestPlayerGetPendingFriendListSuccess(RequestBase nobj) {
		RequestAPItoMSGP request					= (RequestAPItoMSGP)nobj;
		// Converts the "request_list" entry of the response into FriendRequest objects. The
		// as-cast gives null if that entry is not an IList.
		this.mFriendRequestList							= Data.createResponseDataList<FriendRequest>(request.response["request_list"] as IList);
	}
#endregion
}
