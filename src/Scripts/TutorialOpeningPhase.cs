/*
 * Runs the tutorial opening as a step machine. Each frame, Update reads mStep. In TUTORIAL_FORWARD
 * it asks TutorialCtrl for the dialog of the current tutorial index, plays that index's web view
 * or animation, swaps dialogs through coroutines, then advances the index. While a dialog
 * animates, mStep is DIALOG_ANIM, which Update ignores, so the machine moves on only when the
 * coroutine sets the next step. receiver and the name-request callback set mStep back to
 * TUTORIAL_FORWARD, or to FINISH, which fades out and switches to the tutorial race list.
 * TutorialDeckAnimation provides the deck clips and a flag that holds back input while they play.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the tutorial deck clips. isPlay turns true when a deck clip starts and false only on that
/// clip's finish message or on Reset.
/// </summary>
public class TutorialDeckAnimation : AnimationCommand {
	private const string ANIM_MAIN_DECK1_IN = "tutorial_deck_main1";
	private const string ANIM_MAIN_DECK2_IN = "tutorial_deck_main2";
	private const string ANIM_MAIN_RESET	= "tutorial_deck_main_reset";

	public bool isPlay { get; private set; }

	/// <summary>
	/// Calls Reset so the object starts on the reset clip with isPlay false.
	/// </summary>
	private void Awake() {
		Reset();
	}
	public void Reset() {
		isPlay = false;
		gameObject.animation.Play(ANIM_MAIN_RESET);
	}

	public void playInDeck1() {
		isPlay = true;
		gameObject.animation.Play(ANIM_MAIN_DECK1_IN);
	}

	public void playInDeck2() {
		isPlay = true;
		gameObject.animation.Play(ANIM_MAIN_DECK2_IN);
	}

	/// <summary>
	/// Either deck-in finish message clears isPlay; any other message leaves it unchanged.
	/// </summary>
	private void onRecieveMessage(string message) {
		// アニメーション終了
		if("deck_1_in".Equals(message)) {
			isPlay = false;
		} else
		if("deck_2_in".Equals(message)) {
			isPlay = false;
		}
	}
}


/** チュートリアルオープニングフェーズ. */
public class TutorialOpeningPhase : BasePhase {
	public const string PHASE_NAME = "TutorialOpeningPhase";

	/** 状態. */
	private enum STEP {
		NONE,
		OPENING,
		INPUT_NICKNAME,
		RACE_START_DIALOG,
		TUTORIAL_FORWARD,
		FINISH,
		DIALOG_ANIM,
		DIALOG_INPUT,
		REQUEST,
	}

	private GameObject			mRwardAnimationObj;
	private TutorialDeckAnimation mDeckAnimation;
	/// <summary>
	/// Index of the dialog now shown. The value -1 means none, and both Update and exitPhase check
	/// for it.
	/// </summary>
	private int					mDialogIdx;
	private BaseUiSlide			mMainSlideIn;

	private STEP				mStep;

#region フェーズ処理
	public override IEnumerator initPhase() {
		// オブジェクト取得
		mRwardAnimationObj				= Util.findChildRecursion(gameObject.transform, "RewardAnimation");
		mDeckAnimation					= Util.findChildRecursion(gameObject.transform, "DeckAnimation").GetComponent<TutorialDeckAnimation>();
		mDialogIdx						= -1;
		mMainSlideIn					= Util.findChildRecursion(gameObject.transform, "SlideIn").GetComponent<BaseUiSlide>();

		mStep							= STEP.NONE;

		isFinishInit = true;
		yield break;
	}

	/** フェーズ開始. */
	public override IEnumerator startPhase() {
       	SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM01, false);
		mDialogIdx						= -1;
		mStep							= STEP.NONE;

		// Setting TUTORIAL_FORWARD before the entry wait lets Update start the first tutorial step
		// while the entry animation is still running.
		mStep							= STEP.TUTORIAL_FORWARD;
		// Index 0 shows the header with the player-name caption; any later index hides the header.
		if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 0) {
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.INPUT_PLAYER_NAME);
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		}
		else {
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		}
		mDeckAnimation.Reset();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		mMainSlideIn.playIn();
		while(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay || mMainSlideIn.isPlay) {
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	/** フェーズ終了. */
	public override IEnumerator exitPhase() {
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		// Plays out the current dialog and waits for it along with the header and the slide, then
		// releases it and clears the index.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
		mMainSlideIn.playOut();
        while(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mDialogIdx) || mMainSlideIn.isPlay) {
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mDialogIdx);
		mDialogIdx			= -1;
		
		isFinishEntryAnime = true;
		yield break;
	}
#endregion

	/** 更新. */
	private void Update() {
		switch(mStep) {
		case STEP.TUTORIAL_FORWARD:
			// Keeps the previous dialog so it can be played out or swapped for the new one.
			int oldDialogIdx	= mDialogIdx;
			// A return of -1 is treated as no dialog for this index.
			mDialogIdx			= SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
			STEP nextStep		= STEP.NONE;
			// オープニング
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 0) {
				SingletonMonoBehaviour<WebViewCtrl>.Instance.callbackTarget = gameObject;
				SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("tutorial_top");
				nextStep		= STEP.OPENING;
			} else
			// プレイヤー名入力
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 1) {
				nextStep		= STEP.INPUT_NICKNAME;
			} else
			// アイテム獲得
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 2) {
				mRwardAnimationObj.animation.Play("tutorial_reward_in");
				SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
			} else
			// チーム画面アニメーション1
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 3) {
				// When isRePlay is set, the reward-out clip is skipped.
				if(!SingletonMonoBehaviour<TutorialCtrl>.Instance.isRePlay) {
					mRwardAnimationObj.animation.Play("tutorial_reward_out");
				}
				mDeckAnimation.playInDeck1();
			} else
			// チーム画面アニメーション2
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 5) {
				mDeckAnimation.playInDeck2();
			}
			// Indices other than 0 and 1 wait for the OK button in DIALOG_INPUT.
			if(nextStep == STEP.NONE) {
				nextStep		= STEP.DIALOG_INPUT;
			}

			// There are four cases. With no new and no old dialog, the step is set at once. With
			// only an old one, it is played out and released. With only a new one, it is played
			// in. With both, they are swapped in sequence. Each coroutine holds DIALOG_ANIM until
			// it finishes.
			if(mDialogIdx == -1) {
				if(oldDialogIdx != -1) {
					StartCoroutine(playOutDialog(oldDialogIdx, nextStep));
				} else {
					mStep		= nextStep;
				}
			} else {
				if(oldDialogIdx != -1) {
					StartCoroutine(changeDialog(oldDialogIdx, mDialogIdx, nextStep));
				} else {
					StartCoroutine(playInDialog(mDialogIdx, nextStep));
				}
			}
			// The index advances right after it is read, so receiver sees the next index. For
			// example, after index 5 is shown, tutorialIdx is 6 and the next OK press leads to
			// FINISH.
			SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
			break;
		case STEP.FINISH:
			// mStep is cleared first so the fade and phase change run only once.
			mStep				= STEP.NONE;
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectTutorialRaceListPhase");
			break;
		}
	}

#region ダイアログアニメ
	/** ダイアログを再生して待つ. */
	private IEnumerator playInDialog(int dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;

		yield return StartCoroutine(playInOutDialog(dialog_idx, false));

		mStep = next_step;
	}

	/** ダイアログを再生して待ち更に終了. */
	private IEnumerator playOutDialog(int dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;

		yield return StartCoroutine(playInOutDialog(dialog_idx, true));

		// The dialog is released only after its out animation ends.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);

		mStep = next_step;
	}

	/** ダイアログの入れ替え. */
	private IEnumerator changeDialog(int out_dialog_idx, int in_dialog_idx, STEP next_step) {
		mStep = STEP.DIALOG_ANIM;

		// The inner coroutines get DIALOG_ANIM as their next step, so the state stays locked until
		// the whole swap ends. Header animations are awaited between the out and in steps.
		yield return StartCoroutine(playOutDialog(out_dialog_idx, STEP.DIALOG_ANIM));

		while(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
			yield return null;
		}

		yield return StartCoroutine(playInDialog(in_dialog_idx, STEP.DIALOG_ANIM));

		while(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
			yield return null;
		}

		mStep = next_step;
	}

	/** ダイアログ再生. */
	private IEnumerator playInOutDialog(int dialog_idx, bool is_out) {
		if(is_out) {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx, false);
		} else {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx, false);
		}

		// Checks the dialog controller every frame until this dialog's animation stops.
		while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(dialog_idx)) {
			yield return null;
		}
	}
#endregion

#region 通知
	/** 入力コールバック受け取りメソッド. */
	public override void receiver(GameObject obj) {
		base.receiver(obj);
		var ctrl = obj.GetComponent<CtrlObject>();
		// 「閉じる」
		if("web_close".Equals(ctrl.strVal)) {
       		SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			if(mStep == STEP.OPENING) {
				SingletonMonoBehaviour<WebViewCtrl>.Instance.setVisibilityWebView(false);
				mStep	= STEP.TUTORIAL_FORWARD;
			}
		} else
		// 決定ボタン
		if("dlg_bt_ok".Equals(ctrl.strVal)) {
			// プレイヤー名入力確定
			if(mStep == STEP.INPUT_NICKNAME) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// REQUEST blocks further OK presses until requestSetPlayerNameSuccess sets the
				// next step.
				mStep						= STEP.REQUEST;
				var dialog					= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputPlayerNameDialog>(mDialogIdx);
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_set_player_name(requestSetPlayerNameSuccess, dialog.playerName);
			} else
			// 演出中に「決定」など押さないように
			if(mStep == STEP.DIALOG_INPUT) {
				// OK is ignored while a deck animation plays, so the step cannot advance
				// mid-animation.
				if(!mDeckAnimation.isPlay) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 6) {
						mStep				= STEP.FINISH;
					} else {
						mStep				= STEP.TUTORIAL_FORWARD;
					}
				}
			}
		}
	}
#endregion

#region リクエスト処理
	/** プレイヤー名設定リクエスト結果. */
	private void requestSetPlayerNameSuccess(RequestBase nobj) {
		var dialog	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InputPlayerNameDialog>(mDialogIdx);

		// On success, the player record is updated from the response and the tutorial moves on.
		// The three name-validation errors show the server message in the dialog and return to
		// INPUT_NICKNAME for another try.
		switch(nobj.head.err_code) {
		case Head.ERROR_CODE.NONE:
			var request		= (RequestAPItoMSGP)nobj;
			var recvPlayer	= request.response["player"] as IDictionary;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(recvPlayer);

			mStep			= STEP.TUTORIAL_FORWARD;
			break;
		case Head.ERROR_CODE.USER_NG_WORD:
			dialog.error_text				= nobj.head.err_msg;
			mStep			= STEP.INPUT_NICKNAME;
			break;
		case Head.ERROR_CODE.USER_TEXT_NUM_OVER:
			dialog.error_text				= nobj.head.err_msg;
			mStep			= STEP.INPUT_NICKNAME;
			break;
		case Head.ERROR_CODE.USER_TEXT_BLANK:
			dialog.error_text				= nobj.head.err_msg;
			mStep			= STEP.INPUT_NICKNAME;
			break;
		}
	}
#endregion
}
