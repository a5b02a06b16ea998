/*
 * Runs the tutorial race list, stepping through tutorial dialogs supplied by TutorialCtrl before
 * the normal race list start. It reports the tutorial as finished to the server once TutorialCtrl
 * says so. mStep is a small state machine shared by startPhase, Update, the dialog coroutines and
 * receiver. Update acts only in TUTORIAL_NEXT, the coroutines hold DIALOG_ANIM while animating,
 * and an OK press in DIALOG_INPUT requests the next dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cymemex.Server.Response;

/**
 * チュートリアル用レース一覧フェーズクラス
 */
public class RaceSelectTutorialRaceListPhase : RaceSelectRaceListBasePhase
{
	public const string PHASE_NAME = "RaceSelectTutorialRaceListPhase";

	private int mTutorialDialogIdx;	//!< チュートリアルダイアログ用index

	private enum STEP
	{
		NONE,
		TUTORIAL_NEXT,	//!< 次のダイアログを生成
		DIALOG_INPUT,	//!< ダイアローグの入力待ち
		DIALOG_ANIM,	//!< アニメーション中
	}

	private STEP mStep;

	/**
	 * レースタイプを取得
	 * @return レースタイプ
	 */
	public override MstRace.RACE_TYPE raceType
	{
		get { return MstRace.RACE_TYPE.TUTORIAL; }
	}
	
	/**
	 * レース一覧コントローラーのプレハブパスを取得
	 * @return パス
	 */
	public override string raceListCtrlPath
	{
		get { return "Prefabs/Home/Ctrl/RaceListCtrl"; }
	}
	
	/**
	 * フェーズ開始
	 * @return アニメーションステート
	 */
	public override IEnumerator startPhase()
	{
		// -1 means no tutorial dialog is shown yet.
		mTutorialDialogIdx = -1;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial = true;

		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		mStep = STEP.TUTORIAL_NEXT;

		// Waits for Update to process the first step. Any coroutine it starts sets DIALOG_ANIM
		// before its first yield, so the base start follows while the first dialog is still
		// animating in.
		while( mStep == STEP.TUTORIAL_NEXT ){ 
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());

	}

	void Update()
	{

		STEP step = mStep;
		switch (step)
		{
		case STEP.TUTORIAL_NEXT:

			// チュートリアルダイアログの生成処理
			int old_tutorial_dialog_idx = mTutorialDialogIdx;
			// createDialog returns -1 when there is no further dialog. The previous dialog, if
			// any, is then played out and released, and the machine ends in NONE.
			mTutorialDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();

			STEP next_step = STEP.DIALOG_INPUT;

			if (mTutorialDialogIdx == -1)
			{
				// ダイアログ解放
				if (old_tutorial_dialog_idx != -1)
				{
					StartCoroutine(playOutDialog(old_tutorial_dialog_idx, STEP.NONE));
				}
				else
				{
					mStep = STEP.NONE;
				}
			}
			else
			{
				if (old_tutorial_dialog_idx != -1)
				{
					// With a dialog already shown, the old one is played out and released before
					// the new one plays in.
					StartCoroutine(changeDialog(old_tutorial_dialog_idx, mTutorialDialogIdx, next_step));
				}
				else
				{
					StartCoroutine(playInDialog(mTutorialDialogIdx, next_step));
				}
			}

			// The tutorial index advances after every step, and the finish request is sent from
			// the step where TutorialCtrl reports finished.
			SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();

			if (SingletonMonoBehaviour<TutorialCtrl>.Instance.isFinish)
			{
				/** API: プレイヤー */
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_tutorial_finish(requestTutorialFinishSuccess);
			}

			break;
		}
	}

	/**
	 * フェーズ終了
	 * @return アニメーションステート
	 */
	public override IEnumerator exitPhase()
	{
		CommonUiDialogCtrl.Instance.playOutDialog(mTutorialDialogIdx);

		yield return StartCoroutine(base.exitPhase());

		// The dialog is released only after the base exit completes, and then the index is reset.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mTutorialDialogIdx);	//ダイアログ解放
		mTutorialDialogIdx = -1;
	}

	private IEnumerator playInDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		
		// in
		yield return StartCoroutine(playInOutDialog(dialog_idx, false));
		mStep = next_step;
	}
	
	private IEnumerator playOutDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		
		// out
		yield return StartCoroutine(playInOutDialog(dialog_idx, true));
		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);
		mStep = next_step;
	}

	private IEnumerator changeDialog(int out_dialog_idx, int in_dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;

		// out
		yield return StartCoroutine(playOutDialog(out_dialog_idx, STEP.DIALOG_ANIM));

		// Between out and in, and again afterwards, it waits for the header animation while mStep
		// stays DIALOG_ANIM, so no OK press is accepted meanwhile.
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		// in
		yield return StartCoroutine(playInDialog(in_dialog_idx, STEP.DIALOG_ANIM));

		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		mStep = next_step;
	}

	private IEnumerator playInOutDialog(int dialog_idx, bool is_out)
	{
		if (is_out)
		{
			CommonUiDialogCtrl.Instance.playOutDialog(dialog_idx, false);
		}
		else
		{
			CommonUiDialogCtrl.Instance.playInDialog(dialog_idx, false);
		}

		// Polls until the dialog's in or out animation ends.
		while (CommonUiDialogCtrl.Instance.isPlayDialog(dialog_idx))
		{ 
			yield return null;
		}
	}
	/**
	 * イベント通知
	 * @param obj	ボタンオブジェクト
	 */
	public override void receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		// A long press on a race item is swallowed entirely, including the base handling.
		if ("RaceItem".Equals(ctrl.strVal) && ctrl.isHold)
		{
			///長押しの場合には、下記処理をしない
			return;
		}

		// OK counts only while a dialog waits for input, so presses during animations are ignored;
		// the event still reaches the base receiver.
		if ("dlg_bt_ok".Equals(ctrl.strVal) && mStep == STEP.DIALOG_INPUT)
		{
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			mStep = STEP.TUTORIAL_NEXT;
		}


		base.receiver(obj);
	}


	/** チュートリアル終了時、成功通知 */
	private void requestTutorialFinishSuccess(RequestBase nobj)
	{
		// Marks the local player as tutorial-finished, only on a successful reply.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setTutorialFinish(true);
	}


}
