/*
 * Runs the post-race results screen in two panels, using race data already held by DataFrameCtrl.
 * On first entry, startPhase builds both panels: the first gets the level, exp and money changes,
 * and the second gets the reward cards, split into a normal list and a rare list. It then
 * refreshes player and card data and starts the first panel's animation. On a return
 * (isBackPhase), it reuses the panels it kept and slides the second panel back in. receiver turns
 * panel messages and tutorial button presses into phase changes, loop-sound control or mStep
 * changes, and Update moves tutorial dialogs along while mStep is TUTORIAL_NEXT. exitPhase slides
 * the second panel out and destroys the panels and loop audio only when isNext was set.
 */
using UnityEngine;
using System.Collections;

/*********************
 レース結果の結果リザルトフェーズ
*********************/
public class RaceResultResultPhase : BasePhase {
	public const string PHASE_NAME = "RaceResultResultPhase";
	/// <summary>
	/// Update acts only on TUTORIAL_NEXT, and receiver accepts the dialog OK button only in
	/// DIALOG_INPUT, so DIALOG_ANIM blocks both while a dialog coroutine is running.
	/// </summary>
	private enum	STEP {
		NONE = 0,				// なにもない
		TUTORIAL_NEXT,			// チュートリアルの次のセリフへ
		DIALOG_INPUT,			// ダイアログ表示中、入力待ち
		DIALOG_ANIM,			// ダイアログアニメーション中
	}

	// サウンドリスト
	private SoundDefine.SOUND_ID[] LOOP_SOUND_LIST = new SoundDefine.SOUND_ID[] {
		SoundDefine.SOUND_ID.SE_51,
	};

	/// <summary>
	/// Starting values shown in the first panel, before the gains are added; during the tutorial,
	/// level and exp come from TutorialCtrl instead. Being static, they keep their last value
	/// across phase instances.
	/// </summary>
	public static int		preLevel = 1;
	public static int		preExp = 1;
	public static int		preMoney = 1;

	/// <summary>
	/// Created only on a first entry; a return entry and exitPhase reuse these same objects, so
	/// they must survive any exit where isNext is false.
	/// </summary>
	private GameObject		mRaceResultResult1Obj;
	private GameObject		mRaceResultResult2Obj;
	/// <summary>
	/// Set only by the next button, and read in exitPhase to decide whether the panels and loop
	/// audio are destroyed.
	/// </summary>
	private bool			isNext;
	/// <summary>
	/// Null until startPhase builds it; suspendLoopSe returns early on null, so pause or focus
	/// events before startPhase do nothing.
	/// </summary>
	private System.Collections.Generic.Dictionary<SoundDefine.SOUND_ID, AudioSource>	mLoopAudioSource;
	/// <summary>
	/// Records which loop sounds should be playing, so a resume after pause restarts only those.
	/// </summary>
	private System.Collections.Generic.Dictionary<SoundDefine.SOUND_ID, bool>			mIsPlayAudioDic;
	/// <summary>
	/// -1 means no tutorial dialog is held; otherwise it is the index returned by
	/// TutorialCtrl.createDialog, later played out and released through CommonUiDialogCtrl.
	/// </summary>
	private int				mDialogIdx;
	STEP					mStep;

	public override IEnumerator initPhase() {
		mDialogIdx = -1;
		isNext = false;
		// Keeps suspendLoopSe inert until startPhase has created the audio sources.
		mLoopAudioSource = null;

		mIsPlayAudioDic = new System.Collections.Generic.Dictionary<SoundDefine.SOUND_ID, bool>();

		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase() {
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM10);

		// ループ音再生用アイテム生成
		this.mLoopAudioSource = new System.Collections.Generic.Dictionary<SoundDefine.SOUND_ID, AudioSource>();
		// Each loop sound gets a child AudioSource with no clip yet; se51LoadSuccess fills in the
		// clip once the asset bundle loads. seVolume is on a 0–100 scale, so 80 gives 0.8, and
		// Clamp01 caps a value of 150 at 1.
		foreach (SoundDefine.SOUND_ID loopSound in this.LOOP_SOUND_LIST) {
			AudioSource	loopAudio = NGUITools.AddChild<AudioSource>(this.gameObject);
			loopAudio.name = loopSound.ToString();
			loopAudio.clip = null;
			loopAudio.loop = true;
			loopAudio.volume = Mathf.Clamp01(SoundCtrl.seVolume / 100f);
			loopAudio.playOnAwake = false;
			loopAudio.Stop();

			// Dictionary.Add throws if LOOP_SOUND_LIST repeats an ID, so each sound ID may appear
			// only once there.
			this.mLoopAudioSource.Add(loopSound, loopAudio);
			this.mIsPlayAudioDic[loopSound] = false;
		}
		// Loads the sound asynchronously; the loop below waits on isLoadingAsset, so the clip is
		// usually assigned before any playLoopSe message arrives.
		SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle(se51LoadSuccess, SoundDefine.getSoundName(SoundDefine.SOUND_ID.SE_51));


		while (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset()) {
			yield return null;
		}
		while (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFadeOut) {
			yield return null;
		}

		// No tutorial dialog flow is active until receiver gets startTutorial or forwardTutorial.
		mStep = STEP.NONE;

		// フッターを消す予約
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(false);
		
		// ヘッダセット
		int	raceId = SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId;
		// When no race row is found, the header caption falls back to an empty string.
		MstRace	mstRaceObj = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(raceId);

		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.RACE_RESULT);
		HeaderFrame headerFrame = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame;
		headerFrame.setLabelCaption(mstRaceObj ? mstRaceObj.race_name : string.Empty);

		if (!isBackPhase) {
			this.isNext = false;

			GameObject	original = Resources.Load("Prefabs/Home/Effect/RaceResultResult1") as GameObject;
			this.mRaceResultResult1Obj = NGUITools.AddChild(this.gameObject, original);
			this.mRaceResultResult1Obj.name = original.name;

			RaceResultResult1	ctrl = this.mRaceResultResult1Obj.GetComponent<RaceResultResult1>();
			ctrl.isEvent			= RaceSelectRaceListBasePhase.currentRaceType == MstRace.RACE_TYPE.EVENT;
			ctrl.eventTotalScore	= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceEventTotalScore;
			ctrl.addEventScore		= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceEventScore;
			ctrl.takeoverNum		= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceEventOvertakeNum;
			ctrl.nowLevel			= preLevel;
			ctrl.nowExp				= preExp;
			ctrl.nowMoney			= preMoney;
			// The base gain excludes the bonus, so the panel can show the two parts separately: a
			// total raceGetExp of 120 with raceGetBonusExp 20 gives addExp 100 and addBonusExp 20.
			// Money is split the same way.
			ctrl.addExp				= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetExp - SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetBonusExp;
			ctrl.addBonusExp		= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetBonusExp;
			ctrl.addMoney			= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetMoney - SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetBonusMoney;
			ctrl.addBonusMoney		= SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetBonusMoney;

			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
				// チュートリアル中はレベルの経験値は固定で正しく計算できないので、
				// プレイヤー情報をチュートリアル用の情報から取得して計算するように変更
				ctrl.nowLevel = SingletonMonoBehaviour<TutorialCtrl>.Instance.userLevel;
				ctrl.nowExp = SingletonMonoBehaviour<TutorialCtrl>.Instance.userExp;
				// At tutorial index 56 or 94, the gain is forced to exactly the exp between the
				// current level and the next. For example, getExp(4) of 450 and getExp(3) of 300
				// gives addExp 150 at level 3.
				if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 56) {
					ctrl.addExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(ctrl.nowLevel + 1) - SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(ctrl.nowLevel);
					ctrl.addBonusExp = 0;
				}
				else if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 94) {
					ctrl.addExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(ctrl.nowLevel + 1) - SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(ctrl.nowLevel);
					ctrl.addBonusExp = 2;
				}
			}

			// カード獲得カード情報作成も行っておく
			original = Resources.Load("Prefabs/Home/Effect/RaceResultResult2") as GameObject;
			this.mRaceResultResult2Obj = NGUITools.AddChild(this.gameObject, original);
			this.mRaceResultResult2Obj.name = original.name;

			RaceResultResult2	ctrl2 = this.mRaceResultResult2Obj.GetComponent<RaceResultResult2>();
			// The master lists give every reward row for this race, and the id lists give the
			// reward ids actually granted.
			System.Collections.Generic.List<MstRaceReward>			rewardList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceRewardAll.getDataList(raceId);
			System.Collections.Generic.List<MstRaceBossReward>		bossRewardList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBossRewardAll.getDataList(raceId);
			System.Collections.Generic.List<MstRaceBossRareReward>	bossRareRewardList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBossRareRewardAll.getDataList(raceId);
			System.Collections.Generic.List<int>					rewardIdList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceRewardIdList();
			System.Collections.Generic.List<int>					bossRewardIdList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRewardIdList();
			System.Collections.Generic.List<int>					bossRareRewardIdList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRareRewardIdList();

			ctrl2.cardFileNameList = new System.Collections.Generic.List<string>();
			ctrl2.rareCardFileNameList = new System.Collections.Generic.List<string>();
			ctrl2.isNewCardFlagList = new System.Collections.Generic.List<bool>();
			ctrl2.isNewRareCardFlagList = new System.Collections.Generic.List<bool>();
			System.Collections.Generic.List<int>	newCardIdList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceNewCardIdList();
			// Each granted regular reward whose item_id is nonzero and whose item is a card adds
			// its small card file name and a new-card flag. The two lists grow together, so index
			// i in one matches index i in the other.
			foreach (int rewardId in rewardIdList) {
				MstRaceReward	rewardObj = rewardList.Find(x => x.reward_id == rewardId);
				if (rewardObj.item_id == 0) {
					continue;
				}
				MstItem	itemObj = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(rewardObj.item_id);
				if (itemObj.item_type != MstItem.ITEM_TYPE.CARD) {
					continue;
				}
				ctrl2.cardFileNameList.Add(itemObj.filename_card_s);
				ctrl2.isNewCardFlagList.Add(newCardIdList.Exists(x => x == rewardObj.item_id));
			}
			// Boss rewards are appended to the same normal card lists, after the regular rewards,
			// so the display order is regular first, then boss.
			foreach (int rewardId in bossRewardIdList) {
				MstRaceBossReward	rewardObj = bossRewardList.Find(x => x.reward_id == rewardId);
				if (rewardObj.item_id == 0) {
					continue;
				}
				MstItem	itemObj = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(rewardObj.item_id);
				if (itemObj.item_type != MstItem.ITEM_TYPE.CARD) {
					continue;
				}
				ctrl2.cardFileNameList.Add(itemObj.filename_card_s);
				ctrl2.isNewCardFlagList.Add(newCardIdList.Exists(x => x == rewardObj.item_id));
			}
			// Only boss rare rewards go into the separate rare lists, again filled in parallel.
			foreach (int rewardId in bossRareRewardIdList) {
				MstRaceBossRareReward	rewardObj = bossRareRewardList.Find(x => x.reward_id == rewardId);
				if (rewardObj.item_id == 0) {
					continue;
				}
				MstItem	itemObj = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(rewardObj.item_id);
				if (itemObj.item_type != MstItem.ITEM_TYPE.CARD) {
					continue;
				}
				ctrl2.rareCardFileNameList.Add(itemObj.filename_card_s);
				ctrl2.isNewRareCardFlagList.Add(newCardIdList.Exists(x => x == rewardObj.item_id));
			}

			// プレイヤー情報を更新
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestPlayerData();

			// リワードで手にいれていたらカードをリロード
			if (ctrl2.cardFileNameList.Count > 0 || ctrl2.rareCardFileNameList.Count > 0) {
				// Card data is reloaded only if at least one card was gained.
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestGetCardList();
			}
			// isExec covers both the player request and the card-list request, so the panels
			// animate only after the data has refreshed.
			while (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec) {
				yield return null;
			}
		}
		else {
			// Return path: the kept second panel tweens back to the origin over 0.3 seconds with
			// ease-in-out.
			TweenPosition	tp = TweenPosition.Begin(this.mRaceResultResult2Obj, 0.3f, Vector3.zero);
			tp.method = UITweener.Method.EaseInOut;
			tp.Play(true);
		}

		// ヘッダとフッターを動かす
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		// Waits until the header slides in and the footer slides out, so the panels animate on a
		// settled screen.
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
			yield return null;
		}

		if (!isBackPhase) {
			RaceResultResult1	ctrl = this.mRaceResultResult1Obj.GetComponent<RaceResultResult1>();
			// The first panel's animation ends by sending a "RaceResultResult1" message, which
			// receiver handles.
			ctrl.playStartRaceResult1();
		}
		else {
			RaceResultResult2	ctrl2 = this.mRaceResultResult2Obj.GetComponent<RaceResultResult2>();
			// The second panel's buttons are turned back on, since the return path skips the first
			// panel's flow.
			ctrl2.setEnableButtonAll(true);

			TweenPosition	tp = TweenPosition.Begin(this.mRaceResultResult2Obj, 0.3f, Vector3.zero);
			// Begin on the same object returns the running tween, so this waits for the slide-in
			// started above to finish.
			while (tp.enabled) {
				yield return null;
			}
		}

		// アニメーションが終わったらボタン復活
		this.isFinishEntryAnime = true;
		yield break;
	}

	/// <summary>
	/// Only TUTORIAL_NEXT does work here. It fetches the next dialog and picks a transition: play
	/// out the old one, swap old for new, play in the new one, or simply go to NONE if there was
	/// none before or after. Each coroutine sets DIALOG_ANIM before its first yield, so the next
	/// frame does not run this branch again.
	/// </summary>
	void Update() {
		switch (mStep) {
		case STEP.TUTORIAL_NEXT:
			int		oldDialogIdx = mDialogIdx;
			mDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
			STEP	nextStep = STEP.DIALOG_INPUT;
			// -1 means the tutorial has no further dialog. If the old index is -1 as well, there
			// is nothing to animate, so the step drops straight to NONE.
			if (mDialogIdx == -1) {
				// ダイアログが無くなった
				if (oldDialogIdx != -1) {
					StartCoroutine(playOutDialog(oldDialogIdx, STEP.NONE));
				}
				else {
					mStep = STEP.NONE;
				}
			}
			else if (oldDialogIdx != -1) {
				StartCoroutine(changeDialog(oldDialogIdx, mDialogIdx, nextStep));
			}
			else {
				StartCoroutine(playInDialog(mDialogIdx, nextStep));
			}
			// チュートリアルのインデックスを進める
			SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
			// addIdx runs whichever transition was chosen, so every TUTORIAL_NEXT moves the
			// tutorial index forward by one.
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Stops loop sounds when the app pauses and restarts the marked ones when it resumes.
	/// </summary>
	private	void	OnApplicationPause(bool pause)
	{
		suspendLoopSe(pause);
	}

	/// <summary>
	/// The parameter is really whether the app has focus, so losing focus (false) becomes a suspend
	/// (true).
	/// </summary>
	private	void	OnApplicationFocus(bool pause)
	{
		suspendLoopSe(!pause);
	}

	private	void	suspendLoopSe(bool pause)
	{
		if (this.mLoopAudioSource == null) {
			return;
		}
		if (pause) {
			// ふたたびアクティブになったときぽんぽん鳴らないようにここで停止しておく
			foreach (SoundDefine.SOUND_ID loopSe in this.mLoopAudioSource.Keys) {
				// The Unity object check skips sources that have already been destroyed.
				if (this.mLoopAudioSource[loopSe]) {
					this.mLoopAudioSource[loopSe].Stop();
				}
			}
		}
		else {
			foreach (SoundDefine.SOUND_ID loopSe in this.mLoopAudioSource.Keys) {
				// Sounds not marked as playing stay silent on resume, even though their
				// AudioSource still exists.
				if (!this.mIsPlayAudioDic[loopSe]) {
					continue;
				}
				if (this.mLoopAudioSource[loopSe]) {
					this.mLoopAudioSource[loopSe].Play();
				}
			}
		}
	}

	public override IEnumerator exitPhase() {
		// Slides the second panel off to the right by one screen width; this runs on every exit,
		// including exits that keep the panels for a later return.
		TweenPosition	tp = TweenPosition.Begin(this.mRaceResultResult2Obj, 0.3f, Vector3.right * AspectUtility.screenWidth);
		tp.method = UITweener.Method.EaseInOut;
		tp.Play(true);
		while (tp.enabled) {
			yield return null;
		}

		// Only the next button leads to destroying the panels and loop audio. Sale, strengthen and
		// Home exits keep them, so a return entry can reuse them.
		if (this.isNext) {
			NGUITools.Destroy(this.mRaceResultResult1Obj);
			NGUITools.Destroy(this.mRaceResultResult2Obj);

			foreach (SoundDefine.SOUND_ID loopSe in this.mLoopAudioSource.Keys) {
				this.mLoopAudioSource[loopSe].clip = null;
				NGUITools.Destroy(this.mLoopAudioSource[loopSe].gameObject);
			}
			// The dictionary is left empty but not null, so suspendLoopSe still walks it safely
			// and finds nothing.
			this.mLoopAudioSource.Clear();
		}

		// ダイアログを出しっぱなしにしていると、次のフェーズに遷移する際に表示が乱れるので、
		// ここで退場させる
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
		// The dialog, header and footer are all played out together, and the loop below waits for
		// every animation before the banner comes back.
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
				SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay ||
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(true);
		// Releases the held dialog and resets the index, so no later call refers to a released
		// dialog.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mDialogIdx);
		mDialogIdx = -1;

		this.isFinishEntryAnime = true;
		yield break;
	}

	/// <summary>
	/// Holds DIALOG_ANIM for the whole entry animation, then moves to the step the caller asked
	/// for.
	/// </summary>
	private	IEnumerator	playInDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine(playInOutDialog(dialog_idx, false));
		mStep = next_step;
		yield break;
	}

	/// <summary>
	/// The dialog is released only after its exit animation finishes.
	/// </summary>
	private	IEnumerator	playOutDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine(playInOutDialog(dialog_idx, true));
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);
		mStep = next_step;
		yield break;
	}

	/// <summary>
	/// Nested calls are passed DIALOG_ANIM so the step stays locked through both animations and the
	/// header waits; next_step is applied only at the very end.
	/// </summary>
	private	IEnumerator	changeDialog(int out_dialog_idx, int in_dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		// 退場+ヘッダアニメ中まつ
		// ヘッダアニメ中まつ
		yield return StartCoroutine(playOutDialog(out_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
			yield return null;
		}
		// 入場
		// ヘッダアニメ中まつ
		yield return StartCoroutine(playInDialog(in_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay) {
			yield return null;
		}
		mStep = next_step;
		yield break;
	}

	/// <summary>
	/// Starts the entry or exit animation and waits until CommonUiDialogCtrl reports it finished
	/// for this index.
	/// </summary>
	private	IEnumerator	playInOutDialog(int dialog_idx, bool is_out)
	{
		if (is_out) {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx);
		}
		else {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx);
		}
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(dialog_idx)) {
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Messages are routed first by the sender's name (the two panels), then by strVal for tutorial
	/// and loop-sound commands.
	/// </summary>
	public override void receiver(GameObject obj) {
		base.receiver(obj);
		CtrlObject	obj_ctrl = obj.GetComponent<CtrlObject>();
		// The first panel has finished. In the tutorial this leaves the phase; otherwise the
		// second panel starts its animation.
		if ("RaceResultResult1".Equals(obj_ctrl.name)) {
			if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
				// At tutorial index 58 the next phase is the tutorial race list; at any other
				// tutorial index it is Home.
				if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 58) {
					// フェーズ遷移
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceSelectTutorialRaceListPhase");
				}
				else {
					// フェーズ遷移
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("HomePhase");
				}
			}
			else {
				// 結果2のアニメーションを行う
				RaceResultResult2	ctrl = this.mRaceResultResult2Obj.GetComponent<RaceResultResult2>();
				ctrl.playStartRaceResult2();
			}
		}
		else if ("RaceResultResult2".Equals(obj_ctrl.name)) {
			switch (obj_ctrl.strVal) {
			case "next_bt":
				// isNext is set before changePhase, so the following exitPhase destroys the panels
				// and loop audio.
				this.isNext = true;
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// フェーズ遷移
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isFriend(SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.user_id)) {
					// フレンドの場合はコメントの出力へ
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceResultFriendCommentPhase");
				}
				else {
					// フレンドでないならフレンド申請の確認へ
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("RaceResultFriendRequestPhase");
				}
				// Whether the race supporter is a friend decides between the friend-comment phase
				// and the friend-request phase.
				break;
			case "sell_bt":
				// During the tutorial, sell and strengthen only play SE_03 and stay on this
				// screen.
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
				else {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// フェーズ遷移
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("CardSaleSelectPhase");
				}
				break;
			case "strengthen_bt":
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
				else {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// フェーズ遷移
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("CardStrengthenSelectBasePhase");
				}
				break;
			// Any other button value from the second panel goes to Home.
			default:
				// フェーズ遷移
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("HomePhase");
				break;
			}
		}
		else if ("dlg_bt_ok".Equals(obj_ctrl.strVal)) {
			// Presses while a dialog is animating (DIALOG_ANIM) or with no dialog (NONE) are
			// ignored.
			if (this.mStep == STEP.DIALOG_INPUT) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// Index 57 also plays the first panel's second stage, and index 58 only retires
				// the dialog. Both end in NONE rather than fetching another dialog.
				if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 57) {
					// 演出再生
					RaceResultResult1	ctrl = this.mRaceResultResult1Obj.GetComponent<RaceResultResult1>();
					ctrl.playResult1Result2();
					// ダイアログ退場
					StartCoroutine(playOutDialog(this.mDialogIdx, STEP.NONE));
				}
				else if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 58) {
					// 結果画面で終了ダイアログが消えたら終了
					// ダイアログ退場
					StartCoroutine(playOutDialog(this.mDialogIdx, STEP.NONE));
				}
				else {
					// Any other index asks Update for the next dialog on the following frame.
					mStep = STEP.TUTORIAL_NEXT;
				}
			}
		}
		else if ("startTutorial".Equals(obj_ctrl.strVal)) {
			// Both commands begin the same dialog advance in Update.
			mStep = STEP.TUTORIAL_NEXT;
		}
		else if ("forwardTutorial".Equals(obj_ctrl.strVal)) {
			mStep = STEP.TUTORIAL_NEXT;
		}
		else if ("playLoopSe".Equals(obj_ctrl.strVal)) {
			// intVal carries the sound ID and must be a key from LOOP_SOUND_LIST; any other value
			// makes the indexer throw KeyNotFoundException.
			SoundDefine.SOUND_ID	se_id = (SoundDefine.SOUND_ID)obj_ctrl.intVal;
			this.mLoopAudioSource[se_id].Play();
			// The flag lets suspendLoopSe restart this sound after a pause.
			this.mIsPlayAudioDic[se_id] = true;
		}
		else if ("stopLoopSe".Equals(obj_ctrl.strVal)) {
			SoundDefine.SOUND_ID	se_id = (SoundDefine.SOUND_ID)obj_ctrl.intVal;
			this.mLoopAudioSource[se_id].Stop();
			this.mIsPlayAudioDic[se_id] = false;
		}
	}

	/// <summary>Se51ロード成功</summary>
	/// <param name="asset_data">アセットデータ</param>
	private void se51LoadSuccess(AssetData asset_data) {
		// Unsubscribing first means this callback runs once per load.
		asset_data.callbackSuccess -= se51LoadSuccess;

		// The as cast yields null if the main asset is not an AudioClip, which leaves the source
		// without a clip.
		AudioClip	clip_se = asset_data.mainAssetObject as AudioClip;
		this.mLoopAudioSource[SoundDefine.SOUND_ID.SE_51].clip = clip_se;

		// 使わなくなったので解放しておく
		SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle(asset_data);
	}
}
