/*
 * Shows the details of one race: summary labels, up to five stage slots, and two rows of reward
 * card icons. initPhase finds the child objects once. startPhase reads the static userRace, fills
 * the labels, stages and rewards, waits for asset loading, then slides the panel and header in and
 * the footer out. exitPhase slides the panel and header out. The header back button reaches
 * receiver, which returns to the previous phase. userRace must be set before this phase starts;
 * the race list sets it when a race item is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ItemType = MstItem.ITEM_TYPE;

/// <summary>
/// レース選択レース情報フェーズ.
/// </summary>
public class RaceSelectRaceInfoPhase : BasePhase
{
	/// <summary>
	/// フェーズ名.
	/// </summary>
	public const string PHASE_NAME = "RaceSelectRaceInfoPhase";

	/// <summary>
	/// 選択したレース.
	/// </summary>
	public static UserRace userRace = null;

	/// <summary>
	/// These four objects are found in initPhase, and the update methods read them, so initPhase
	/// must run before any update call.
	/// </summary>
	GameObject mRewardObj; /// ノーマル報酬オブジェクト
	GameObject mRareRewardObj; /// レア報酬オブジェクト
	GameObject mStageInfoAllObj; /// ステージ情報全体オブジェクト
	GameObject mRaceLabelObj; /// レースラベルオブジェクト.

	/// <summary>
	/// フェーズ初期化.
	/// </summary>
	public override IEnumerator initPhase()
	{
		// UI構築
		GameObject rewardAllObj = Util.findChildRecursion(gameObject.transform, "RewardAll");
		mRewardObj = Util.findChildRecursion(rewardAllObj.transform, "Reward");
		mRareRewardObj = Util.findChildRecursion(rewardAllObj.transform, "RareReward");
		mStageInfoAllObj = Util.findChildRecursion(gameObject.transform, "StageInfoAll");
		mRaceLabelObj = Util.findChildRecursion(gameObject.transform, "RaceLabel");
		// The label collection is scanned once here. updateRaceInfo later fetches the same
		// component and sets its labels by name.
		WidgetCollectionCtrl wctrl = mRaceLabelObj.GetComponent<WidgetCollectionCtrl>();
		wctrl.scanWidgets(mRaceLabelObj);

		isFinishInit = true;
		yield break;
	}
	
	/// <summary>
	/// フェーズ開始.
	/// </summary>
	public override IEnumerator startPhase()
	{
		// ヘッダ作成
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.RACE_SELECT);
		HeaderFrame header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame;
		// The back button calls receiver, and the string value given here is the one receiver
		// checks to go back.
		header.backButtonFunctionName = "receiver";
		header.backButtonStrValue = "HeaderFrame_EventButtonBack";

		// userRace is static and shared with the race list phase, which assigns it before
		// switching here. Each update method below reads it again.
		int race_id = userRace.race_id;
		updateRaceInfo(race_id);
		updateStageInfo(race_id);
		updateRewardAllInfo(race_id);

		// アイコンロード完了待ち.
		while(SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset())
		{
			yield return null;
		}

		// The slide-in starts only after the icon loads started by the update calls have finished,
		// so the panel doesn't appear with empty icons.
		UiSlideIn mainSlideIn = gameObject.GetComponentInChildren<UiSlideIn>();
		mainSlideIn.playIn();
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		// isFinishEntryAnime is set only after the panel, header and footer animations have all
		// stopped.
		while(mainSlideIn.isPlay ||
		      SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
		      SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		isFinishEntryAnime = true;
	}
	
	/// <summary>
	/// フェーズ終了.
	/// </summary>
	public override IEnumerator exitPhase()
	{
		UiSlideIn mainSlideIn = gameObject.GetComponentInChildren<UiSlideIn>();
		mainSlideIn.playOut();
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		while(mainSlideIn.isPlay || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		// exitPhase reports completion through the same isFinishEntryAnime flag that startPhase
		// uses.
		isFinishEntryAnime = true;
	}

	/// <summary>
	/// レース情報更新.
	/// </summary>
	public void updateRaceInfo(int race_id)
	{
		WidgetCollectionCtrl wctrl = mRaceLabelObj.GetComponent<WidgetCollectionCtrl>();
		// 現在のレース情報を更新.
		MstRace mst_race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(race_id);
		List<MstRaceStage> mst_race_stage_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(race_id);
		int stage_num = mst_race_stage_list.Count;
		int sprint_num;
		int high_mountain_num;
		// getRaceBattleNum returns the total battle count for the race and writes the sprint and
		// mountain counts to the out arguments.
		int race_battle_num = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBattleNum(race_id, out sprint_num, out high_mountain_num);
		wctrl.setLabel("label_stage_num", stage_num);
		wctrl.setLabel("label_race_point", mst_race.race_point);
		wctrl.setLabel("label_battle_num", race_battle_num);
		// The bracketed hex codes colour each part of the text, and [-] ends each colour.
		wctrl.setLabel("label_race_info", string.Format("[0066ff]スプリント{0}[-] [ff0000]山岳{1}[-]", sprint_num, high_mountain_num));
		// ヘッダのレース名を更新.
		HeaderFrame header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame;
		// This replaces the generic race-select caption set in startPhase with this race's name.
		header.setLabelCaption(mst_race.race_name);
	}

	/// <summary>
	/// ステージ情報更新.
	/// </summary>
	public void updateStageInfo(int race_id)
	{
		RaceSelectStageInfoAllItem stageInfoAll = mStageInfoAllObj.GetComponent<RaceSelectStageInfoAllItem>();
		List<MstRaceStage> mst_race_stage_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(race_id);
		int stage_num = mst_race_stage_list.Count;

		// 現在のレース情報を更新.
		for(int i=0; i<5; i++)
		{
			// There are always five slots. Stages past the list's count disable their slot, and
			// stages after the fifth are not shown. With 3 stages, slots 0–2 are filled and slots
			// 3–4 are disabled.
			if(i < stage_num)
			{
				MstRaceStage mst_race_stage = mst_race_stage_list[i];
				// This is the point total the user has earned from cleared battles in this stage,
				// looked up by stage index.
				int get_point = userRace.getStageClearBattlePoint(mst_race_stage.stage_idx);
				int sprint_num, high_mountain_num;
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceStageBattleNum(mst_race_stage.race_id, mst_race_stage.stage_idx, out sprint_num, out high_mountain_num);
				stageInfoAll.setStageInfo(i, mst_race_stage.stage_idx, get_point, sprint_num, high_mountain_num);
			}
			else
			{
				stageInfoAll.setStageInfoDisable(i);
			}
		}
	}

	/// <summary>
	/// 報酬情報更新.
	/// </summary>
	public void updateRewardAllInfo(int race_id)
	{
		updateRewardInfo(race_id);
		updateRareRewardInfo(race_id);
	}

	/// <summary>
	/// 報酬情報更新.
	/// </summary>
	void updateRewardInfo(int race_id)
	{
		List<MstRaceReward> mst_race_reward_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceRewardAll.getDataList(race_id);
		List<MstRaceBossReward> mst_race_boss_reward_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBossRewardAll.getDataList(race_id);
		RaceSelectReward reward = mRewardObj.GetComponent<RaceSelectReward>();

		// reward_num counts slots filled with acquired cards, and lock_num counts card rewards not
		// yet acquired. Rewards with item_id 0 or a non-card item are skipped and counted in
		// neither.
		int reward_num = 0;
		int lock_num = 0;
		foreach(MstRaceReward mst_race_reward in mst_race_reward_list)
		{
			// The loop stops once slots 0–4 have been filled.
			if(reward_num > 4) break;
			if(mst_race_reward.item_id == 0) continue;

			MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(mst_race_reward.item_id);
			if(mst_item.item_type != ItemType.CARD) continue;

			if(userRace.isGetReward(UserRace.REWARD_TYPE.NORMAL, mst_race_reward.reward_id))
			{
				reward.setIcon(reward_num, mst_item.filename_card_s);
				reward_num++;
			}
			else
			{
				lock_num++;
			}
		}
		// Boss rewards continue from the slot index and locked count left by the normal rewards,
		// so both lists share one row.
		foreach(MstRaceBossReward mst_race_boss_reward in mst_race_boss_reward_list)
		{
			if(reward_num > 4) break;
			if(mst_race_boss_reward.item_id == 0) continue;

			MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(mst_race_boss_reward.item_id);
			if(mst_item.item_type != ItemType.CARD) continue;

			if(userRace.isGetReward(UserRace.REWARD_TYPE.BOSS_NORMAL, mst_race_boss_reward.reward_id))
			{
				reward.setIcon(reward_num, mst_item.filename_card_s);
				reward_num++;
			}
			else
			{
				lock_num++;
			}
		}

		// Slots left below index 4 are padded. Each locked reward gets a placeholder image, and
		// the rest get an empty name. Example: 1 acquired and 2 locked gives slot 0 the card,
		// slots 1–2 the placeholder (lock_counter 0 and 1 are below 2), and slot 3 empty
		// (lock_counter 2).
		int lock_counter = 0;
		while(reward_num < 4)
		{
			if(lock_counter < lock_num)
			{
				reward.setIcon(reward_num, "images_card_s_noimg");
			}
			else
			{
				reward.setIcon(reward_num, string.Empty);
			}
			reward_num++;
			lock_counter++;
		}
	}

	/// <summary>
	/// レア報酬情報更新.
	/// </summary>
	void updateRareRewardInfo(int race_id)
	{
		// Rare rewards follow the same fill-then-pad scheme, using only the boss rare list and the
		// BOSS_RARE acquired check.
		List<MstRaceBossRareReward> mst_race_boss_rare_reward_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBossRareRewardAll.getDataList(race_id);
		RaceSelectReward rareReward = mRareRewardObj.GetComponent<RaceSelectReward>();
		
		int reward_num = 0;
		int lock_num = 0;
		foreach(MstRaceBossRareReward mst_race_reward in mst_race_boss_rare_reward_list)
		{
			if(reward_num > 4) break;
			if(mst_race_reward.item_id == 0) continue;
			
			MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(mst_race_reward.item_id);
			if(mst_item.item_type != ItemType.CARD) continue;
			
			if(userRace.isGetReward(UserRace.REWARD_TYPE.BOSS_RARE, mst_race_reward.reward_id))
			{
				rareReward.setIcon(reward_num, mst_item.filename_card_s);
				reward_num++;
			}
			else
			{
				lock_num++;
			}
		}
		
		int lock_counter = 0;
		while(reward_num < 4)
		{
			if(lock_counter < lock_num)
			{
				rareReward.setIcon(reward_num, "images_card_s_noimg");
			}
			else
			{
				rareReward.setIcon(reward_num, string.Empty);
			}
			reward_num++;
			lock_counter++;
		}
	}

	/// <summary>
	/// 外部コールバック.
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void receiver(GameObject obj)
	{
		// The base handler runs first, then only the header back button is handled here.
		base.receiver(obj);
		
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		if("HeaderFrame_EventButtonBack".Equals(ctrl.strVal))
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03); // サウンド
			HomeManager manager = (HomeManager)SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
			manager.backPhase(); // 1つ前のメニューに戻る
		}
	}
}
