/*
 * Shows one friend's details and lets the player remove the friend, mark or unmark them as a
 * favorite, or send a greeting. The friend and the favorite flag are static, so they must be set
 * through setFriend before the manager changes to this phase; startPhase reads them to fill the
 * card and select panels. initPhase gathers the UI pieces, and startPhase loads event parameters
 * and animates the panels in. receiver turns button presses into network requests, and their
 * success callbacks open dialogs or refresh the select panel. exitPhase plays out and releases
 * every dialog this phase registered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド情報フェーズクラスです.
/// </summary>
public class FriendInfoPhase : BaseHomePhase
{
	/// <summary>
	/// フェーズ名.
	/// </summary>
	public const string PHASE_NAME = "FriendInfoPhase";

	/// <summary>
	/// Control strings assigned to the removal confirm and complete dialog buttons; receiver
	/// matches presses against these same constants, so a button and its case stay paired only
	/// while both use them.
	/// </summary>
	const string DLG_BT_FRIEND_UNSET_CONFIRM_YES = "DialogFriendUnsetConfirmYes";
	const string DLG_BT_FRIEND_UNSET_CONFIRM_NO = "DialogFriendUnsetConfirmNo";
	const string DLG_BT_FRIEND_UNSET_COMPLETE_OK = "DialogFriendUnsetCompleteOk";

	/// <summary>
	/// パネルタイプです.
	/// </summary>
	public enum PANEL_TYPE
	{
		/// <summary>
		/// 選択パネル.
		/// </summary>
		SELECT,
		/// <summary>
		/// 挨拶パネル.
		/// </summary>
		GREET,
	}


	/// <summary>
	/// スライド情報リスト.
	/// </summary>
	private List<BaseUiTween> mUiSlideList;

	/// <summary>
	/// Looked up once in initPhase; the card panel also supplies the ace card shown in the detail
	/// phase.
	/// </summary>
	private FriendCardPanelCtrl mFriendCardPanelCtrl;
	private SwitchPanelCtrl mSwitchPanelCtrl;
	private FriendInfoSelectPanelCtrl mFriendInfoSelectPanelCtrl;
	private FriendInfoGreetPanelCtrl mFriendInfoGreetPanelCtrl;

	/// <summary>
	/// Ids from CommonUiDialogCtrl.registDialog; each dialog is registered on first use, reused
	/// while still registered, and released in exitPhase.
	/// </summary>
	private int mReleaseConfirmDialogId;
	private int mReleaseCompleteDialogId;
	private int mGreetCompleteDialogId;
	/// <summary>
	/// Static so FriendListPhase can hand over the friend before this phase starts; setFriend
	/// writes both, and the favorite callbacks update mIsFavorite in place.
	/// </summary>
	private static PlayerSimple mPlayerSimple = null;
	private static bool mIsFavorite;

	/// <summary>
	/// フェーズの初期化.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator initPhase()
	{
		// Collects every tween under the shared header and under this phase so they can be played
		// in and out together.
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(this.transform.GetComponentsInChildren<BaseUiTween>());

		mFriendCardPanelCtrl = this.gameObject.GetComponentInChildren<FriendCardPanelCtrl>();

		// Panels are found by object name, so renaming them in the hierarchy breaks this lookup.
		GameObject select_obj = Util.findChildRecursion(this.transform, "FriendInfoSelectPanel");
		mFriendInfoSelectPanelCtrl = select_obj.GetComponent<FriendInfoSelectPanelCtrl>();
		GameObject greet_obj = Util.findChildRecursion(this.transform, "FriendInfoGreetPanel");
		mFriendInfoGreetPanelCtrl = greet_obj.GetComponent<FriendInfoGreetPanelCtrl>();

		mSwitchPanelCtrl = this.gameObject.GetComponentInChildren<SwitchPanelCtrl>();
		// Registers each panel's tween with the switcher under its PANEL_TYPE value, which
		// changePanel, playIn and playOut then use as the key.
		mSwitchPanelCtrl.addTweenPanel((int)PANEL_TYPE.SELECT, select_obj.GetComponent<BaseUiTween>());
		mSwitchPanelCtrl.addTweenPanel((int)PANEL_TYPE.GREET, greet_obj.GetComponent<BaseUiTween>());

		// Drops the two panel tweens from the shared list so the blanket playIn in startPhase does
		// not bring the greet panel in beside the select panel; the switcher alone animates them.
		mUiSlideList.RemoveAll(x => x.Equals(mSwitchPanelCtrl.getTweenPanel((int)PANEL_TYPE.SELECT)));
		mUiSlideList.RemoveAll(x => x.Equals(mSwitchPanelCtrl.getTweenPanel((int)PANEL_TYPE.GREET)));

		yield return StartCoroutine(base.initPhase());
	}
	
	/// <summary>
	/// フェーズの開始.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator startPhase()
	{
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_INFO);

		// Fades in only when the screen is fully closed, then yields frame by frame until it is
		// open.
		if (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
			{
				yield return null;
			}
		}

		// Requests the event parameter list and yields until no API request is pending; the
		// callback hands the list to DataFrameCtrl.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.event_get_parameter_list(new RequestBase.requestDelegat(this.requestEventGetParameterListSuccess));
		while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi())
		{
			yield return null;
		}

		// Panels are filled only after the request completes, from the friend data given to
		// setFriend; the switcher starts on the select panel.
		mFriendCardPanelCtrl.init(0, mPlayerSimple, mIsFavorite);
		mSwitchPanelCtrl.init();
		mSwitchPanelCtrl.playIn((int)PANEL_TYPE.SELECT);

		mFriendInfoSelectPanelCtrl.init(mPlayerSimple, mIsFavorite);
		mFriendInfoGreetPanelCtrl.init();

		mUiSlideList.ForEach(delegate(BaseUiTween x) 
		{
			x.playIn();
		});
		// Waits until every shared tween and the switcher have finished before the base start
		// runs.
		while ((mUiSlideList.FindIndex(x => x.isPlay) >= 0) || mSwitchPanelCtrl.isPlaying)
		{
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());
	}
	
	/// <summary>
	/// フェーズの終了.
	/// </summary>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator exitPhase()
	{
		// Plays out all three dialogs, then waits for the slides, the switcher and any dialog
		// animation before releasing the dialogs, so none is released mid-animation.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mGreetCompleteDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mReleaseConfirmDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mReleaseCompleteDialogId);

		mSwitchPanelCtrl.playOut((int)PANEL_TYPE.SELECT);
		mSwitchPanelCtrl.playOut((int)PANEL_TYPE.GREET);
		foreach (BaseUiSlide slide in mUiSlideList)
		{
			slide.playOut();
		}

		while ((mUiSlideList.FindIndex(x => x.isPlay) >= 0) || mSwitchPanelCtrl.isPlaying || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}

		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mGreetCompleteDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mReleaseConfirmDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mReleaseCompleteDialogId);

		yield return StartCoroutine(base.exitPhase());
	}

	/// <summary>
	/// フェーズ中の入力受け取り.
	/// </summary>
	/// <param name="obj">オブジェクト.</param>
	/// <returns>IEnumerator.</returns>
	public override IEnumerator receiver(GameObject obj)
	{
		// Dispatches on the pressed object's control string; each handled case plays a sound
		// effect first.
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		switch (ctrl.strVal)
		{
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "FriendCardPanelCtrl_EventCardIcon":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_02);
			// The ace card is passed through the detail phase's static setter before the phase
			// change.
			CardDetailPhase.setDetailCard(mFriendCardPanelCtrl.playerSimple.ace_card);
			manager.changePhase("CardDetailPhase");
			break;
		case "FriendInfoSelectPanelCtrl_EventButtonRelease":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// The confirm dialog is created on first use and reused afterwards; its text and
			// button strings are set again on every press.
			if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mReleaseConfirmDialogId))
			{
				mReleaseConfirmDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");
			}
			YesNoDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoDialog>(mReleaseConfirmDialogId);
			dialog.setDialogData(DB_DIALOG.FRIEND_LIST_FRIEND_UNSET_CONFIRM);
			// Fills format placeholders such as {0} in the text loaded by setDialogData with the
			// friend's name.
			dialog.body = string.Format(dialog.body, mPlayerSimple.player_name);
			dialog.setCtrlTypeYesBt(0, DLG_BT_FRIEND_UNSET_CONFIRM_YES);
			dialog.setCtrlTypeNoBt(0, DLG_BT_FRIEND_UNSET_CONFIRM_NO);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mReleaseConfirmDialogId, true);
			break;
		case "FriendInfoSelectPanelCtrl_EventButtonGreet":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Only swaps panels; the greeting itself is sent from the greet panel's send button.
			mSwitchPanelCtrl.changePanel((int)PANEL_TYPE.GREET);
			break;
		case "FriendInfoSelectPanelCtrl_EventButtonFavorite":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Chooses set or unset from the current flag; the flag changes only in the matching
			// success callback, so on an error code it keeps its value.
			if (mIsFavorite)
			{
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_unset_favorite(new RequestBase.requestDelegat(this.requestPlayerUnSetFavoriteSuccess), mPlayerSimple.user_id);
			}
			else
			{
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_set_favorite(new RequestBase.requestDelegat(this.requestPlayerSetFavoriteSuccess), mPlayerSimple.user_id);
			}
			break;
		case "FriendInfoGreetPanelCtrl_EventButtonSend":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Sends the text currently typed in the greet panel; on success the greet-complete
			// dialog opens, and its OK returns to the previous phase.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_send_comment(new RequestBase.requestDelegat(this.requestPlayerSendCommentSuccess), mPlayerSimple.user_id, mFriendInfoGreetPanelCtrl.getGreetText());
			break;
		case "FriendInfoGreetPanelCtrl_EventButtonCancel":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
			mSwitchPanelCtrl.changePanel((int)PANEL_TYPE.SELECT);
			break;
		case "FriendGreetCompleteDialog_EventButtonOk":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.backPhase();
			break;
		case DLG_BT_FRIEND_UNSET_CONFIRM_YES:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			// Waits for the confirm dialog to finish playing out before sending the unset request,
			// so the completion dialog opens only after it has gone.
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mReleaseConfirmDialogId);
			while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
    			{
				yield return null;
			}
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_unset_friend(new RequestBase.requestDelegat(this.requestPlayerUnsetFriendSuccess), mPlayerSimple.user_id);
			break;
		// Cancelling only closes the dialog and sends no request.
		case DLG_BT_FRIEND_UNSET_CONFIRM_NO:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mReleaseConfirmDialogId);
			break;
		// OK on the removal-complete dialog leaves this phase.
		case DLG_BT_FRIEND_UNSET_COMPLETE_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
			manager.backPhase();
			break;
		default:
			// Unhandled controls go to the base receiver, started as its own coroutine and not
			// awaited.
			StartCoroutine(base.receiver(obj));
			break;
		}
	}

	/// <summary>
	/// プレイヤー情報の設定.
	/// </summary>
	/// <param name="player_data">プレイヤー情報.</param>
	/// <param name="is_favorite">お気に入り設定.</param>
	public static void setFriend(PlayerSimple player_data, bool is_favorite)
	{
		// Must be called before changing to this phase; the values persist across phase instances
		// until overwritten.
		mPlayerSimple = player_data;
		mIsFavorite = is_favorite;
	}

	private void requestPlayerUnsetFriendSuccess(RequestBase nobj)
	{
		// On success shows the completion dialog with the friend's name; any error code goes to
		// requestFailure and no dialog opens.
		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mReleaseCompleteDialogId))
			{
				mReleaseCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
			}
			OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mReleaseCompleteDialogId);
			okDialog.setDialogData(DB_DIALOG.FRIEND_LIST_FRIEND_UNSET_COMPLETE);
			okDialog.body = string.Format(okDialog.body, mPlayerSimple.player_name);
			okDialog.setCtrlTypeOkBt(0, DLG_BT_FRIEND_UNSET_COMPLETE_OK);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mReleaseCompleteDialogId, true);
			break;
		default:
			requestFailure(nobj);
			break;
		}
	}

	private void requestEventGetParameterListSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;

		// The response is cast to the message-pack request type, and the list under
		// event_param_list is handed to DataFrameCtrl.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateEventParamList(obj.response["event_param_list"] as IList);
	}

	private void requestPlayerSendCommentSuccess(RequestBase nobj)
	{
		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			// Friend points are read before the player update so the dialog can show both values;
			// for example 120 before and 130 after the update gives the dialog 120 and 130.
			int beforeParam = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;
			int afterParam = 0;

			RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(obj.response["player"] as IDictionary);
			afterParam = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;

			// Registered on first success and reused on later greetings.
			if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mGreetCompleteDialogId))
			{
				mGreetCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/FriendGreetCompleteDialog");
			}
			FriendGreetCompleteDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FriendGreetCompleteDialog>(mGreetCompleteDialogId);
			dialog.setDialogData(DB_DIALOG.FRIEND_INFO_GREET_COMPLETE, mPlayerSimple.player_name, beforeParam, afterParam);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mGreetCompleteDialogId, true);
			break;
		default:
			requestFailure(nobj);
			break;
		}
	}

	private void requestPlayerSetFavoriteSuccess(RequestBase nobj)
	{
		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			// Updates the flag and re-inits the select panel so it shows the new favorite state.
			mIsFavorite = true;
			mFriendInfoSelectPanelCtrl.init(mPlayerSimple, mIsFavorite);
			break;
		default:
			requestFailure(nobj);
			break;
		}
	}

	private void requestPlayerUnSetFavoriteSuccess(RequestBase nobj)
	{
		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			// Same refresh as the set callback, with the flag cleared.
			mIsFavorite = false;
			mFriendInfoSelectPanelCtrl.init(mPlayerSimple, mIsFavorite);
			break;
		default:
			requestFailure(nobj);
			break;
		}
	}
}
