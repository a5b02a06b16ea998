/*
 * Shows the result of a friend search: a card panel for the static foundPlayer and a request
 * panel, which slide in and out together with the shared header. initPhase collects the tweens and
 * panel controllers. startPhase fills them from foundPlayer and waits for the slide-in. exitPhase
 * plays out the completion dialog, waits for the slide-out and then releases that dialog. Button
 * presses arrive at receiver, which can send a friend request; the network callback shows an OK
 * dialog whose button comes back through receiver and returns to the previous phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// フレンド　検索結果
public class FriendSearchResultPhase : BaseHomePhase
{
	public const string		PHASE_NAME							= "FriendSearchResultPhase";

	private const string DLG_BT_REQUEST_COMPLETE_OK             = "DialogRequestCompleteOk";
	
	private List<BaseUiTween> mUiSlideList;

	private FriendCardPanelCtrl	mFriendCardPanelCtrl  			= null;
	private FriendSearchResultPanelCtrl	mFriendSearchResultPanelCtrl  = null;
    private int mRequestCompleteDialogId;

	/// <summary>
	/// このフェイズで検索したプレイヤー情報
	/// </summary>
	public static PlayerSimple foundPlayer = null;	
	
	/// <summary>
	/// フェイズの初期化
	/// </summary>
	/// <returns>The phase coroutine.</returns>
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		// Tweens under the shared header are included so the header slides in and out with this
		// phase's own widgets, and both waiting loops cover them.
		mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );
		mUiSlideList.AddRange( transform.GetComponentsInChildren<BaseUiTween>() );	

		mFriendCardPanelCtrl 			= gameObject.GetComponentInChildren<FriendCardPanelCtrl>();
		mFriendSearchResultPanelCtrl	= gameObject.GetComponentInChildren<FriendSearchResultPanelCtrl>();

		yield return StartCoroutine( base.initPhase() );
	}

	/// <summary>
	/// フェイズのスタート関数
	/// </summary>
    /// <returns>The phase coroutine.</returns>
	public override IEnumerator startPhase()
	{
		// ヘッダー生成(プレイヤー情報)
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_SEARCH);		

		// カードパネル初期化
		mFriendCardPanelCtrl.init(0, foundPlayer, false);

		mFriendSearchResultPanelCtrl.init();        
		
		// スライドのイン
        mUiSlideList.ForEach( x => x.playIn() );
	
		// 登場演出待機
		while(mUiSlideList.FindIndex( x => x.isPlay ) >= 0)
		{
			yield return null;	       
		}    

        yield return StartCoroutine( base.startPhase() );
	}

	/// <summary>
	/// フェイズの終了関数
	/// </summary>
	/// <returns>The phase coroutine.</returns>
	public override IEnumerator exitPhase()
	{
        // The completion dialog plays out alongside the slide-out and is released only after the
        // wait below, so it is not removed while still animating.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mRequestCompleteDialogId);
        // スライドアウト
        mUiSlideList.ForEach( x => x.playOut() );
	
		// 終了演出待機
		while(mUiSlideList.FindIndex( x => x.isPlay ) >= 0)
		{
			yield return null;
		}
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mRequestCompleteDialogId);

        yield return StartCoroutine( base.exitPhase() );
	}
	
	/// ボタン　コールバック
	public IEnumerator receiver( GameObject obj )
	{
		CtrlObject ctrl 		= obj.GetComponent<CtrlObject>();
        BaseManager manager     = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        switch (ctrl.strVal) {
	    // ヘッダー：戻るボタン
    	case "HeaderFrame_EventButtonBack":
    	    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
        	manager.backPhase();
        	break;
	    // 選出キャラ：キャラアイコンボタン
    	case "FriendCardPanelCtrl_EventCardIcon":
    	    SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
        	// Opens the card detail for the displayed player's ace card; the detail card is set
        	// before the phase change.
        	CardDetailPhase.setDetailCard(mFriendCardPanelCtrl.playerSimple.ace_card);
        	manager.changePhase("CardDetailPhase");
        	break;
        // 検索結果：リクエストボタン
        case "FriendSearchResultPanelCtrl_EventButtonRequest":
        	SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            // Sends the request with the found player's id and the greeting typed in the result
            // panel; the outcome arrives in requestPlayerSendFriendSuccess.
            SingletonMonoBehaviour<NetworkCtrl>.Instance.player_send_friend(requestPlayerSendFriendSuccess, foundPlayer.user_id, mFriendSearchResultPanelCtrl.getGreetText());
        	break;
        // The OK button of the completion dialog, tagged in requestPlayerSendFriendSuccess,
        // returns to the previous phase.
        case DLG_BT_REQUEST_COMPLETE_OK:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            manager.backPhase();
            break;
        default :
            StartCoroutine(base.receiver(obj));
            break;
        }
        yield break;
	}

    private void requestPlayerSendFriendSuccess(RequestBase nobj)
    {
        switch (nobj.head.err_code) {
        case Head.ERROR_CODE.NONE:
            // The dialog is registered only the first time; later successful requests reuse the
            // same id and just refill and replay it.
            if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mRequestCompleteDialogId)) {
                mRequestCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
            }
            OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mRequestCompleteDialogId);
            dialog.setDialogData(DB_DIALOG.FRIEND_SEARCH_REQUEST_COMPLETE);
            // The dialog text is used as a format string, so a {0} placeholder in it becomes the
            // found player's name.
            dialog.body = string.Format( dialog.body, foundPlayer.player_name );
            dialog.setCtrlTypeOkBt(0, DLG_BT_REQUEST_COMPLETE_OK);
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mRequestCompleteDialogId, true);
            break;
        default:
            requestFailure(nobj);
            break;
        }        
    }
}
