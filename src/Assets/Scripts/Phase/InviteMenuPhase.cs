/*
 * Drives the invite screen. It loads the player's invite data from the server and shows it on the
 * panel. From there the player can copy their own code, post an invite message by mail, Facebook,
 * Twitter or Google+, or submit another player's code. Buttons arrive through receiver, which
 * fills dialogs and calls playSlideDialog; that helper parks mStep in PLAY_ANIME_DIALOG, and
 * Update moves to the stored next step only once every dialog has stopped animating. Update also
 * runs the posting sequence, polling SocialCtrl and then reporting the send to the server.
 * startPhase registers the three dialogs before any of this, and exitPhase closes and releases
 * them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class InviteMenuPhase : BasePhase {

	public const string PHASE_NAME = "InviteMenuPhase";

	/**内部クラス*/
	//////////////////////////////////////////////////////
	
	/*招待先*/
	private enum INVITE_TARGET : int{
		NONE = 0,
		MAIL,
		FACEBOOK,
		TWITTER,
		GOOGLE_PLUS,
	}
	
	/*招待情報*/
	public struct InviteData{
		public int invite_id;
		public string invite_code;
		public int invite_num;
		public string filename;
		public string caution_text;
		public string invite_caption;
		public string invite_text;
	}

	/*実行ステップ*/
	private enum STEP : int{
		WAIT = 0,
		MAIN,
		INVITE_INPUT_DIALOG,
		INVITE_COMPLETE,
		INVITE_FAILED,
		CONNECTING_INI,
		CONNECTING,
		PLAY_ANIME_DIALOG,
		FINISH,
	}

	//////////////////////////////////////////////////////

	private List<BaseUiTween> mUiSlideList;					//スライドアニメーションを行う対象
	private InviteMenuPanelCtrl mInvitePanelCtrl;			//招待パネルインスタンス
	private STEP mStep = STEP.WAIT;							//実行ステップ
	private STEP mDialogNextStep = STEP.WAIT;				//ダイアログ処理後のステップ
	private INVITE_TARGET mInviteTarget = INVITE_TARGET.NONE;//招待対象名

	private InviteData mInviteData;							//招待情報
	
	private string mInputOthersInviteCode;					//他者の招待コード
	private string mInputInviteText;						//招待文の入力結果
	
	/// <summary>
	/// Dialog indices stay -1 until startPhase registers the dialogs with CommonUiDialogCtrl.
	/// </summary>
	private int mOkDialogIdx = -1;							//ok代替え質問ダイアログID
	private int mInviteInputDialogIdx = -1;					//招待文入力ダイアログのID
	private int mFrameDialogIdx = -1;						//フレームダイアログのID

    /// <summary>
    /// Resets the state machine and dialog indices, then collects the BaseUiTweens under the shared
    /// header and under this phase so they slide in and out together.
    /// </summary>
    public override IEnumerator initPhase() {
		mStep = STEP.WAIT;
		mDialogNextStep = STEP.WAIT;
		mInviteTarget = INVITE_TARGET.NONE;
		
		mOkDialogIdx = -1;
		mInviteInputDialogIdx = -1;
		mFrameDialogIdx = -1;
		
		// スライドさせないと仕切れないパーツ取得
        mUiSlideList = new List<BaseUiTween> ();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange (transform.GetComponentsInChildren<BaseUiTween> ());

		mInvitePanelCtrl = gameObject.GetComponentInChildren<InviteMenuPanelCtrl>();
		
        isFinishInit = true;
        yield break;
    }

    /// <summary>
    /// Logs out of Facebook and Twitter, slides the UI out, then closes the three dialogs and waits
    /// for their animations before releasing them, so no dialog is freed while its out-animation is
    /// still playing.
    /// </summary>
    public override IEnumerator exitPhase() {
		SingletonMonoBehaviour<SocialCtrl>.Instance.logoutFaceBook();
		SingletonMonoBehaviour<SocialCtrl>.Instance.logoutTwitter();
		
		mUiSlideList.ForEach((x) => {
            x.playOut();
        });

        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0) {
            yield return null;
        }
		
		//自身のダイアログをクローズ
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mOkDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mInviteInputDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mFrameDialogIdx);

		OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mOkDialogIdx);
		InputInviteTextDialog inputDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputInviteTextDialog>(mInviteInputDialogIdx);
		FrameWindow frameDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mFrameDialogIdx);
		
		while((inputDialog.isPlay) || (okDialog.isPlay) || (frameDialog.isPlay)){
			yield return null;
		}
		
		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mFrameDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mOkDialogIdx);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mInviteInputDialogIdx);
		
        isFinishEntryAnime = true;
        yield break;
    }
	

    public override IEnumerator startPhase() {
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.INVITE);
		
        // Dialogs are registered before the invite data request because
        // requestEventGetInviteDataSuccess shows errors in the OK dialog and needs mOkDialogIdx
        // set.
        mOkDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		mInviteInputDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog ("Prefabs/Home/Dialog/InputInviteTextDialog");
		mFrameDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog (FrameWindow.PREFAB_PATH);
		
		SingletonMonoBehaviour<NetworkCtrl>.Instance.event_get_invite_data(requestEventGetInviteDataSuccess);
		// The panel is filled in the request callback; this loop holds the slide-in until the
		// request is no longer pending.
		while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()){
			yield return null;
		}
		
		mUiSlideList.ForEach((x) => {
            x.playIn();
        });
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
		
        //スライドさせるすべての対象がスライドするまで待機
        while (mUiSlideList.FindIndex((x) => { return x.isPlay == true; }) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
            yield return null;
        }
		
		
		isFinishEntryAnime = true;
		
		// mStep becomes MAIN only after every slide has stopped.
		mStep = STEP.MAIN;
    }

    //毎フレームごとの処理
    private void Update() {
        switch (mStep) {
			//ダイアログフレーム
			case STEP.CONNECTING_INI:{
				// The post starts while the progress frame is still sliding in; CONNECTING is
				// entered only after that animation ends.
				setDialog(mFrameDialogIdx, "招待", "招待中です\nしばらくお待ち下さい");
				playSlideDialog(mFrameDialogIdx, false, STEP.CONNECTING);
				if(mInviteTarget == INVITE_TARGET.MAIL){
					SingletonMonoBehaviour<SocialCtrl>.Instance.openMail(string.Empty, "ゲーム招待", mInputInviteText);
				}else if(mInviteTarget == INVITE_TARGET.FACEBOOK){
					SingletonMonoBehaviour<SocialCtrl>.Instance.postFaceBook(mInputInviteText);
				}else if(mInviteTarget == INVITE_TARGET.TWITTER){
					SingletonMonoBehaviour<SocialCtrl>.Instance.postTwitter(mInputInviteText);
				}else if(mInviteTarget == INVITE_TARGET.GOOGLE_PLUS){
					SingletonMonoBehaviour<SocialCtrl>.Instance.postGooglePlus(mInputInviteText, string.Empty);
				}
				break;
			}

			// Polls SocialCtrl every frame until it is no longer busy. On success the server is
			// told about the invite and the step parks at WAIT so the request goes out once;
			// requestEventSendInviteSuccess continues from there. On failure the frame slides out
			// and the screen returns to MAIN without a message.
			case STEP.CONNECTING:{
				//送信完了
				if(!SingletonMonoBehaviour<SocialCtrl>.Instance.mIsProc){
					if(SingletonMonoBehaviour<SocialCtrl>.Instance.mIsPostSuccess){
						SingletonMonoBehaviour<NetworkCtrl>.Instance.event_send_invite(requestEventSendInviteSuccess, mInviteData.invite_id);
						mStep = STEP.WAIT;
					}else{
						playSlideDialog(mFrameDialogIdx, true, STEP.MAIN);
					}
				}
				break;
			}

			// Reached after the send callback has slid out the frame; shows the OK dialog whose
			// text that callback already set.
			case STEP.INVITE_COMPLETE:{
				playSlideDialog(mOkDialogIdx, false, STEP.MAIN);
				break;
			}
			
			case STEP.INVITE_FAILED:{
				setDialog(mOkDialogIdx, "投稿失敗", "投稿に失敗しました\n時間をあけて再度実行してください");
				playSlideDialog(mOkDialogIdx, false, STEP.MAIN);
				break;
			}
			
			//ダイアログのアニメーション待ち
			case STEP.PLAY_ANIME_DIALOG:{
				FrameWindow frameDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mFrameDialogIdx);
				OkDialog okDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mOkDialogIdx);
				InputInviteTextDialog inputDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputInviteTextDialog>(mInviteInputDialogIdx);
				
				if( (inputDialog.isPlay == false) && (okDialog.isPlay == false) && (frameDialog.isPlay == false)){
					mStep = mDialogNextStep;
				}
				break;
			}
			
			//終了
			case STEP.FINISH:{
				SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene(HomeManager.SCENE_NAME);
				// Resetting to WAIT keeps the fade and scene change from repeating on later
				// frames.
				mStep = STEP.WAIT;
				break;
			}
        }
    }

    /// <summary>
    /// Runs the handler as a coroutine so the send branch can wait across frames for its server
    /// request.
    /// </summary>
    public override void receiver(GameObject obj) {
        StartCoroutine(receiverProc(obj));
    }

    public IEnumerator receiverProc(GameObject obj) {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        switch (ctrl.strVal) {
			case "HeaderFrame_EventButtonBack": {		//バックボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
				manager.changePhase ("HomePhase");
				break;
			}
			
			case "bt_copy":{							//コピーボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				NativeUtility.Instance.setClipBoard (mInviteData.invite_code);
				break;
			}
			
			case "bt_mail":{							//メール招待ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				// When mail is unavailable the error dialog gets the current step as its next
				// step, so from MAIN the machine returns to MAIN once the dialog settles.
				if (SingletonMonoBehaviour<SocialCtrl>.Instance.isMailAvailable ()) {
					mInviteTarget = INVITE_TARGET.MAIL;
					// Each invite button pre-fills the input dialog with the server's invite_text,
					// which the player can edit before confirming.
					showInviteDialog ("メールで招待", "メールで招待します\nメッセージを入力してください", mInviteData.invite_text);
				} else {
					setDialog (mOkDialogIdx, "メール招待エラー", "利用できるメーラーがありません\nメーラーの設定を行ってください");
					playSlideDialog (mOkDialogIdx, false, mStep);
				}
				break;
			}
			
			case "bt_facebook":{						//faceboow招待ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				mInviteTarget = INVITE_TARGET.FACEBOOK;
				showInviteDialog ("FaceBookで招待", "FaceBookで招待します\nメッセージを入力してください", mInviteData.invite_text);
				break;
			}
			
			case "bt_twitter":{							//twitter招待ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				mInviteTarget = INVITE_TARGET.TWITTER;
				showInviteDialog ("Twitterで招待", "Twitterで招待します\nメッセージを入力してください", mInviteData.invite_text);
				break;
			}
			
			case "bt_google":{							//googleplus招待ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				mInviteTarget = INVITE_TARGET.GOOGLE_PLUS;
				showInviteDialog ("Google+で招待", "Google+で招待します\nメッセージを入力してください", mInviteData.invite_text);
				break;
			}
			
			case "bt_send":{							//送信ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				//入力されたコードが、０−９、Ａ−Ｚ、ａ−ｚで構成されているか
				if(!String.IsNullOrEmpty(mInputOthersInviteCode) && System.Text.RegularExpressions.Regex.Match(mInputOthersInviteCode, "^[a-zA-Z0-9]+$").Success){
					SingletonMonoBehaviour<NetworkCtrl>.Instance.event_input_invite(requestEventInputInviteCodeSuccess, mInviteData.invite_id, mInputOthersInviteCode);
					// The result dialog is shown by requestEventInputInviteCodeSuccess.
					while(SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()){
						yield return null;
					}
				}else{
					setDialog(mOkDialogIdx, "入力エラー", "入力されたIDが正しくありません\n正しいIDを入力してください");
					// After this dialog settles the step is WAIT; dlg_bt_ok later slides it out
					// and restores MAIN.
					playSlideDialog(mOkDialogIdx, false, STEP.WAIT);
				}
				break;
			}
			
			case "bt_list":{							//招待者一覧ボタン
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				manager.changePhase ("InviteListPhase");
				break;
			}
			
			case "dlg_bt_yes":{							//ダイアログはい
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				InputInviteTextDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputInviteTextDialog>(mInviteInputDialogIdx);
				mInputInviteText = dialog.inviteText;
				// A text that is empty after trimming leaves the dialog open, so only non-blank
				// messages reach CONNECTING_INI.
				mInputInviteText = mInputInviteText.Trim();
				if(!String.IsNullOrEmpty(mInputInviteText)){
					playSlideDialog(mInviteInputDialogIdx, true, STEP.CONNECTING_INI);
				}
				break;
			}
			
			case "dlg_bt_no":{							//ダイアログいいえ
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_03);
				// mInviteTarget keeps its value until the next invite button overwrites it.
				playSlideDialog(mInviteInputDialogIdx, true, STEP.MAIN);
				break;
			}
			
			case "dlg_bt_ok":{							//ダイアログOK
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe (SoundDefine.SOUND_ID.SE_01);
				playSlideDialog(mOkDialogIdx, true, STEP.MAIN);
				break;
			}
        }

        yield break;
    }
	
	/*ダイアログ表示設定*/
	private void setDialog(int dialog_idx, string caption, string body){
		FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(dialog_idx);
		dialog.caption = caption;
		dialog.body = body;
	}
	

	//招待文入力ダイアログ表示
	private void showInviteDialog(string caption, string body, string invite_text){
		InputInviteTextDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputInviteTextDialog>(mInviteInputDialogIdx);
		dialog.inviteText = invite_text;
		setDialog(mInviteInputDialogIdx, caption, body);
		playSlideDialog(mInviteInputDialogIdx, false, STEP.INVITE_INPUT_DIALOG);
	}

	//ダイアログ出し入れ
	private void playSlideDialog(int dialog_idx, bool is_out, STEP next_step){
		if(is_out == true){
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog (dialog_idx);
		}else{
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog (dialog_idx, true);
		}
		mDialogNextStep = next_step;
		mStep = STEP.PLAY_ANIME_DIALOG;
	}
	
	//コードのdone用メソッド
	public void OnInviteCodeSubmit(string invite_code){
		invite_code = invite_code.Trim ();
		mInputOthersInviteCode = invite_code;
	}
	
	/*招待データ取得時の処理*/
	private void requestEventGetInviteDataSuccess(RequestBase nobj){
		RequestAPItoMSGP reqObj = (RequestAPItoMSGP)nobj;
		if( (int)reqObj.head.err_code == 0 ){
			mInviteData.invite_id = int.Parse(reqObj.response["invite_id"].ToString());
			mInviteData.invite_code = reqObj.response["invite_code"].ToString();
			mInviteData.invite_num = int.Parse(reqObj.response["invite_num"].ToString());
			mInviteData.filename = reqObj.response["filename"].ToString();
			mInviteData.caution_text = reqObj.response["caution_text"].ToString();
			mInviteData.invite_caption = reqObj.response["invite_caption"].ToString();
			mInviteData.invite_text = reqObj.response["invite_text"].ToString();
			
			IList invie_list = reqObj.response["event_invite_success_list"] as IList;
			
			// Stored statically so InviteListPhase, opened by bt_list, can read the invited
			// players.
			InviteListPhase.sInvitePlayerList = (List<PlayerSimple>)Cymemex.Server.Response.Data.createResponseDataList<PlayerSimple>(invie_list);
			
			mInvitePanelCtrl.init(mInviteData.invite_code, mInviteData.invite_num, mInviteData.caution_text,
			                      mInviteData.invite_text, mInviteData.invite_caption, mInviteData.filename);
		}else{
			setDialog(mOkDialogIdx, reqObj.head.err_title, reqObj.head.err_msg);
			playSlideDialog(mOkDialogIdx, false, STEP.WAIT);
		}
		return;
	}  
	
	/*招待する人のコードを入力完了プロトコール 処理*/
	private void requestEventInputInviteCodeSuccess(RequestBase nobj){
		RequestAPItoMSGP reqObj = (RequestAPItoMSGP)nobj;
		
		string t = string.Empty, m = string.Empty;
		
		if( (int)reqObj.head.err_code == 0 ){
			t = "招待完了";
			m = reqObj.response["result_message"].ToString();
		}else{
			t = reqObj.head.err_title;
			m = reqObj.head.err_msg;
		}
		
		setDialog(mOkDialogIdx, t, m);
		playSlideDialog(mOkDialogIdx, false, STEP.WAIT);
		
		return;
	}
	
	/*自分が行った招待に関する送信完了プロトコール 処理*/
	private void requestEventSendInviteSuccess(RequestBase nobj){
		RequestAPItoMSGP reqObj = (RequestAPItoMSGP)nobj;
		
		string t = string.Empty, m = string.Empty;
		
		if( (int)reqObj.head.err_code == 0 ){
			t = "招待完了";
			m = reqObj.response["result_message"].ToString();
		}else{
			t = reqObj.head.err_title;
			m = reqObj.head.err_msg;
		}
		
		setDialog(mOkDialogIdx, t, m);
		// Slides the progress frame out rather than showing the OK dialog here; INVITE_COMPLETE
		// then brings in the OK dialog with this text.
		playSlideDialog(mFrameDialogIdx, true, STEP.INVITE_COMPLETE);
		
		return;
	}
}
