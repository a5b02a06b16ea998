/*
 * Runs the greeting-history screen as a home phase. initPhase collects the slide tweens of the
 * shared header and of this phase, and finds the list controller. startPhase fades in if needed,
 * requests the comment list, waits for the network to go idle, builds the list from what the
 * success callback stored, and plays the tweens in. exitPhase plays them out and releases its sort
 * dialog. receiver maps tapped row events, whose intVal is a row index, to the card-detail or
 * player-info phase and passes anything else to the base handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server;
using Cymemex.Server.Response;

/// <summary>
/// 挨拶履歴一覧フェーズ
/// </summary>
public class FriendGreetHistoryListPhase : BaseHomePhase {
    public const string PHASE_NAME = "FriendGreetHistoryListPhase";

    // 挨拶選択で送信ボタン
    private const string DLG_BT_COMMENT_SELECT_SEND = "DialogCommentSelectSend";

    // 挨拶選択で戻るボタン
    private const string DLG_BT_COMMENT_SELECT_BACK = "DialogCommentSelectBack";

    // 挨拶完了ダイアログのOKボタン
    private const string DLG_BT_COMMENT_COMPLETE_OK = "DialogCommentCompleteOk";

    // ソートメニュー
    private int mSortDialogId = -1;

    // UIトゥイーンリスト
    private List<BaseUiTween> mUiSlideList;

    // 挨拶リスト表示項目管理スクリプト
    private FriendGreetPanelListCtrl mFriendGreetPanelListCtrl;

    // 挨拶リスト
    private List<Comment> mCommentList;

    // 挨拶選択ダイアログのダイアログ管理ID
    private int mCommentSelectDialogId;

    // 挨拶完了ダイアログのダイアログ管理ID
    private int mCommentCompleteDialogId;

    //--------------------------------------------------------------------------------
    /// <summary>
    /// フェーズ初期化
    /// </summary>
    //--------------------------------------------------------------------------------
    public override IEnumerator initPhase() {
        // アニメーションターゲットを取得
        mUiSlideList = new List<BaseUiTween>();
        // Header tweens are gathered too, so the shared header slides in and out together with
        // this screen.
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        // 表示リストコントローラを取得
        mFriendGreetPanelListCtrl = transform.GetComponentInChildren<FriendGreetPanelListCtrl>();

        yield return StartCoroutine(base.initPhase());
    } // initPhase()

    //--------------------------------------------------------------------------------
    /// <summary>
    /// フェーズ開始
    /// </summary>
    //--------------------------------------------------------------------------------
    public override IEnumerator startPhase() {
        // ウィンドウ
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.COMMENT_HISTORY_LIST);

        // 画面フェードイン
        if(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
            SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
            // The fade starts only when the screen is fully closed. The loop then polls each frame
            // until isOpen reports that the fade has finished.
            while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen) {
                yield return null;
            }
        }

        // 一覧取得
        SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_comment_list(requestPlayerGetCommentListSuccess);

        // リクエスト完了を待つ
        while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
            // mCommentList is written only by requestPlayerGetCommentListSuccess. The list built
            // next therefore depends on that callback having run before isRequestApi turns false.
            yield return null;
        }

        // リスト項目を生成
        mFriendGreetPanelListCtrl.init(mCommentList);

        // 画面表示を変更
        mUiSlideList.ForEach((x) => x.playIn());

        // アニメーション待ち
        while(mUiSlideList.FindIndex((x) => x.isPlay) >= 0) {
            // FindIndex returns -1 once no tween reports isPlay, which ends the wait. An empty
            // tween list passes at once.
            yield return null;
        }

        yield return StartCoroutine(base.startPhase());
    } // startPhase()

    //--------------------------------------------------------------------------------
    /// <summary>
    /// フェーズ終了
    /// </summary>
    //--------------------------------------------------------------------------------
    public override IEnumerator exitPhase() {
        // 画面表示を変更
        mUiSlideList.ForEach((x) => x.playOut());

        // アニメーション待ち
        while(mUiSlideList.FindIndex((x) => x.isPlay) >= 0) {
            // The sort dialog is released only after the slide-out has finished.
            yield return null;
        }

        // 自分が開いたダイアログを閉じる
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);

        yield return StartCoroutine(base.exitPhase());
    } // exitPhase()

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 各ボタンイベント委譲
    /// </summary>
    //--------------------------------------------------------------------------------
    public override IEnumerator receiver(GameObject obj) {
        // Each tappable object carries a CtrlObject. strVal picks the branch below, and intVal
        // carries the row index the list controller needs.
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();

        // フェーズ管理クラスを取得
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // イベントIDごとの処理
        switch(ctrl.strVal) {
        case "HeaderFrame_EventButtonBack":
            // 戻る
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            manager.backPhase();
            break;

        case "FriendGreetPanelCtrl_EventCardIcon":
            // カード詳細へ
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
            // The row index goes back to the list controller to fetch the Comment. Its player's
            // ace card is stored on CardDetailPhase before the phase change, so that phase has a
            // card to show.
            Comment com1 = mFriendGreetPanelListCtrl.getCommentData(ctrl.intVal);       // 検索結果表示カード番号
            CardDetailPhase.setDetailCard(com1.player.ace_card);                        // 表示カード情報
            manager.changePhase("CardDetailPhase");
            break;

        case "FriendGreetPanelCtrl_EventPanel":
        // Tapping the row itself and tapping its greet button both lead to the same player-info
        // screen.
        case "FriendGreetPanelCtrl_EventButtonGreet":
            // プレイヤー詳細
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            Comment comment = mFriendGreetPanelListCtrl.getCommentData(ctrl.intVal);
            FriendInfoPhase.setFriend(comment.player, false);
            manager.changePhase("FriendInfoPhase");
            break;

        default:
            // 不明なイベントは共通処理へ誘導する
            StartCoroutine(base.receiver(obj));
            break;
        }
        yield break;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// リスト取得APIの成功時コールバック
    /// </summary>
    //--------------------------------------------------------------------------------
    private void requestPlayerGetCommentListSuccess(RequestBase nobj) {
        RequestAPItoMSGP obj = (RequestAPItoMSGP)nobj;
        // The response's comment_list entry is read as an IList and converted into Comment
        // objects. The cast to RequestAPItoMSGP throws if another request type arrives.
        mCommentList = Cymemex.Server.Response.Data.createResponseDataList<Comment>(obj.response["comment_list"] as IList);
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 挨拶APIの成功時コールバック
    /// </summary>
    //--------------------------------------------------------------------------------
    private void requestPlayerSendCommentSuccess(RequestBase nobj) {
        // 失敗したらエラー処理をして終了
        Head.ERROR_CODE ret_code = nobj.head.err_code;
        // Any error code other than NONE goes to requestFailure, and no dialog is shown.
        if(ret_code != Head.ERROR_CODE.NONE) {
            requestFailure(nobj);
            return;
        }

		int oldpoint = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;
		int newpoint = oldpoint;

        // ダイアログの生成
        if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mCommentCompleteDialogId)) {
			// The dialog is registered once and its id kept. Later calls reuse the registered
			// dialog and only reset its texts and button.
			mCommentCompleteDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		}

        // ダイアログの初期化
        OkDialog dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mCommentCompleteDialogId);
        dlg.setCtrlTypeOkBt(0, DLG_BT_COMMENT_COMPLETE_OK);
        dlg.caption = "挨拶完了";
		// The body uses an NGUI color tag so the second point value is shown in a different color
		// from the first.
		dlg.body = string.Format("所持仲間pt {0} → [E00000]{1}", oldpoint, newpoint);
        dlg.setLabelOkBt("OK");

        // ダイアログを表示
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mCommentCompleteDialogId, true);
    }

} // end class
