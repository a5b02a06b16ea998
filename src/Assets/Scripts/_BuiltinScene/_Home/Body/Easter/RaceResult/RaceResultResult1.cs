/*
 * Shows the first race-result screen. playStartRaceResult1 builds one RaceStageBattleResult per
 * battle from DataFrameCtrl's ranking and bonus arrays, then starts main animation 0. Its string
 * messages go to onRecieveMessage: "stage_result_out" shows the entry at mPlayBattleResultCnt, and
 * "stage_result_in" counts that entry into the running bonus total and advances the index. After
 * the last entry, the bonus multiplier is counted up and main animation 2 is played. The money,
 * exp and event-score coroutines drain the public add* fields into the displayed totals, and
 * updatePlayerView redraws the labels from those fields after each step.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Carbuncle.DebugTools;

public class RaceResultResult1 : AnimationCommand
{
	private const string MAIN_ANIMATION_NAME_FORMAT = "race_result1_{0}";
	private const int MAIN_ANM_IDX_START   = 0;
	private const int MAIN_ANM_IDX_BATTLE_RESULT = 1;
	private const int MAIN_ANM_IDX_BATTLE_BONUS_RESULT = 2;
	private const int MAIN_ANM_IDX_EVENT_RESULT = 3;

	/// <summary>
	/// One shown battle. stage_idx and battle_idx are 1-based because they are stored as the loop
	/// counters plus one, so they can be used directly in sprite names such as "emo_stage1".
	/// </summary>
	class RaceStageBattleResult
	{
		public int stage_idx;
		public int battle_idx;
		public int rank;
		public int battle_bonus_point;
		public RaceStageBattleResult(int s_idx, int b_idx, int r, int bp)
		{
			stage_idx = s_idx;
			battle_idx = b_idx;
			rank = r;
			battle_bonus_point = bp;
		}

		/// <summary>
		/// Adds up battle_bonus_point over the list. An empty list gives 0.
		/// </summary>
		public static int getTotalBattleBonusPoint(List<RaceStageBattleResult> rank_result_list)
		{
			int total = 0;
			rank_result_list.ForEach(x => {total += x.battle_bonus_point;});

			return total;
		}
	}
	
	public const string PREFAB_PATH = "Prefabs/Home/Effect/RaceResultResult1";
	
	/// <summary>
	/// Starting values and amounts for the count-up effects. procAddMoney and procPlayerLevelUp
	/// drain addMoney, addBonusMoney, addExp and addBonusExp to zero while moving them into
	/// nowMoney and nowExp, so those fields read 0 after one run.
	/// </summary>
	public int nowLevel = 1;
	public int nowExp;
	public int nowMoney = 4532;
	public int addMoney = 1000;
	public int addExp = 256;
	public int addBonusMoney = 2000;
	public int addBonusExp = 100;
	public int takeoverNum = 10;
	public int eventTotalScore = 10;
	public int addEventScore = 1000;
	public bool isEvent;

	// オブジェクト.
	public GameObject result1Obj;
	public GameObject result2Obj;
	public GameObject result3Obj;
	public GameObject windowObj;
	public GameObject stageResultObj;
	public GameObject totalBonusPointObj;
	public GameObject levelUpObj;
	public GameObject nextBtInObj;
	public GameObject nextBtObj;
	public GameObject battlePointResult1Obj;
	public GameObject battlePointDescriptionObj;
	public GameObject raceClearEffObj;
	
	private WidgetCollectionCtrl mWidgetCtrl;
	/// <summary>
	/// Index into mRaceStageBattleResultTbl of the entry currently shown. It is reset to 0 once
	/// every entry has been counted.
	/// </summary>
	private int mPlayBattleResultCnt;
	private int mTotalBattleBonusPoint;
	/// <summary>
	/// Bonus multiplier: the table value divided by 10000, so a table value of 15000 gives 1.5.
	/// </summary>
	private float mCorrectValue = 1.0f;
	/// <summary>
	/// Makes the looped drum-roll sound start only once per run and be stopped only once, after the
	/// last entry.
	/// </summary>
	private bool mIsPlayDrumRoll = false;
	private CtrlObject mLocalCtrlObj;
	private List<RaceStageBattleResult> mRaceStageBattleResultTbl;

	void Awake()
	{
		// ウィンドウは畳んでおく
		windowObj.transform.localScale = Vector3.up * 0.0001f;
		mWidgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		mWidgetCtrl.scanWidgets(gameObject);
		
		// Parks these objects two screen widths or heights away, out of view, until their
		// animations or messages bring them in.
		nextBtObj.transform.localPosition = Vector3.left * (AspectUtility.screenWidth * 2);
		battlePointDescriptionObj.transform.localPosition = Vector3.zero;
		battlePointResult1Obj.transform.localPosition = new Vector3(AspectUtility.screenWidth * 2, 0, 0);
		raceClearEffObj.transform.localPosition =  Vector3.up * AspectUtility.screenHeight * 2;
	}
	
	// データ設定後に実行するイメージ
	public void playStartRaceResult1()
	{	
		// Each call builds a new table and adds a new CtrlObject child. That child is used as the
		// message payload for the sound and tutorial requests sent to the current phase.
		mRaceStageBattleResultTbl = new List<RaceStageBattleResult>();
		mLocalCtrlObj = NGUITools.AddChild<CtrlObject>(gameObject);
		mIsPlayDrumRoll = false;
		mTotalBattleBonusPoint = 0;
		
		// 今回競技IDと取得する
		int raceId = SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId;
		List<MstRaceStage> mstRaceStageList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(raceId);
		
		// 総獲得とバトルボーナス点数を取得・計算
		int sumBattleBonusPt = 0;
		
		int stageNo = 0;
		// The table follows master-data order. stageNo and battleNo count positions and index the
		// raceBattleBonusPt and raceResultRanking arrays, so those arrays must be laid out in the
		// same order as the master lists.
		foreach(MstRaceStage mst_race_stage in mstRaceStageList)
		{
			// ステージのレースのバトルデータ一覧を取得
			List<MstRaceStageBattle> mstRaceStageBattleList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll( mst_race_stage.race_id, mst_race_stage.stage_idx );
			
			int battleNo = 0;
			
			// レース 1 - 3 
			foreach( MstRaceStageBattle mstBattle in mstRaceStageBattleList )
			{
				// ボーナスポイントを取得
				int bonusPt = SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceBattleBonusPt[ stageNo, battleNo ];
				int rank = SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceResultRanking[ stageNo, battleNo ];
				mRaceStageBattleResultTbl.Add(new RaceStageBattleResult(stageNo + 1, battleNo + 1, rank, bonusPt));
				sumBattleBonusPt += bonusPt;
				
				battleNo++;
			}
			
			stageNo++;
		}
		
		// 総獲得ポイントを取得し、補正値を取得
		mCorrectValue = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBattleBonusCorrectValueAll.getCorrectValue( sumBattleBonusPt ) / 10000f;
		
		// battlePointResultのUIを初期化
		battlePointDescriptionObj.transform.localPosition = Vector3.zero;
		battlePointResult1Obj.transform.localPosition = new Vector3(AspectUtility.screenWidth * 2, 0, 0);
		
		// raceClearEffも初期化
		raceClearEffObj.transform.localPosition = Vector3.up * AspectUtility.screenHeight * 2;
		
		// Shows the starting money, exp and level before any count-up runs.
		updatePlayerView();
		
		// トータルの獲得ポイントは空にしておく
		mWidgetCtrl.setLabel("label_total_bonus_point", string.Empty);
		
		// 画面を出すとともに、順番に出してここに帰ってくる
		playMainAnimation( MAIN_ANM_IDX_START );
	}

	public void playResult1Result2()
	{
		playMainAnimation( MAIN_ANM_IDX_BATTLE_BONUS_RESULT );
	}

	/// <summary>
	/// Shows the entry at mPlayBattleResultCnt. On the first call it asks the current phase to loop
	/// SE_51. The flag is set even when there is no phase, so the stop branch later still runs.
	/// </summary>
	private void playStageResult()
	{
		if(mIsPlayDrumRoll == false)
		{
			if(SingletonMonoBehaviour<GameCtrl>.Instance.currentManager != null && SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase != null)
			{
				// ドラムロールは直接playLoopSeで鳴らす
				mLocalCtrlObj.name = "playLoopSe";
				mLocalCtrlObj.strVal = "playLoopSe";
				mLocalCtrlObj.intVal = (int)SoundDefine.SOUND_ID.SE_51;
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase.gameObject.SendMessage("receiver", mLocalCtrlObj.gameObject, SendMessageOptions.DontRequireReceiver);
			}
			mIsPlayDrumRoll = true;
		}
		
		// フォースインしておく
		playResult1ForceIn();
		
		// ステージ順位の切り替えがフレームアウトした時だけステージTOPに戻る
		bool isTransStage = mPlayBattleResultCnt > 0
			? (mRaceStageBattleResultTbl[mPlayBattleResultCnt - 1].stage_idx != mRaceStageBattleResultTbl[mPlayBattleResultCnt].stage_idx)
				: true;
		
		
		// どのステージかを切り替える
		UISprite spriteStage = mWidgetCtrl.getSprite("sprite_stage");
		spriteStage.spriteName = string.Format("emo_stage{0}", mRaceStageBattleResultTbl[mPlayBattleResultCnt].stage_idx);
		spriteStage.MakePixelPerfect();

		// 順位を切り替えて
		mWidgetCtrl.setLabel("label_stage_rank", string.Format("{0}[{1:X2}{2:X2}{3:X2}]位[-]", mRaceStageBattleResultTbl[mPlayBattleResultCnt].rank,0,0,0));
		mWidgetCtrl.setLabel("label_battle", mRaceStageBattleResultTbl[mPlayBattleResultCnt].battle_idx);
		
		// 獲得ポイントを表示して
		int get_bonus_point = mRaceStageBattleResultTbl[mPlayBattleResultCnt].battle_bonus_point;
		if(get_bonus_point > 0)
		{
			int point = get_bonus_point;
			// Counts the digits of the points to right-align the "+". For 345, keta is 3 and x is
			// 324 + 32 * 2 = 388; for 5 digits x is 324.
			int keta = 1;
			while((point = point / 10) != 0){ keta++;}
			
			var plusLabel = mWidgetCtrl.getLabel("label_plus");
			plusLabel.transform.localPosition = new Vector3(324 + 32 * (5 - keta), -26, -8);
			mWidgetCtrl.setLabel("label_plus", "+");
		}
		else
		{
			//獲得ポイントが無い場合はプラスを消す
			mWidgetCtrl.setLabel("label_plus", string.Empty);
		}
		mWidgetCtrl.setLabel("label_bonus_point", get_bonus_point);
		
		//もしステージを切り替える場合はステージ全体のアニメーションを流す
		if(isTransStage)
		{
			stageResultObj.animation.Play("race_result1_stage_result_in");
		}
		else
		{
			//しない場合は部分的なアニメーションを流す
			stageResultObj.animation.Play("race_result1_stage_result_in2");
		}
	}
	
	// バトルボーナス用のアニメーションを再生
	public void playBattlePointResult1()
	{
		// The magnitude is shown and animated only for a positive multiplier. "F1" gives one
		// decimal, for example 1.5 → "1.5倍".
		if(mCorrectValue > 0)
		{
			mWidgetCtrl.setLabel("label_bonus_mag", string.Format("{0:F1}倍", mCorrectValue));
			mWidgetCtrl.setLabel("label_bonus_mag_w", string.Format("{0:F1}倍", mCorrectValue));
			
			battlePointResult1Obj.animation.Play();
		}
	}
	
	// 計算して次に進む
	private IEnumerator procCountUpBattleBonusPoint()
	{
		int get_bonus_point = mRaceStageBattleResultTbl[mPlayBattleResultCnt].battle_bonus_point;
		mTotalBattleBonusPoint += mRaceStageBattleResultTbl[mPlayBattleResultCnt].battle_bonus_point;
		
		mWidgetCtrl.setLabel("label_total_bonus_point", mTotalBattleBonusPoint);
		mWidgetCtrl.setLabel("label_total_bonus_point_w", mTotalBattleBonusPoint);
		
		// 飛んでいくアニメーションを再生
		if(get_bonus_point > 0)
		{
			totalBonusPointObj.animation.Play();
			
			while(totalBonusPointObj.animation.isPlaying)
			{
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(0.4f);
		}
		
		mPlayBattleResultCnt++;
		
		// When more entries remain, the out animation plays and the next entry is shown through
		// playStageResult on the "stage_result_out" message.
		if(mPlayBattleResultCnt < mRaceStageBattleResultTbl.Count)
		{
			stageResultObj.animation.Play("race_result1_stage_result_out");
		}
		else
		{
			// After the last entry, the drum roll is stopped, SE_51's asset bundle is unloaded and
			// the closing SE_52 is played.
			if(mIsPlayDrumRoll)
			{
				mIsPlayDrumRoll = false;
				
				if(SingletonMonoBehaviour<GameCtrl>.Instance.currentManager != null && SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase != null)
				{
					mLocalCtrlObj.name = "stopLoopSe";
					mLocalCtrlObj.strVal = "stopLoopSe";
					mLocalCtrlObj.intVal = (int)SoundDefine.SOUND_ID.SE_51;
					SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase.gameObject.SendMessage("receiver", mLocalCtrlObj.gameObject, SendMessageOptions.DontRequireReceiver);
				}
				
				string assetName = SoundDefine.getSoundName( SoundDefine.SOUND_ID.SE_51 );
				SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( assetName );
				
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_52);
			}

			yield return StartCoroutine(procCountUpCollectValue());

			updatePlayerView();

			// Resetting the index lets a later playStartRaceResult1 start again from the first
			// entry.
			mPlayBattleResultCnt = 0;
			// During the tutorial, this requests the next tutorial step. It moves on to main
			// animation 2 only when tutorialIdx is 94; otherwise the flow stops here.
			if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial == true)
			{
				mLocalCtrlObj.name = "forwardTutorial";
				mLocalCtrlObj.strVal = "forwardTutorial";
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase.gameObject.SendMessage("receiver", mLocalCtrlObj.gameObject, SendMessageOptions.DontRequireReceiver);
				if( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 94 )
				{
					playResult1Result2();
				}
			}
			else
			{
				playResult1Result2();
			}
		}
		
		yield break;
	}

	/// <summary>
	/// Starts the multiplier display at 1.0 and drains mTotalBattleBonusPoint in steps of up to
	/// 100, re-reading the multiplier for the running sum. For a total of 250, the running sums are
	/// 100, 200 and 250 and the label shows 150, 50 and 0. The "up" animation plays only when the
	/// value changes while points remain. At the end, mCorrectValue is shown, which was computed
	/// from the same sum.
	/// </summary>
	private IEnumerator procCountUpCollectValue()
	{
		float correctValue = 1.0f;
		mWidgetCtrl.setLabel("label_bonus_mag", string.Format("{0:F1}倍", correctValue));
		mWidgetCtrl.setLabel("label_bonus_mag_w", string.Format("{0:F1}倍", correctValue));
		battlePointDescriptionObj.animation.Play();
		battlePointResult1Obj.animation.Play("race_result1_battle_bonus_in");
		while(battlePointResult1Obj.animation.isPlaying)
		{
			yield return null;
		}

		int totalBonusPoint = mTotalBattleBonusPoint;
		
		// ポイント数を計算するよう.
		int workTotalBonusPoint = 0;
		bool isSkip = false;
		while(totalBonusPoint > 0)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				// Once any touch is seen, isSkip stays true, so the remaining steps run in the
				// same frame.
				isSkip = true;
			}
			
			int addPoint = (totalBonusPoint < 100) ? totalBonusPoint : 100;
			totalBonusPoint -= addPoint;
			workTotalBonusPoint += addPoint;
			
			mWidgetCtrl.setLabel("label_total_bonus_point", totalBonusPoint);
			
			// 補正値を取得します。
			float nowCorrectValue = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBattleBonusCorrectValueAll.getCorrectValue( workTotalBonusPoint ) / 10000f;
			if(correctValue != nowCorrectValue)
			{
				correctValue = nowCorrectValue;
				mWidgetCtrl.setLabel("label_bonus_mag", string.Format("{0:F1}倍", correctValue));
				mWidgetCtrl.setLabel("label_bonus_mag_w", string.Format("{0:F1}倍", correctValue));
				if(totalBonusPoint != 0)
				{
					battlePointResult1Obj.animation.Play("race_result1_battle_bonus_up");
				}
			}
			
			if(isSkip == false)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		mWidgetCtrl.setLabel("label_bonus_mag", string.Format("{0:F1}倍", mCorrectValue));
		mWidgetCtrl.setLabel("label_bonus_mag_w", string.Format("{0:F1}倍", mCorrectValue));
		mWidgetCtrl.setLabel("label_bonus_mag2", string.Format("{0:F1}倍", mCorrectValue));
		mWidgetCtrl.setLabel("label_bonus_mag2_w", string.Format("{0:F1}倍", mCorrectValue));
		battlePointResult1Obj.animation.Play("race_result1_battle_bonus_up_last");
		while(battlePointResult1Obj.animation.isPlaying)
		{
			yield return null;
		}
		
		yield break;
	}

	// 以下こっからアニメーションと繋がるコード
	private void playResult1FadeIn()
	{
		result1Obj.animation.Play("race_result1_fadein_result1");
	}
	
	private void playResult1ForceIn()
	{
		result1Obj.animation.Play("race_result1_forcein_result1");
	}
	
	private void playResult1FadeOut()
	{
		result1Obj.animation.Play("race_result1_fadeout_result1");
	}
	
	private void playResult3FadeIn()
	{
		result3Obj.animation.Play("race_result1_fadein_result3");
	}
	
	private void playResult3FadeOut()
	{
		result3Obj.animation.Play("race_result1_fadeout_result3");
	}

	/// <summary>
	/// Handles the string messages. "open_window" picks the event result (main animation 3) or the
	/// battle result (main animation 1) by isEvent.
	/// </summary>
	private void onRecieveMessage(string message)
	{
		if("open_window".Equals(message))
		{
			if(isEvent)
			{
				playMainAnimation(MAIN_ANM_IDX_EVENT_RESULT);
			}
			else
			{
				playMainAnimation(MAIN_ANM_IDX_BATTLE_RESULT);
			}
		}
		// 以外だけどウィンドウを閉じるイベント
		else if("close_window".Equals(message))
		{
			// 異常発生メモ：毎回、バトルボーナスとステージ１位総獲得量の飛ぶ位置が違っていた。
			// ウィンドウを閉じるのに呼ばれるこのコマンドが他にも呼ばれていて、その際に飛ぶ位置を初期化してしまっているのが原因
			// レース演出の初期化を行う位置を、playStartRaceResult1()に変更し、
			// UI調整を行った。
			raceClearEffObj.transform.localPosition =  Vector3.up * AspectUtility.screenHeight * 2;
			
			playAnimationFinish();
		}
		else if("stage_result_in".Equals(message))
		{
			StartCoroutine(procCountUpBattleBonusPoint());
		}
		else if("stage_result_out".Equals(message))
		{
			playStageResult();
		}
		else if("next_bt_in".Equals(message))
		{
			// Moves the Next button from its off-screen park to y = -300.
			nextBtObj.transform.localPosition = Vector3.up * -300;

			// チュートリアル
			if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial == true
			   && SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial == true)
			{
				mLocalCtrlObj.name = "forwardTutorial";
				mLocalCtrlObj.strVal = "forwardTutorial";
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase.gameObject.SendMessage("receiver", mLocalCtrlObj.gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	//子供
	private void playPlayerLevelUp()
	{
		StartCoroutine(procPlayerLevelUp());
	}
	
	/// <summary>
	/// Moves addMoney, then addBonusMoney, into nowMoney in steps of up to 100, capping nowMoney at
	/// 99999999. For example, addMoney 250 takes three steps: 100, 100 and 50.
	/// </summary>
	private IEnumerator procAddMoney()
	{
		bool isSkip = false;
		
		while(addMoney > 0)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				isSkip = true;
			}
			
			int add = (addMoney < 100) ? addMoney : 100;
			addMoney -= add;
			nowMoney += add;
			if(nowMoney >= 99999999 )
			{
				nowMoney = 99999999;
			}
			updatePlayerView();
			if(isSkip == false)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		// スキップされた場合一回掛かる遅延
		isSkip = false;
		
		while(addBonusMoney > 0)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				isSkip = true;
			}
			
			int add = (addBonusMoney < 100) ? addBonusMoney : 100;
			addBonusMoney -= add;
			nowMoney += add;
			if(nowMoney >= 99999999 )
			{
				nowMoney = 99999999;
			}
			updatePlayerView();
			if(isSkip == false)
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

	/// <summary>
	/// Runs after the money count. Each iteration moves one exp point, first from addExp and then
	/// from addBonusExp. Below the level cap, the level goes up when nowExp reaches getExp(nowLevel
	/// + 1), so getExp is used as a cumulative threshold. At the cap, nowExp is pinned to that
	/// level's threshold.
	/// </summary>
	private IEnumerator procPlayerLevelUp()
	{
		yield return StartCoroutine(procAddMoney());

		// 上限レベルの取得
		int level_max = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getMaxLevel();
		bool isSkip = false;
		// -1 means no exp sound was started, so there is nothing to stop afterwards.
		int track_idx = -1;
		
		if(addExp > 0 || addBonusExp > 0)
		{
			track_idx = SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_26);
		}
		
		GameObject guageFlash = Util.findChildRecursion(mWidgetCtrl.getSlider("slider_exp_gauge").gameObject.transform, "ForwardFlash");
		
		while(addExp > 0 || addBonusExp > 0)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				isSkip = true;
			}
			
			// レベル処理だけここに
			if(nowLevel < level_max)
			{
				int next_exp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(nowLevel + 1);
				
				nowExp++;
				
				// 次経験値超えていたらレベルアップ
				if(nowExp >= next_exp)
				{
					// When skipping, levels still go up but the sound, animation and gauge flash
					// are left out.
					if(isSkip == false)
					{
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_55);
						
						levelUpObj.animation.Play();
						
						// バーを光らせることに今はする
						TweenAlpha guageTA = TweenAlpha.Begin(guageFlash, 0.1f, 1.0f);
						guageTA.method = UITweener.Method.EaseIn;
						guageTA.Play(true);
						
						while(levelUpObj.animation.isPlaying)
						{
							yield return null;
						}
						
						TweenAlpha.Begin(guageFlash, 0.0f, 0.0f);
					}
					nowLevel++;
				}
			}
			else
			{
				nowExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(level_max);
			}
			
			// 少なくなった経験値を消していく
			if(addExp > 0)
			{
				addExp--;
			}
			else
			{
				addBonusExp--;
			}

			updatePlayerView();
			
			if(isSkip == false)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		// 経験値加算のSEがまだ鳴っていたら止める
		if(track_idx != -1)
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.stopSound(track_idx);
			track_idx = -1;
		}

		// The Next button's entry animation plays only after every counter has been drained.
		nextBtInObj.animation.Play();

	}

	/// <summary>
	/// Hides the result panels and the Next button, then plays the window-close animation.
	/// </summary>
	private void touchNext(GameObject obj)
	{
		SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
		
		NGUITools.SetActive(result1Obj, false);
		NGUITools.SetActive(result2Obj, false);
		NGUITools.SetActive(nextBtObj, false);
		windowObj.animation.Play("race_result1_close_window");
	}
	//孫
	private void playResult3()
	{
		// ウィンドウ自体は開いておく
		StartCoroutine(procResult3());
	}
	
	/// <summary>
	/// Counts the overtake number from 0 to takeoverNum - 1 at one per frame, then the event score
	/// one point per frame. A touch ends either loop early, and the final value is always written
	/// afterwards. It then swaps result3 out for result1 and plays main animation 1.
	/// </summary>
	private IEnumerator procResult3()
	{
		GameObject totalObj = Util.findChildRecursion(gameObject.transform, "total");
		GameObject totalScoreObj = Util.findChildRecursion(gameObject.transform, "total_score");

		// 0人抜きの表示から入場する演出にする
		mWidgetCtrl.setLabel("label_overtake_num", "0人抜き!");
		
		// 入場する
		totalObj.animation.Play("race_result3_total_in");
		
		while(totalObj.animation.isPlaying)
		{
			yield return null;
		}

		int num = 0;
		bool isSkip = false;
		while(num < takeoverNum && isSkip == false)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				isSkip = true;
			}
			
			mWidgetCtrl.setLabel("label_overtake_num", string.Format("{0}人抜き!", num));
			num++;
			
			yield return new WaitForEndOfFrame();
		}
		
		mWidgetCtrl.setLabel("label_overtake_num", string.Format("{0}人抜き!", takeoverNum));
	
		// 一旦戻す
		totalObj.animation.Play("race_result3_total_scaup");
		
		while(totalObj.animation.isPlaying)
		{
			yield return null;
		}

		// トータルスコア再生
		totalScoreObj.animation.Play("race_result3_total_score_in");
		
		while(totalScoreObj.animation.isPlaying)
		{
			yield return null;
		}

		// 今回のスコアをパラパラ演出しながら足
		mWidgetCtrl.setLabel("label_total_score", eventTotalScore);
		
		int event_score = addEventScore;
		
		isSkip = false;
		while(event_score > 0 && isSkip == false)
		{
			// スキップ可能にしておく.
			if(Input.touchCount > 0)
			{
				isSkip = true;
			}
			
			// Shows the points added so far: with eventTotalScore 10 and addEventScore 1000,
			// successive frames show 10, 11, 12 and so on.
			mWidgetCtrl.setLabel("label_total_score", eventTotalScore + (addEventScore - event_score));
			event_score--;
			
			yield return new WaitForEndOfFrame();
		}
		
		mWidgetCtrl.setLabel("label_total_score", eventTotalScore + addEventScore);
		
		// 飛んでいく演出
		totalScoreObj.animation.Play("race_result3_total_score_scaup");
		
		while(totalScoreObj.animation.isPlaying)
		{
			yield return null;
		}

		// ちょっとだけ間をあけて、戻るイベント処理に
		yield return  new WaitForSeconds(1.0f);
		
		playResult3FadeOut();
		windowObj.animation.Play("race_result1_close_window_only");
		
		while(windowObj.animation.isPlaying)
		{
			yield return null;
		}
		
		playResult1FadeIn();
		windowObj.animation.Play("race_result1_open_window_only");
		
		while(windowObj.animation.isPlaying)
		{
			yield return null;
		}

		playMainAnimation(MAIN_ANM_IDX_BATTLE_RESULT);
	}

	// プレイヤーの数値を画面に反映
	private void updatePlayerView()
	{
		//! 次にレベルアップする経験値		
		int levelMax = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getMaxLevel();
		int nextExp = 0;
		int nowNextExp = 0;
		//最大レベルなら計算スキップ
		if(nowLevel < levelMax)
		{
			nowNextExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(nowLevel + 1) - SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(nowLevel);
			nextExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp(nowLevel + 1) - nowExp;
			mWidgetCtrl.setSlider("slider_exp_gauge", Mathf.Clamp01((float)(nowNextExp - nextExp)/ (float)nowNextExp));
		}
		else
		{
			mWidgetCtrl.setSlider("slider_exp_gauge", 1.0f);
		}
		
		// These labels show the amounts still to be added, so they fall to 0 as the coroutines
		// drain them.
		mWidgetCtrl.setLabel("label_money", addMoney);
		mWidgetCtrl.setLabel("label_exp", addExp);
		mWidgetCtrl.setLabel("label_bonus_money", addBonusMoney);
		mWidgetCtrl.setLabel("label_bonus_exp", addBonusExp);
		
		mWidgetCtrl.setLabel("label_next_exp", string.Format("あと{0}exp", nextExp));
		mWidgetCtrl.setLabel("label_level", nowLevel);
		
		mWidgetCtrl.setLabel("label_total_money", nowMoney);
	}

	/// <summary>
	/// Stops every clip on this object before playing "race_result1_{idx}", for example idx 2 →
	/// "race_result1_2".
	/// </summary>
	private void playMainAnimation(int idx)
	{
		gameObject.animation.Stop();
		string animName = string.Format(MAIN_ANIMATION_NAME_FORMAT, idx);
		gameObject.animation.Play( animName );
	}
	
	/// <summary>
	/// Looks up the clip state under the same name that playMainAnimation plays.
	/// </summary>
	private AnimationState getMainAnimationState(int idx)
	{
		string animName = string.Format(MAIN_ANIMATION_NAME_FORMAT, idx);
		return animation[ animName ];
	}
}
