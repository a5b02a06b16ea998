/*
 * Shows the race supporter's card with a friend-request panel and sends that player a friend
 * request. receiver passes the Request button to the send API, or straight to the tutorial race
 * list during the tutorial, and passes Cancel back to race selection. On success the callback
 * moves to race selection. On a server error it shows an OK dialog with the server's title and
 * message, which dlg_bt_ok plays out and releases. mStep follows the request and dialog state
 * through coroutine helpers, each of which sets a given step once a dialog animation ends.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Net.Sockets;

/// <summary>
/// 50・未　結果画面：フレンド申請
/// </summary>
public class RaceResultFriendRequestPhase : BasePhase
{


	public const string PHASE_NAME = "RaceResultFriendRequestPhase";

	/// <summary>
	/// DIALOG_INPUT means the error dialog is fully shown and waiting for its OK button.
	/// </summary>
	private enum STEP
	{
		NONE = 0,
		REQUEST,
		DIALOG_INPUT,
		DIALOG_ANIM,
	}


	// 部品
	private UiSlideIn mMainSlideIn;
	private GameObject mFriendItemObj;
	private FriendSearchResultPanelCtrl mFriendRequestPanel;

	// シーケンスステップ
	private STEP mStep;
	/// <summary>
	/// Index of the registered error dialog, or -1 when there is none.
	/// </summary>
	private int mDialogIdx;

	public override IEnumerator initPhase()
	{
		mMainSlideIn = Util.findChildRecursion( this.gameObject.transform, "SlideIn").GetComponent<UiSlideIn>();
		mFriendItemObj = Util.findChildRecursion( mMainSlideIn.gameObject.transform, "FriendCardPanel");
		// The greeting text typed in this panel is what requestSendFriend sends.
		mFriendRequestPanel = Util.findChildRecursion( mMainSlideIn.gameObject.transform, "FriendRequestPanel").GetComponent<FriendSearchResultPanelCtrl>();
		
		mStep = STEP.NONE;
		mDialogIdx = -1;

		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase()
	{
		// ヘッダ設定
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.FRAME
							  , CommonUiHeaderCtrl.CAPTION_TYPE.RACE_RESULT_FRIEND
							  );

		// このフェーズの部品の初期設定を行います
		{
			// フレンド情報設定
			FriendCardPanelCtrl friendCtrl = mFriendItemObj.GetComponent<FriendCardPanelCtrl>();
			friendCtrl.init( 0, SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter, false );
		}

		// フレンド情報の画面設定
		mFriendRequestPanel.init();

		mMainSlideIn.playIn();
		
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

		// チュートリアル中だったらフッター非表示
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			// In the tutorial the footer is started in and then immediately out, and the wait loop
			// covers whichever animation is running.
			SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		}

		// 表示終了待ち
		while (mMainSlideIn.isPlay ||
			   SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() )
		{
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	public override IEnumerator exitPhase()
	{
		mMainSlideIn.playOut();
		
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		
		// 表示終了待ち
		while (mMainSlideIn.isPlay ||
			   SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
			   SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() )
		{
			yield return null;
		}

		// The error dialog is released only after every animation has stopped, and the index is
		// then reset to -1.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mDialogIdx);
		mDialogIdx = -1;

		isFinishEntryAnime = true;
		yield break;
	}



	private IEnumerator playInDialog( int dialog_idx, STEP next_step )
	{
		mStep = STEP.DIALOG_ANIM;

		// The step stays DIALOG_ANIM until playInOutDialog reports that the dialog has stopped
		// animating, and is then set to next_step.
		yield return StartCoroutine(playInOutDialog( dialog_idx, false));

		mStep = next_step;
	}

	private IEnumerator playOutDialog( int dialog_idx, STEP next_step )
	{
		mStep = STEP.DIALOG_ANIM;

		yield return StartCoroutine(playInOutDialog( dialog_idx, true));

		// Release comes after the out-animation has finished.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( dialog_idx);
		mStep = next_step;
	}

	private IEnumerator changeDialog( int out_dialog_idx, int in_dialog_idx, STEP next_step )
	{
		mStep = STEP.DIALOG_ANIM;

		// Swaps two dialogs: the inner calls are given DIALOG_ANIM, so the step stays DIALOG_ANIM
		// through both animations and the header waits, and only the final line applies next_step.
		yield return StartCoroutine(playOutDialog( out_dialog_idx, STEP.DIALOG_ANIM));

		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		yield return StartCoroutine(playInDialog( in_dialog_idx, STEP.DIALOG_ANIM));

		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		mStep = next_step;
	}

	private IEnumerator playInOutDialog( int dialog_idx, bool is_out)
	{
		
		if (is_out)
		{
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( dialog_idx);
		}
		else
		{
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( dialog_idx);
		}

		// Waits on this dialog index only, not on other dialogs.
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog( dialog_idx))
		{
			yield return null;
		}
	}


	#region 通信

	private void requestSendFriend()
	{
		// REQUEST makes receiver ignore further Request presses until the callback sets the step
		// again.
		mStep = STEP.REQUEST;

		// Sends the request to the supporter's user_id with the panel's greeting text;
		// requestSendFriendSuccess handles the reply.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_send_friend( 
			requestSendFriendSuccess, 
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.user_id,
			mFriendRequestPanel.getGreetText()
			); 
	}

	public override void receiver(GameObject obj)
	{
		CtrlObject cobj = obj.GetComponent<CtrlObject>();
		if ("FriendSearchResultPanelCtrl_EventButtonRequest".Equals(cobj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			// チュートリアル中だったら、チュートリアルのレースリストへ
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
			{
				// In the tutorial, Request sends nothing and goes to the tutorial race list.
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectTutorialRaceListPhase");
			}
			else if (mStep == STEP.NONE)
			{
				requestSendFriend();
			}
		}
		else if ("bt_cancel".Equals(cobj.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);

			// チュートリアル中だったら、チュートリアルのレースリストへ
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
			{
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectTutorialRaceListPhase");
			}
			else
			{
				// レースセレクトへ遷移
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(RaceSelectRaceListBasePhase.getCurrentRaceSelectPhaseName());
			}
		}
		else if ("dlg_bt_ok".Equals(cobj.strVal) && ( mStep == STEP.DIALOG_INPUT ) )
		{
			// Only accepted in DIALOG_INPUT, so the OK press does nothing while the dialog is
			// still sliding in.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			StartCoroutine(playOutDialog( mDialogIdx, STEP.NONE));
		}
		// The base receiver runs for every object, matched or not.
		base.receiver(obj);

	}

	#endregion

	#region 通信

	private void requestSendFriendSuccess( RequestBase nobj)
	{
		// err_code 0 means success, and the phase leaves for race selection at once.
		if(nobj.head.err_code == 0)
		{
			// レースセレクトへ遷移
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(RaceSelectRaceListBasePhase.getCurrentRaceSelectPhaseName());
		}
		else
		{
			// Any other code registers an OK dialog that shows the server's error title and
			// message.
			mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog");
			OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>( mDialogIdx);

			// サーバエラー文言表示
			dialog.setLabelCaption( nobj.head.err_title);
			dialog.setLabelBody( nobj.head.err_msg);
			
			StartCoroutine(playInDialog( mDialogIdx, STEP.DIALOG_INPUT));
			// StartCoroutine runs playInDialog until it first waits, so this NONE holds while the
			// dialog animates. When the animation ends, the coroutine sets DIALOG_INPUT.
			mStep = STEP.NONE;
		}
	}

#endregion
}
