/*
 * Runs the race scene. Start reads the current race id and the tutorial and event flags from
 * DataFrameCtrl, builds the player, enemy and boss data, counts the race's stages, and then brings
 * up the RACE phase behind a fade-in. Player data comes from the current deck plus the race
 * supporter's ace card, or in a tutorial from TutorialCtrl's deck item ids, and both paths end by
 * applying ace-skill effects. Stage and battle setup are public calls that must run in order:
 * InitStageData picks the stage row, rolls weather and builds battle and map data, then
 * InitBattleData fills map file names, enemy attack rates and any boss from the battle row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CruisingKng.Game;
using ex2D.UiTween;

public class RaceManager : BaseManager
{
	// 定数.
	public const int PLAYER_RACER_MAX = 6;	// プレイヤー側レーサー最大数.
	public const int GET_CARD_MAX = 99;		// 取得カード枚数最大.
	public const int STAGE_MAX_NUM = 5;		// ステージ最大数. 
	public const int BATTLE_MAX_NUM = 5;
	public const int STAMINA_MAX = 10;
	
	// ==============================
	public readonly static Dictionary<PHASE, string> PHASE_NAME = new Dictionary<PHASE, string>
	{
		{ PHASE.RACE, "RacePhase" },
		{ PHASE.STAGE_RESULT, "StageResultPhase" }
	};
	
	/// <summary>
	/// Only RACE and STAGE_RESULT have entries in PHASE_NAME, so looking up NONE, RACE_RESULT or
	/// MAX there throws KeyNotFoundException.
	/// </summary>
	public enum PHASE
	{
		NONE = 0,
		RACE,
		STAGE_RESULT,
		RACE_RESULT,
		
		MAX,
	}
	
	/// ステージ数.
	public int StageNum;
	/// バトル数.
	public int BattleNum;
	/// プレイヤーの現在の順位.
	public int PlayerRanking;
	/// 取得枚数.
	public int GetCardNum;

	/// コンティニューフラグ.
	public bool IsUseContinue;

	/// <summary>
	/// Start zeroes EventTotalOvertakeNum and EventOvertakeNumPrevBattle for each scene load.
	/// </summary>
	public int EventOvertakeNum;
	public int EventOvertakeNumPrevBattle;
	public int EventTotalOvertakeNum;
		
	// ==============================
	public override string PREFAB_PATH{
		get{
			return "Prefabs/Race";
		}
	}
	
	/// レースで使用する情報.
	public int RaceId { get; private set; }
	/// <summary>
	/// Set from the race master row's bgm_id in InitRaceData.
	/// </summary>
	public int RaceBgmId { get; private set; }
	
	/// ステージで使用する情報.
	public int StageIdx { get; private set; }
	/// <summary>
	/// Count of stage rows the stage master holds for RaceId, set in InitRaceData; InitStageData
	/// takes a 0-based index below it.
	/// </summary>
	public int StageNumMax { get; private set; }		// ステージ数.
	public int StageStartJingleId { get; private set; }	// ステージスタート時のジングルID.
	
	/// バトル数.
	public int BattleNumMax { get; private set; }
	/// INする順位.
	public int RankingNumMax { get; private set; }
	/// クリアランク.
	public int ClearRank { get; private set; }
	
	/// バトルデータ.
	public RaceBattleData BattleData { get; private set; }
	/// マップデータ.
	public RaceStageMapData StageMapData { get; private set; }
	
	/// プレイヤー情報.
	public RacePlayerData PlayerData { get; private set; }
	
	// アシストスキルの数.
	public int StageAssistNum{ get; private set; }

	/// 敵情報.
	public RaceEnemyData EnemyData { get; private set; }
	
	/// ボス情報.
	public RaceBossData BossData { get; private set; }

	/// リザルト情報.
	public RaceResultData ResultData { get; private set; }

	/// チュートリアルプレイ中フラグ.
	public bool IsPlayTutorial { get; private set; }

	/// イベントレースプレイ中フラグ.
	public bool IsPlayEventRace { get; private set; }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		// The footer banner is hidden first, then the footer object itself is deactivated below
		// along with the background and header.
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(false);
		
		base.Awake();

		// 共通ＵＩを消す.
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Xs the start.
	/// </summary>
	protected override IEnumerator Start()
	{
		// Waits for the base manager's start coroutine to finish before any race data is read.
		yield return StartCoroutine (base.Start ());
		
		this.RaceId = SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId;
		this.IsPlayTutorial = SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial;
		// A race counts as an event race when the race list phase's static currentRaceType is
		// EVENT.
		this.IsPlayEventRace = (RaceSelectRaceListBasePhase.currentRaceType == MstRace.RACE_TYPE.EVENT);
		// Stage, battle, card and event overtake counters start at zero for every scene load.
		this.StageNum = 0;
		this.BattleNum = 0;
		this.GetCardNum = 0;
		this.EventTotalOvertakeNum = 0;
		this.EventOvertakeNumPrevBattle = 0;

		// 各データを作成しておく.
		this.PlayerData = new RacePlayerData ();
		// These objects must exist before InitPlayerData or InitTutorialPlayerData, which write
		// into PlayerData's slots, and before InitStageData, which clears BossData flags.
		this.EnemyData = new RaceEnemyData ();
		this.BossData = new RaceBossData ();
		
		// プレイヤーデータの初期化.
		if (!this.IsPlayTutorial) {
			InitPlayerData ();
		} else {
			// チュートリアルの適用するチュートリアルインデックスを取得.
			switch (this.RaceId) {
			// Race 10001 selects tutorial index 9 and race 10002 index 64; any other tutorial race
			// leaves tutorialIdx as it is.
			case 10001:
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx = 9;
				break;
			case 10002:
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx = 64;
				break;
			}
			// In a tutorial the cards come from TutorialCtrl's deck item ids instead of the
			// player's deck.
			InitTutorialPlayerData();
		}
		
		// レース情報の初期化.
		InitRaceData ();
		
		this.ResultData = new RaceResultData ();
				
		// フェーズを初期化.
		initPhase (PHASE_NAME [PHASE.RACE]);
		
		// フェーズの初期化待ち.
		StartCoroutine (currentPhase.initPhase ());
		// Phase sequence: wait for initPhase to set isFinishInit, fade in and wait until the fader
		// reports open, then run startPhase and wait for its entry animation.
		while (currentPhase.isFinishInit == false) {
			yield return null;
		}
		
		// フェードインを開始.
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn ();
		
		// フェードアウトが完了するまで待機.
		while (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen == false) {
			yield return null;
		}
		
		// フェーズの初期化待ち.
		StartCoroutine (currentPhase.startPhase ());
		while (currentPhase.isFinishEntryAnime == false) {
			yield return null;
		}
	}

	/// <summary>
	/// レース情報の初期化.
	/// </summary>
	private void InitRaceData(){
		
		// The race master row is looked up by RaceId; only bgm_id is taken from it.
		MstRace mstRace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(this.RaceId);
		
		// BGMのID.
		this.RaceBgmId = mstRace.bgm_id;
		
		// ステージマスタ.
		this.StageNumMax = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(this.RaceId).Count;
	}
	
	/// <summary>
	/// ステージ情報の初期化.
	/// </summary>
	public void InitStageData(int stageNum){
		
		// stageNum is a 0-based index into the stage rows for RaceId, so it must be below
		// StageNumMax.
		MstRaceStage mstRaceStage = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(this.RaceId)[stageNum];
		
		// ステージマスタ.
		this.StageIdx = mstRaceStage.stage_idx;
		// ステージスタート時のジングル.
		this.StageStartJingleId = mstRaceStage.jingle_id;
		
		// Battle rows are keyed by race id and the stage_idx just read, so StageIdx must be set
		// first; InitBattleData repeats this lookup.
		List<MstRaceStageBattle> mstRaceStageBattleList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll
			(this.RaceId, this.StageIdx);
		
		this.BattleNumMax = mstRaceStageBattleList.Count;
		// 最大INする順位.
		this.RankingNumMax = mstRaceStage.entry_enemy_num;
		// クリア順位.
		this.ClearRank = mstRaceStage.clear_rank;
		// For example, join_num 4 gives StageAssistNum 3.
		this.StageAssistNum = mstRaceStage.join_num - 1;
		
		// On continue only SetContinueStatus runs, and the previous battle data, weather and map
		// stay. Otherwise the first stage (StageNum 0 or less) starts the player at RankingNumMax
		// / 2 with integer division, so 7 gives 3, while later stages keep the current ranking.
		if (this.IsUseContinue) {
			this.PlayerData.SetContinueStatus();
		} else {
			
			// ステージ1である時.
			if (this.StageNum <= 0) {
				// 初期順位.
				this.PlayerRanking = this.RankingNumMax / 2;
			}
			
			// バトルデータ.
			if (this.BattleData != null) {
				this.BattleData = null;
			}
			// A new RaceBattleData sized to BattleNumMax replaces the old one, and each
			// battle_type is copied in row order.
			this.BattleData = new RaceBattleData (this.BattleNumMax);
			
			for (int i = 0; i < mstRaceStageBattleList.Count; i++) {
				this.BattleData.g_BattleType[i] = (RaceBattleData.BATTLE_TYPE)mstRaceStageBattleList[i].battle_type;
			}
			
			// ステージの天気を決定する.
			int sunnyRate = mstRaceStage.sunny_rate;
			int rainRate = mstRaceStage.rain_rate;
			int strongWindRate = mstRaceStage.strong_wind_rate;
			// Weather is a weighted draw. Integer Random.Range excludes its upper bound, so with
			// rates 50, 30 and 20 the total is 100: values 0 to 49 give SUNNY, 50 to 79 give RAIN
			// and 80 to 99 give STRONG_WIND.
			int hitAllRate = sunnyRate + rainRate + strongWindRate;
			// If all three rates are 0, Range(0, 0) returns 0 and the draw falls through to
			// STRONG_WIND.
			int weatherRandValue = UnityEngine.Random.Range (0, hitAllRate);
			
			if (weatherRandValue < sunnyRate) {
				this.BattleData.g_WeatherType = RaceBattleData.WEATHER_TYPE.SUNNY;
			} else if (weatherRandValue < (sunnyRate + rainRate)) {
				this.BattleData.g_WeatherType = RaceBattleData.WEATHER_TYPE.RAIN;
			} else {
				this.BattleData.g_WeatherType = RaceBattleData.WEATHER_TYPE.STRONG_WIND;
			}
			
			// マップ.
			if (this.StageMapData != null) {
				this.StageMapData = null;
			}
			// The map data is built from the new BattleData after its battle types and weather are
			// set.
			this.StageMapData = new RaceStageMapData (this.BattleData);
		}
		
		// ボスのステージ中フラグをOFFにしておく.
		this.BossData.g_IsExist = false;
		// Both boss flags are cleared on every stage start, continue included, so each stage
		// starts with no boss present or knocked out.
		this.BossData.g_IsKnockOut = false;
	}

	/// <summary>
	/// バトルデータの初期化.
	/// </summary>
	public void InitBattleData(int battleNum){
		
		// battleNum is a 0-based index into the battle rows for RaceId and StageIdx; InitStageData
		// must have run first so that StageIdx, BattleData and StageMapData are set.
		MstRaceStageBattle mstRaceStageBattle = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll
			(this.RaceId, this.StageIdx)[battleNum];
		
		// Only RAIN weather changes file names: "_rain" is appended to the sky, background,
		// middle, near and goal names, so a sky name x becomes x_rain; the goal line name never
		// gets the suffix.
		string weatherFileNameOption = string.Empty;
		if (this.BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.RAIN) {
			weatherFileNameOption = "_rain";
		}
		
		// Sky.
		this.StageMapData.g_SkyFileName = mstRaceStageBattle.background4_filename + weatherFileNameOption;
		// BackGround.
		this.StageMapData.g_BackGroundFileName = mstRaceStageBattle.background1_filename + weatherFileNameOption;
		
		// MiddleGround.
		this.StageMapData.g_MiddleGroundFileName = mstRaceStageBattle.background2_filename + weatherFileNameOption;
		
		// NearGround.
		this.StageMapData.g_NearGroundFileName = mstRaceStageBattle.background3_filename + weatherFileNameOption;
		
		// ゴール.
		this.StageMapData.g_GoalFileName = mstRaceStageBattle.goal_filename + weatherFileNameOption;
		// ゴールライン.
		this.StageMapData.g_GoalLineFileName = mstRaceStageBattle.goal_line_filename;
		
		// 攻撃力.
		this.EnemyData.g_Attack = mstRaceStageBattle.attack;
		// 通常攻撃比率.
		this.EnemyData.g_LightAttackRate = mstRaceStageBattle.low_attack_rate;
		//中攻撃比率.
		this.EnemyData.g_MiddleAttackRate = mstRaceStageBattle.middle_attack_rate;
		//強攻撃比率.
		this.EnemyData.g_HeavyAttackRate = mstRaceStageBattle.high_attack_rate;
		
		// ボスのバトルの場合.
		if (this.BossData.g_IsExist == false && mstRaceStageBattle.boss_id > 0) {
			// A boss is loaded only when the row's boss_id is above 0 and g_IsExist is false;
			// InitStageData clears that flag at each stage.
			MstRaceStageBattleBoss mstRaceBattleBoss = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll.getData
				(mstRaceStageBattle.boss_id);
			this.BossData.g_BossId = mstRaceBattleBoss.boss_id;
			this.BossData.g_Name = mstRaceBattleBoss.enemy_name;
			this.BossData.g_Stamina = mstRaceBattleBoss.stamina;
			this.BossData.g_TeamType = mstRaceBattleBoss.team_type;
			this.BossData.g_RacerType = mstRaceBattleBoss.racer_type;
			this.BossData.g_Attack = mstRaceBattleBoss.attack;
			this.BossData.g_ExerciseSkillRate = mstRaceBattleBoss.skill_rate;
			this.BossData.g_SkillAttackUp = mstRaceBattleBoss.skill_attack_up;
			this.BossData.g_AppearRank = mstRaceStageBattle.boss_appear_rank;
			// The icon and name image keys are built by prefixing the boss row's filename.
			this.BossData.g_IconFileName = "images_boss_boss_card_s_" + mstRaceBattleBoss.filename;
			this.BossData.g_NameFileName = "images_boss_boss_bossname_" + mstRaceBattleBoss.filename;
		}
	}
	
	/// <summary>
	/// プレイヤーデータの初期化.
	/// </summary>
	public void InitPlayerData(){
		
		// Uses the deck at the player's current_deck_idx; its card_list must hold at least
		// PLAYER_RACER_MAX - 1 entries for the loop below.
		Deck currentDeck = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.current_deck_idx);
		
		MstItemCardAll mstItemCardAll = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll;
		
		// Covers every slot of g_CharaData: slots 0 to 4 copy a deck card and every later slot
		// copies the supporter's ace card. Stamina and max stamina both start at the card's
		// stamina.
		for (int i = 0; i < this.PlayerData.g_CharaData.Length; i++) {
			
			if (i < RaceManager.PLAYER_RACER_MAX - 1) {
				CardBag card = currentDeck.card_list[i].card;
				this.PlayerData.g_CharaData[i].g_CardId = card.item_id;
				this.PlayerData.g_CharaData[i].g_Attack = card.attack;
				this.PlayerData.g_CharaData[i].g_Stamina = card.stamina;
				this.PlayerData.g_CharaData[i].g_StaminaMax = card.stamina;
				
				//アシストスキルのレベル.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level = card.assist_skill_lv;
			} else {
				CardBase card = SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.ace_card;
				this.PlayerData.g_CharaData[i].g_CardId = card.item_id;
				this.PlayerData.g_CharaData[i].g_Attack = card.attack;
				this.PlayerData.g_CharaData[i].g_Stamina = card.stamina;
				this.PlayerData.g_CharaData[i].g_StaminaMax = card.stamina;
				
				//アシストスキルのレベル.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level = card.assist_skill_lv;
			}
			
			// Once the card is chosen, the item card master supplies character id, racer type and
			// team type, and the character master supplies the name.
			MstItemCard mstItemCard = mstItemCardAll.getData (this.PlayerData.g_CharaData[i].g_CardId);
			
			this.PlayerData.g_CharaData[i].g_CharaId = mstItemCard.char_id;
			this.PlayerData.g_CharaData[i].g_RacerType = mstItemCard.racer_type;
			this.PlayerData.g_CharaData[i].g_TeamType = mstItemCard.team_type;
			this.PlayerData.g_CharaData[i].g_TeamType = mstItemCard.team_type;
			
			// キャラ情報.
			MstChar mstChar = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharAll.getData (this.PlayerData.g_CharaData[i].g_CharaId);
			this.PlayerData.g_CharaData[i].g_Name = mstChar.char_name;
			//アシストスキルのデータ.
			this.PlayerData.g_CharaData[i].g_AssistSkillData.g_IsHave = mstItemCard.have_assist_skill;
			// Assist values depend on the card's level: getValue1 and getValue2 give effect size
			// and remaining battles at that level, and value3_min is cast to a target type.
			if(mstItemCard.have_assist_skill){
				MstSkillAssist mstSkillAssist = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAssistAll.getData(mstItemCard.assist_skill_id);
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_IsCanUseSkill = true;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_SkillEffectType = mstSkillAssist.skill_effect_type;
		
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_EffectSize = mstSkillAssist.getValue1(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
				//初期化時は残り回数=使用回数.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_RemainBattle = mstSkillAssist.getValue2(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
					
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_EffectTargetType = (MstSkillAce.TARGET_TYPE)mstSkillAssist.value3_min;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Name = mstSkillAssist.skill_name;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Descript = mstSkillAssist.getDescription(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
			
			}
			
			// 先頭か最後尾だっら.
			if (i == 0 || i == RaceManager.PLAYER_RACER_MAX - 1) {
				
				// Slot 0 fills the ace skill data and slot PLAYER_RACER_MAX - 1 the friend skill
				// data; index picks one of these two entries. Cards without an ace skill leave
				// their entry untouched.
				AceSkillData[] aceSkillData = new AceSkillData[]{
					this.PlayerData.g_AceSkillData,
					this.PlayerData.g_FreindSkillData,
				};
				
				int index = (i == 0) ? 0 : 1;
				
				if (mstItemCard.have_ace_skill) {
					MstSkillAce mstSkillAce = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(mstItemCard.ace_skill_id);
					aceSkillData[index].g_IsCanUseSkill = true;
					aceSkillData[index].g_SkillEffectType = mstSkillAce.skill_effect_type;
					// Unlike assist skills, ace skill values are read as fixed values with no
					// level.
					aceSkillData[index].g_EffectSize = mstSkillAce.value1;
					aceSkillData[index].g_RemainBattle = mstSkillAce.value2;
					aceSkillData[index].g_EffectTargetType = (MstSkillAce.TARGET_TYPE)mstSkillAce.value3;
				}
			}
		}
		
		// Applied once, after all slots and both ace skill entries are filled.
		this.PlayerData.ExerciseAceSkillEffect();
	}
	
	
	/// <summary>
	/// プレイヤーデータの初期化.
	/// </summary>
	public void InitTutorialPlayerData(){
		// Tutorial setup fills exactly PLAYER_RACER_MAX slots; a slot whose TutorialCtrl item id
		// is 0 or less takes the supporter's ace card instead.
		for (int i = 0; i < RaceManager.PLAYER_RACER_MAX; i++) {
			
			int itemId = SingletonMonoBehaviour<TutorialCtrl>.Instance.getDeckItemId(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player
			                                                                         .current_deck_idx, i);
			
			if (itemId > 0) {
				MstItemCard tutorialItemCard = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(itemId);
				
				// Tutorial cards take attack and stamina from the item card master, and their
				// assist skill level is fixed at 1.
				this.PlayerData.g_CharaData[i].g_CardId = itemId;
				this.PlayerData.g_CharaData[i].g_Attack = tutorialItemCard.attack;
				this.PlayerData.g_CharaData[i].g_Stamina = tutorialItemCard.stamina;
				this.PlayerData.g_CharaData[i].g_StaminaMax = tutorialItemCard.stamina;
				
				//アシストスキルのレベル.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level = 1;
			} else {
				CardBase card = SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.ace_card;
				this.PlayerData.g_CharaData[i].g_CardId = card.item_id;
				this.PlayerData.g_CharaData[i].g_Attack = card.attack;
				this.PlayerData.g_CharaData[i].g_Stamina = card.stamina;
				this.PlayerData.g_CharaData[i].g_StaminaMax = card.stamina;
				
				//アシストスキルのレベル.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level = card.assist_skill_lv;
			}

			MstItemCardAll mstItemCardAll = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll;
			// From here the steps match InitPlayerData: master lookups, assist skill at the slot's
			// level, and ace or friend skill for the first and last slots.
			MstItemCard mstItemCard = mstItemCardAll.getData (this.PlayerData.g_CharaData[i].g_CardId);
			
			this.PlayerData.g_CharaData[i].g_CharaId = mstItemCard.char_id;
			this.PlayerData.g_CharaData[i].g_RacerType = mstItemCard.racer_type;
			this.PlayerData.g_CharaData[i].g_TeamType = mstItemCard.team_type;
			this.PlayerData.g_CharaData[i].g_TeamType = mstItemCard.team_type;
			
			// キャラ情報.
			MstChar mstChar = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharAll.getData (this.PlayerData.g_CharaData[i].g_CharaId);
			this.PlayerData.g_CharaData[i].g_Name = mstChar.char_name;
			//アシストスキルのデータ.
			this.PlayerData.g_CharaData[i].g_AssistSkillData.g_IsHave = mstItemCard.have_assist_skill;
			if(mstItemCard.have_assist_skill){
				MstSkillAssist mstSkillAssist = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAssistAll.getData(mstItemCard.assist_skill_id);
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_IsCanUseSkill = true;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_SkillEffectType = mstSkillAssist.skill_effect_type;
				
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_EffectSize = mstSkillAssist.getValue1(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
				//初期化時は残り回数=使用回数.
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_RemainBattle = mstSkillAssist.getValue2(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
				
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_EffectTargetType = (MstSkillAce.TARGET_TYPE)mstSkillAssist.value3_min;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Name = mstSkillAssist.skill_name;
				this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Descript = mstSkillAssist.getDescription(this.PlayerData.g_CharaData[i].g_AssistSkillData.g_Level);
				
			}
			
			// 先頭か最後尾だっら.
			if (i == 0 || i == RaceManager.PLAYER_RACER_MAX - 1) {
				
				AceSkillData[] aceSkillData = new AceSkillData[]{
					this.PlayerData.g_AceSkillData,
					this.PlayerData.g_FreindSkillData,
				};
				
				int index = (i == 0) ? 0 : 1;
				
				if (mstItemCard.have_ace_skill) {
					MstSkillAce mstSkillAce = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(mstItemCard.ace_skill_id);
					aceSkillData[index].g_IsCanUseSkill = true;
					aceSkillData[index].g_SkillEffectType = mstSkillAce.skill_effect_type;
					aceSkillData[index].g_EffectSize = mstSkillAce.value1;
					aceSkillData[index].g_RemainBattle = mstSkillAce.value2;
					aceSkillData[index].g_EffectTargetType = (MstSkillAce.TARGET_TYPE)mstSkillAce.value3;
				}
			}
		}
		
		// Ace skill effects are applied after every slot is filled, as in InitPlayerData.
		this.PlayerData.ExerciseAceSkillEffect();
	}
}
