/*
 * Shows the race supporter's card after a race and lets the player send them a greeting comment.
 * startPhase first waits for an event-parameter request, then sets up the card, the friend-point
 * panel and the greeting panel, and slides them in with only the friend-point panel visible.
 * receiver swaps to the greeting panel on Yes, and returns to race selection on No, Cancel or a
 * dialog button. Sending calls the comment API, and its callback refreshes the player's friend
 * points and shows a completion dialog. mStep allows only one send at a time, and mDialogIdx holds
 * that dialog until exitPhase releases it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Net.Sockets;

/// <summary>
/// 50・未　結果画面：フレンドポイント確認
/// </summary>
public class RaceResultFriendCommentPhase : BaseHomePhase
{


	public const string PHASE_NAME = "RaceResultFriendCommentPhase";

	/// <summary>
	/// Send-flow state: NONE accepts a new send, REQUEST waits for the server reply, and
	/// DIALOG_ANIM covers the completion dialog's entry animation.
	/// </summary>
	private enum STEP
	{
		NONE = 0,
		REQUEST,
		DIALOG_ANIM,
	}

	// ダイアログ
	private const string DLG_BT_COMMENT_COMPLETE_OK = "DialogCommentCompleteOk";
	/// <summary>
	/// Both button names are compared with CtrlObject.strVal in receiver, and the OK name is bound
	/// to the completion dialog's button in requestSendCommentSuccess.
	/// </summary>
	private const string DLG_BT_COMMENT_COMPLETE_NG = "DialogCommentCompleteNg";

	// 部品
	private UiSlideIn		mMainSlideIn;
	private GameObject		mFriendItemObj;
	private GameObject		mRaceResultGetFpPanelObj;
	private GameObject		mFriendInfoGreetPanelObj;
	private WidgetCollectionCtrl mWidgetCtrl;
	
	// シーケンスステップ
	private STEP			mStep;
	/// <summary>
	/// Index returned by CommonUiDialogCtrl.registDialog, or -1 while no dialog is registered in
	/// this phase.
	/// </summary>
	private int				mDialogIdx;

	public override IEnumerator initPhase()
	{
		mMainSlideIn = Util.findChildRecursion( this.gameObject.transform, "SlideIn").GetComponent<UiSlideIn>();
		// The card is searched for under the SlideIn node, while the two panels below are searched
		// for from the phase root.
		mFriendItemObj = Util.findChildRecursion( mMainSlideIn.gameObject.transform, "FriendCardPanel");
		mRaceResultGetFpPanelObj = Util.findChildRecursion( this.gameObject.transform, "RaceResultGetFpPanel");
		mFriendInfoGreetPanelObj = Util.findChildRecursion( this.gameObject.transform, "FriendInfoGreetPanel");

        mWidgetCtrl = this.gameObject.GetComponent<WidgetCollectionCtrl>();
        mWidgetCtrl.scanWidgets(this.gameObject);

		mStep = STEP.NONE;
		mDialogIdx = -1;

		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase()
	{
		// イベントパラメータを取得する
		{
			// Polling isRequestApi every frame means requestEventGetParameterListSuccess has
			// stored the event parameters before any panel is set up.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.event_get_parameter_list( requestEventGetParameterListSuccess);
			while ( SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() ) 
			{
				yield return null;
			}
		}


		// ヘッダ設定
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.FRAME
							  , CommonUiHeaderCtrl.CAPTION_TYPE.RACE_RESULT_FRIEND
							  );

		// フレンド情報設定
		FriendCardPanelCtrl friendCtrl = mFriendItemObj.GetComponent<FriendCardPanelCtrl>();
		// The card shows DataFrameCtrl.raceSupporter, the same player whose user_id the comment is
		// sent to.
		friendCtrl.init( 0, SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter, false );

		// フレンドポイント確認設定
		RaceResultGetFpPanelCtrl raceReultGetFpPanelCtrl = mRaceResultGetFpPanelObj.GetComponent<RaceResultGetFpPanelCtrl>();
		raceReultGetFpPanelCtrl.init();

		// フレンド挨拶設定
		FriendInfoGreetPanelCtrl friendInfoGreetPanelCtrl = mFriendInfoGreetPanelObj.GetComponent<FriendInfoGreetPanelCtrl>();
		friendInfoGreetPanelCtrl.init();

		// フレンド情報の挨拶確認のアニメ取得
		UiSlideIn raceResultGetFpPanelSlide = mRaceResultGetFpPanelObj.GetComponent<UiSlideIn>();
		UiSlideIn friendInfoGreetPanelSlide = mFriendInfoGreetPanelObj.GetComponent<UiSlideIn>();

		mMainSlideIn.playIn();

		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

		raceResultGetFpPanelSlide.playIn();
		// The greeting panel is sent out at the start, so it stays hidden until the player presses
		// Yes on the friend-point panel.
		friendInfoGreetPanelSlide.playOut();

		// チュートリアル中だったらフッター非表示
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			// In the tutorial the footer is started in and then immediately out, and the wait loop
			// below covers whichever animation is running.
			SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		}

		// 表示終了待ち
		while (mMainSlideIn.isPlay ||
			   SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ||
			   raceResultGetFpPanelSlide.isPlay ||
			   friendInfoGreetPanelSlide.isPlay )
		{
			// The loop runs once per frame until the main, header, footer, dialog and both panel
			// animations have stopped; only then is the entry flagged finished.
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	public override IEnumerator exitPhase()
	{
		UiSlideIn raceResultGetFpPanelSlide = mRaceResultGetFpPanelObj.GetComponent<UiSlideIn>();
		UiSlideIn friendInfoGreetPanelSlide = mFriendInfoGreetPanelObj.GetComponent<UiSlideIn>();

		mMainSlideIn.playOut();
		
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		// Plays out the completion dialog, if one was registered by requestSendCommentSuccess.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mDialogIdx);

		raceResultGetFpPanelSlide.playOut();
		friendInfoGreetPanelSlide.playOut();
		
		// 表示終了待ち
		while (mMainSlideIn.isPlay ||
			   SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ||
			   raceResultGetFpPanelSlide.isPlay ||
			   friendInfoGreetPanelSlide.isPlay )
		{
			yield return null;
		}

		// The dialog is released only after the out-animation loop has ended, and the index is
		// then cleared so a stale index is not reused.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mDialogIdx);
		mDialogIdx = -1;

		isFinishEntryAnime = true;
		yield break;
	}

	private void requestSendComment()
	{
		// REQUEST is set before the call, so receiver ignores further Send presses until the
		// callback or the dialog coroutine sets the step back to NONE.
		mStep = STEP.REQUEST;
		FriendInfoGreetPanelCtrl friendInfoGreetPanelCtrl = mFriendInfoGreetPanelObj.GetComponent<FriendInfoGreetPanelCtrl>();

		string greet_text = friendInfoGreetPanelCtrl.getGreetText();

		// The reply is handled in requestSendCommentSuccess.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_send_comment(
			requestSendCommentSuccess,
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.user_id,
			greet_text
			); 
	}

	public new IEnumerator receiver(GameObject obj)
	{
		CtrlObject cobj = obj.GetComponent<CtrlObject>();
		if ("RaceResultGetFpPanelCtrl_EventButtonYes".Equals(cobj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			UiSlideIn raceResultGetFpPanelSlide = mRaceResultGetFpPanelObj.GetComponent<UiSlideIn>();
			UiSlideIn friendInfoGreetPanelSlide = mFriendInfoGreetPanelObj.GetComponent<UiSlideIn>();

			raceResultGetFpPanelSlide.playOut();
			// Yes replaces the friend-point panel with the greeting panel; the send itself waits
			// for the Send button.
			friendInfoGreetPanelSlide.playIn();
		}
		else if ("FriendInfoGreetPanelCtrl_EventButtonSend".Equals(cobj.strVal))
		{
			// 挨拶処理
			if ( mStep == STEP.NONE)
			{
				// Accepted only in NONE, so pressing Send again during REQUEST or DIALOG_ANIM
				// plays no sound and sends nothing.
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

				requestSendComment();
			}
		}
		else if ("RaceResultGetFpPanelCtrl_EventButtonNo".Equals(cobj.strVal) ||
				 "FriendInfoGreetPanelCtrl_EventButtonCancel".Equals(cobj.strVal) )
		{
			// No on the friend-point panel and Cancel on the greeting panel both leave without
			// sending.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);

			// レースセレクトへ遷移
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(RaceSelectRaceListBasePhase.getCurrentRaceSelectPhaseName());
		}

		else if (		DLG_BT_COMMENT_COMPLETE_OK.Equals(cobj.strVal)
				|| DLG_BT_COMMENT_COMPLETE_NG.Equals(cobj.strVal) )
		{
			// Either completion-dialog button leaves to race selection.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			// レースセレクトへ遷移
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(RaceSelectRaceListBasePhase.getCurrentRaceSelectPhaseName());
		}

		// Every object, matched or not, is also passed to the base receiver.
		return base.receiver(obj);
	}


	private IEnumerator playInDialog( int dialog_idx, STEP next_step )
	{
		// The step stays DIALOG_ANIM until isPlayDialog reports that this dialog has stopped
		// animating.
		mStep = STEP.DIALOG_ANIM;

		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( dialog_idx);

		// ダイアログアニメ終了待ち
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog( dialog_idx) )
		{
			yield return null;
		}

		mStep = next_step;
	}


	#region 通信
	private void requestSendCommentSuccess( RequestBase nobj)
	{
		// err_code 0 means success; any other value goes to requestFailure.
		if(nobj.head.err_code == 0)
		{
			RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;
			int before_friend_point;
			int after_friend_point = 0;
			{
				// Friend points are read before and after player.update. For example, if the
				// update raises them from 100 to 110, the dialog gets 100 and 110.
				before_friend_point = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;
			}

			// ユーザー情報の更新
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update( obj.response["player"] as IDictionary);
			
			{
				after_friend_point = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;
			}

			mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/FriendGreetCompleteDialog");

			FriendGreetCompleteDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FriendGreetCompleteDialog>( mDialogIdx);
			dialog.setDialogData( 
								 DB_DIALOG.FRIEND_INFO_GREET_COMPLETE,
								 SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.player_name,
								 before_friend_point,
								 after_friend_point
								);

			// Binding button 0 to DLG_BT_COMMENT_COMPLETE_OK lets receiver's dialog branch handle
			// its press.
			dialog.setCtrlTypeOkBt(0, DLG_BT_COMMENT_COMPLETE_OK);

			// The step returns to NONE only after the dialog's entry animation ends.
			StartCoroutine(playInDialog( mDialogIdx, STEP.NONE));
		}
		else
		{
			requestFailure( nobj );
			// On failure the step goes back to NONE, so the player can press Send again.
			mStep = STEP.NONE;
		}
	}

	private void requestEventGetParameterListSuccess( RequestBase nobj)
	{
		var body = ( RequestAPItoMSGP)nobj;
		
		// イベントパラメータを更新
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateEventParamList(body.response["event_param_list"] as IList);
	}

#endregion
}
