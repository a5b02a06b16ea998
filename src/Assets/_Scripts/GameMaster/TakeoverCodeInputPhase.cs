/*
 * Runs the screen where a player enters a transfer user id and password to move an account onto
 * this device. startPhase sets the header, resets the input panel and plays the slide-in tweens.
 * receiver sends account_move with the entered values and the stored device id. On success,
 * requestAccountMoveSuccess saves the returned session id and shows a completion dialog, whose OK
 * restarts from the splash scene. exitPhase plays the tweens out before releasing that dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 引継ぎコード入力フェーズ.
/// </summary>
public class TakeoverCodeInputPhase : BaseHomePhase
{
	/// <summary>
	/// フェーズ名
	/// </summary>
	public const string PHASE_NAME = "TakeoverCodeInputPhase";
	
	/// <summary>
	///  ダイアログボタン：引継ぎ完了Ok
	/// </summary>
	private const string DLG_BT_TAKEOVER_COMPLETE_OK				= "DialogTakeoverCompleteOk";

	/// <summary>
	/// UI演出の使用リスト
	/// </summary>
	private List<BaseUiTween>	mUiSlideList;

	/// <summary>
	/// 引継ぎコード入力パネル管理
	/// </summary>
	private TakeoverCodeInputPanelCtrl	mTakeoverCodeInputPanelCtrl;

	/// <summary>
	/// 引継完了ダイアログID
	/// </summary>
	private int mTakeoverCompleteDialogId;

	// <summary>
	// フェーズ開始処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator initPhase ()
	{
		// ヘッダーとフレーム部分のパネルを使用リストに登録
		mUiSlideList = new List<BaseUiTween>();
		// Header tweens and this phase's tweens share one list so they are played and waited on
		// together.
		mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );
		mUiSlideList.AddRange( this.transform.GetComponentsInChildren<BaseUiTween>() );

		mTakeoverCodeInputPanelCtrl		= this.gameObject.GetComponentInChildren<TakeoverCodeInputPanelCtrl>();

		yield return StartCoroutine( base.initPhase() );
	}

	// <summary>
	// フェーズ開始処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator startPhase() {
		// ヘッダーとフレーム部分を表示＆テキスト変更
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.TAKEOVER );

		// 引継ぎコード入力パネルを初期化
		mTakeoverCodeInputPanelCtrl.init();

		// 演出開始
		mUiSlideList.ForEach(delegate( BaseUiTween x ) {
			x.playIn();
		});
		// Waits until no tween reports isPlay before the base startPhase runs.
		while( mUiSlideList.FindIndex(delegate(BaseUiTween x) { return x.isPlay; }) >= 0 ) {
			yield return null;
		}

		yield return StartCoroutine( base.startPhase() );
	}

	// <summary>
	// フェーズ終了処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator exitPhase() {
		// 演出開始
		mUiSlideList.ForEach(delegate( BaseUiTween x ) {
			x.playOut();
		});
		while( mUiSlideList.FindIndex(delegate(BaseUiTween x) { return x.isPlay; }) >= 0 ) {
			yield return null;
		}

		// ダイアログを解放
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mTakeoverCompleteDialogId );

		yield return StartCoroutine( base.exitPhase() );
	}

	// <summary>
	// ボタンが押されたときの処理
	// </summary>
	// <returns>The receiver.</returns>
	// <param name="obj">Object.</param>
	public IEnumerator receiver( GameObject obj) {
		
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// Buttons are matched by CtrlObject.strVal, so the header back button and panel OK are
		// found by their event strings.
		switch( ctrl.strVal ) {

		// プロフィール設定画面へ戻るボタン
		case "HeaderFrame_EventButtonBack":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
			manager.backPhase();
			break;

		// 引継コード入力OKボタン(引継実行)
		case "TakeoverCodeInputPanelCtrl_EventButtonOk":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			// Sends the entered id and password with DataFrameCtrl.deviceId; the outcome, success
			// or an error code, arrives in requestAccountMoveSuccess.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.account_move(
				mTakeoverCodeInputPanelCtrl.getUserId(),
				mTakeoverCodeInputPanelCtrl.getPassword(),
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.deviceId,
				new RequestBase.requestDelegat(requestAccountMoveSuccess)
			);
			break;

		case DLG_BT_TAKEOVER_COMPLETE_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mTakeoverCompleteDialogId );
			// Waits until the dialog controller reports no dialog playing, so the out animation
			// ends before the scene changes.
			while( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ) { yield return null; }

			// ここでリスタート(起動画面から)
			manager.changeScene( SplashManager.SCENE_NAME );

			break;

		default:
			// Other buttons start the base receiver as a separate coroutine, and this one does not
			// wait for it.
			StartCoroutine( base.receiver(obj) );
			break;
		}
		yield break;
	}

	// <summary>
	// 引継ぎリクエスト成功通知
	// </summary>
	// <param name="nobj">Nobj.</param>
	void requestAccountMoveSuccess( RequestBase nobj )
	{
		// Only ERROR_CODE.NONE reads the response; every other code goes to requestFailure.
		switch( nobj.head.err_code ) {
		case Head.ERROR_CODE.NONE:
			// The returned session_id replaces NetworkCtrl.sessionId, a static value shared by
			// every caller of NetworkCtrl.
			RequestAPItoMSGP response_obj = (RequestAPItoMSGP)nobj;

			// 取得したセッションIDを保存
			NetworkCtrl.sessionId = response_obj.response["session_id"].ToString();



			// 引継完了ダイアログを作成
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mTakeoverCompleteDialogId );
			// Any earlier completion dialog is released first, so a repeated success registers a
			// fresh OkDialog instead of keeping two.
			mTakeoverCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
			OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>( mTakeoverCompleteDialogId );
			// The text comes from the TAKEOVER_INPUT_COMPLETE dialog entry. The OK button carries
			// DLG_BT_TAKEOVER_COMPLETE_OK, which receiver handles.
			dialog.setDialogData( DB_DIALOG.TAKEOVER_INPUT_COMPLETE );
			dialog.setCtrlTypeOkBt( 0, DLG_BT_TAKEOVER_COMPLETE_OK );
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( mTakeoverCompleteDialogId );
			break;

		default:
			requestFailure( nobj );
			break;
		}
	}
}
