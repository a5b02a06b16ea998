/*
 * Runs the phase that lists invited players. initPhase gathers every slide tween from the shared
 * header, this phase and the shared footer. startPhase sets the header caption, fills the card
 * list from the static sInvitePlayerList and slides everything in, and exitPhase slides it all
 * out. Both of these yield frame by frame until no tween reports isPlay. Button events go through
 * a coroutine, and only the header back button is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 招待成功一覧フェーズ
/// </summary>
public class InviteListPhase : BasePhase
{
	public const string PHASE_NAME = "InviteListPhase";

	/// <summary>
	/// 招待相手のプレイヤー情報リスト
	/// </summary>
	public static List<PlayerSimple> sInvitePlayerList;

	//
	// いろんなコンポーネント
	//
	private List<BaseUiTween> mUiSlideList;                 //!<スライドイン・アウトするコンポーネントたち
	private InvitedCardPanelListCtrl mInvitedCardPanelListCtrl;

	//==========================================================================================
	//
	// 標準処理
	//
	//==========================================================================================
	/// <summary>
	/// フェーズの初期化処理
	/// </summary>
	/// <returns></returns>
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );
		mUiSlideList.AddRange( transform.GetComponentsInChildren<BaseUiTween>() );
		mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );

		// This is found once here and reused by every startPhase, which fills it from
		// sInvitePlayerList, so that static list must be assigned before the phase starts.
		mInvitedCardPanelListCtrl = gameObject.GetComponentInChildren<InvitedCardPanelListCtrl>();

		isFinishInit = true;
		yield break;
	}

	/// <summary>
	/// フェーズの開始処理
	/// </summary>
	/// <returns></returns>
	public override IEnumerator startPhase() {
		//
		// ヘッダ・フッダ
		//
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.INVITE_SUCCESS_LIST );

		//
		// 招待相手カードパネルをリストに加える
		//
		mInvitedCardPanelListCtrl.init( sInvitePlayerList );

		// Starts all tweens together; the loop below polls FindIndex each frame, and FindIndex
		// returns -1 only once none is still playing.
		mUiSlideList.ForEach( x => x.playIn() );

		// スライドし終わるまで少し待つ
		while ( mUiSlideList.FindIndex( x => x.isPlay ) >= 0 ) {
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	/// <summary>
	/// フェーズの終了処理
	/// </summary>
	/// <returns></returns>
	public override IEnumerator exitPhase() {
		// 各パーツを上から順番にスライドアウト
		mUiSlideList.ForEach( x => x.playOut() );

		// スライドし終わるまで少し待つ
		while ( mUiSlideList.FindIndex( x => x.isPlay ) >= 0 ) {
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	/// <summary>
	/// 各ボタンなどのイベント処理
	/// </summary>
	/// <param name="obj">呼び出し元のでたユニティオブジェクト</param>
	public override void receiver( GameObject obj )
	{
		// Starts receiverProc as a coroutine on this component; its switch matches
		// CtrlObject.strVal, and any unmatched value does nothing.
		StartCoroutine( receiverProc( obj ) );
	}

	public IEnumerator receiverProc( GameObject obj )
	{

		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		switch ( ctrl.strVal )
		{
			case "HeaderFrame_EventButtonBack":
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				manager.changePhase( "InviteMenuPhase" );
				break;
		}

		yield break;
	}
}
