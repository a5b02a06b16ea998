// Stand-in for the Unity player (the host): the race's prefab content (the Race scene's RacePhase, its effects and racers).
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		const string RACE_EFFECT = "Prefabs/Race/Effect/";
		const string RACE_TUTORIAL_EFFECT = "Prefabs/Race/TutorialEffect/";
		const string RACER = "Prefabs/Race/Racer/";

		// The race: RacePhase with the parts it, its battle components and its effects look up, get or bind; the buttons a player
		// taps (the battle start, the assist count's numbers, next) and the racer cards a player drags; blank clips with the events
		// that the race's states wait for (each from the code that receives it). No art.
		static void RegisterRace()
		{
			// RacePhase: the race's rule and battle components beside it (RacePhase.initPhase gets them), its panels and stage.
			GameObject race = Prefab("RacePhase", typeof(RacePhase), typeof(BattleRaceCtrl), typeof(BattleRaceTutorialCtrl), typeof(BattleManager),
				typeof(BattleRacerCtrl), typeof(PlayerStatusInfoCtrl), typeof(RaceTextureCache), typeof(BattleUIEffectCtrl), typeof(RaceInfoCtrl),
				typeof(BattleRaceEffectCtrl), typeof(BattleEffectManager), typeof(RacePlayerTalkCtrl));
			RacePhase phase = race.GetComponent<RacePhase>();
			phase.m_FadePanel = Child(race, "FadePanel", typeof(UIPanel));
			phase.m_GameInfoPanel = Child(race, "GameInfoPanel");
			phase.m_RacingStage = Child(race, "RacingStage", typeof(RaceStageSpeed), typeof(RaceStageZoom));
			phase.m_RacingPanel = Child(phase.m_RacingStage, "RacingPanel");
			phase.m_StageObj = RaceStage(Child(phase.m_RacingStage, "Stage", typeof(RaceStage)));
			phase.m_FrontEffectPanel = Child(race, "FrontEffectPanel");
			phase.m_UIBackEffectPanel = Child(race, "UIBackEffectPanel");
			phase.m_UIFrontEffectPanel = Child(race, "UIFrontEffectPanel");
			phase.m_SideFadePanel = Child(race, "SideFadePanel");
			// The stage info (race name, the racer moved along the stages: its tween's end starts the stage start's clip).
			RaceStageInfoUI stageInfo = Child(race, "RaceStageInfoPanel", typeof(RaceStageInfoUI)).GetComponent<RaceStageInfoUI>();
			phase.m_RaceStageInfoPanel = stageInfo.gameObject;
			stageInfo.m_RaceNameTextObj = Child(stageInfo.gameObject, "label_race_name", typeof(UILabel));
			stageInfo.m_StageDataUISetPos = Child(stageInfo.gameObject, "StageDataUISetPos");
			stageInfo.m_RacerObj = Child(stageInfo.gameObject, "Racer", typeof(TweenPosition));
			Tween(stageInfo.m_RacerObj.GetComponent<TweenPosition>(), stageInfo.gameObject, "OnEndMoveRacer");
			stageInfo.m_StageStartSetPos = Child(stageInfo.gameObject, "StageStartSetPos");
			stageInfo.m_StageResultSetPos = Child(stageInfo.gameObject, "StageResultSetPos");
			// The weather and dash effects that BattleRaceEffectCtrl and BattleEffectManager switch.
			BattleRaceEffectCtrl weather = race.GetComponent<BattleRaceEffectCtrl>();
			weather.m_DashLoopEffect = Child(race, "DashLoopEffect");
			weather.m_EnemyAttackBackEffect = Child(race, "EnemyAttackBackEffect");
			weather.m_RainEffect = Child(race, "RainEffect");
			weather.m_WindEffect = Child(race, "WindEffect");
			race.GetComponent<BattleEffectManager>().m_DashLoopEffect = weather.m_DashLoopEffect;
			// RaceInfoCtrl: the top board (got cards, the rank gauge, clear rank, retire button and its guard, the boss window).
			RaceInfoCtrl info = race.GetComponent<RaceInfoCtrl>();
			info.m_GameInfoPanelObj = Child(race, "GameInfoPanelUI", typeof(Animation));
			info.m_TopUI = Child(info.m_GameInfoPanelObj, "TopUI", typeof(TweenPosition));
			info.m_TopUI.GetComponent<TweenPosition>().enabled = false;
			info.m_GetCardNumText = Child(info.m_TopUI, "label_get_card_num", typeof(UILabel));
			info.m_PlayerIconObj = Child(info.m_TopUI, "PlayerIcon");
			info.m_RankGuageObj = Child(info.m_TopUI, "RankGuage");
			info.m_ClearRankTextObj = Child(info.m_TopUI, "label_clear_rank", typeof(UILabel));
			info.m_ClearRankObj = Centering(Child(info.m_TopUI, "ClearRank"), info.m_ClearRankTextObj);
			info.m_RetireButtonObj = Button(info.m_TopUI, "bt_retire", null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject;
			ToTarget(info.m_RetireButtonObj, race, "OnRetireButton");
			info.m_RetireButtonGuardObj = Child(info.m_TopUI, "RetireButtonGuard", typeof(BoxCollider));
			BossWindow boss = Child(info.m_TopUI, "BossWindow", typeof(BossWindow)).GetComponent<BossWindow>();
			info.m_BossWindowObj = boss.gameObject;
			boss.m_CharaIconSpriteObj = Child(boss.gameObject, "sprite_chara_icon", typeof(UISprite));
			boss.m_StaminaGuageIcon = Objects(boss.gameObject, "StaminaIcon", 10);
			boss.gameObject.SetActive(false);

			// PlayerStatusInfoCtrl: the racer status panel (the six racer cards, dragged onto the ace's and the assists' places; a
			// tap shows the racer's status: RacePhase.OnRacerInfoButton), the racer set panel with those places, and the status UI.
			PlayerStatusInfoCtrl status = race.GetComponent<PlayerStatusInfoCtrl>();
			status.m_RacerStatusPanel = Child(race, "RacerStatusPanel", typeof(Animation));
			status.m_RacerSetPanel = Child(race, "RacerSetPanel", typeof(Animation));
			status.m_AceRacerSetPos = Child(status.m_RacerSetPanel, "AceRacerPos", typeof(BoxCollider));
			status.m_AssistRacerSetPos = Child(status.m_RacerSetPanel, "AssistRacerPos", typeof(BoxCollider));
			status.m_AceRacerSetPos.collider.enabled = status.m_AssistRacerSetPos.collider.enabled = false;	// on in their pick
			status.m_AceRacerOverlayObj = Child(status.m_RacerSetPanel, "AceRacerOverlay");
			status.m_AssistRacerOverlayObj = Child(status.m_RacerSetPanel, "AssistRacerOverlay");
			status.m_SelectAceRacerCardObj = Child(status.m_RacerSetPanel, "SelectAceRacerCard", typeof(UISprite));
			status.m_SelectAssistRacerCardObj = Child(status.m_RacerSetPanel, "SelectAssistRacerCard", typeof(UISprite));
			status.m_AceRacerEffectSetPos = Child(status.m_RacerSetPanel, "AceRacerEffectSetPos");
			status.m_AssistRacerEffectSetPos = Child(status.m_RacerSetPanel, "AssistRacerEffectSetPos");
			status.m_TouchGuardObj = Child(race, "TouchGuard", typeof(BoxCollider));
			status.m_RacerSpriteObj = new GameObject[6];
			status.m_RacerDragObj = new GameObject[6];
			status.m_RacerDragGuardObj = new GameObject[6];
			status.m_RacerDragZeroStaminaOverlayObj = new GameObject[6];
			status.m_RacerDragSkillOverlayObj = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject slot = Child(status.m_RacerStatusPanel, "RacerSlot" + i);
				CtrlObject card = Button(slot, "RacerDrag" + i, null, CtrlObject.CALLBACK_TYPE.TARGET);
				card.intVal = i;
				card.gameObject.AddComponent<PlayerRacerDragCard>();
				card.gameObject.AddComponent<UIDragObject>();
				ToTarget(card.gameObject, race, "OnRacerInfoButton");
				status.m_RacerDragObj[i] = card.gameObject;
				status.m_RacerSpriteObj[i] = Child(card.gameObject, "sprite_chara", typeof(UISprite));
				card.gameObject.GetComponent<PlayerRacerDragCard>().m_SpriteObj = status.m_RacerSpriteObj[i];
				status.m_RacerDragGuardObj[i] = Child(slot, "RacerDragGuard", typeof(BoxCollider));
				status.m_RacerDragZeroStaminaOverlayObj[i] = Child(slot, "ZeroStaminaOverlay");
				status.m_RacerDragSkillOverlayObj[i] = Child(slot, "SkillOverlay");
			}
			CharaParameterInfoUI param = Child(race, "ParameterInfoUI", typeof(CharaParameterInfoUI)).GetComponent<CharaParameterInfoUI>();
			status.m_ParameterInfoUIObj = param.gameObject;
			param.m_CharaSpriteObj = Child(param.gameObject, "sprite_chara", typeof(UISprite));
			param.m_CharaNameTextObj = Child(param.gameObject, "label_chara_name", typeof(UILabel));
			param.m_AttackTextObj = Child(param.gameObject, "label_attack", typeof(UILabel));
			param.m_SkillNameTextObj = Child(param.gameObject, "label_skill_name", typeof(UILabel));
			param.m_SkillLevelCaptionObj = Child(param.gameObject, "SkillLevelCaption");
			param.m_SkillLevelTextObj = Child(param.gameObject, "label_skill_level", typeof(UILabel));
			param.m_SkillDescriptTextObj = Child(param.gameObject, "label_skill_descript", typeof(UILabel));
			param.m_StaminaIconObj = Array.ConvertAll(Objects(param.gameObject, "StaminaIcon", 10), Stamina);
			param.m_ZeroStaminaStateFxObj = Child(param.gameObject, "ZeroStaminaStateFx");
			param.m_SkillStateFxObj = Child(param.gameObject, "SkillStateFx");
			ToTarget(Button(param.gameObject, "bt_param_close", null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject, param.gameObject, "OnTouchScreen");
			AutoClip(param.gameObject, "chara_param_info_ui_enter", (0.5f, "OnEndEnterAnime", null));
			Clip(param.gameObject, "chara_param_info_ui_exit", (0.5f, "OnEndExitAnime", null));
			Resources.Register("Prefabs/Race/RacePhase", race);

			RegisterRaceEffects(RACE_EFFECT, false);
			RegisterRaceEffects(RACE_TUTORIAL_EFFECT, true);
			RegisterRacers();
		}

		// The stage under the racers: the enemies' and the player's set places, the goal's, and the background sprites it paints.
		static GameObject RaceStage(GameObject go)
		{
			RaceStage stage = go.GetComponent<RaceStage>();
			stage.m_UpperUpEnemySetPos = Place(go, "UpperUpEnemySetPos", 0f, 60f);
			stage.m_UpperDownEnemySetPos = Place(go, "UpperDownEnemySetPos", 0f, 20f);
			stage.m_LowerUpEnemySetPos = Place(go, "LowerUpEnemySetPos", 0f, -60f);
			stage.m_LowerDownEnemySetPos = Place(go, "LowerDownEnemySetPos", 0f, -100f);
			stage.m_PlayerSetPos = Place(go, "PlayerSetPos", 0f, -20f);
			stage.m_GoalSetPos = Place(go, "GoalSetPos", 500f, 0f);
			stage.m_SkySprite = new[] { Child(go, "sprite_sky", typeof(UISprite)) };
			stage.m_BackGroundSprite = new[] { Child(go, "sprite_background", typeof(UISprite)) };
			stage.m_MiddleGroundSprite = new[] { Child(go, "sprite_middleground", typeof(UISprite)) };
			stage.m_NearGroundSprite = new[] { Child(go, "sprite_nearground", typeof(UISprite)) };
			return go;
		}

		// The race's effects (RacePhase.CreateFrontEffect / CreateBackEffect / CreateSideFade, or the tutorial's CreateFrontTutorialEffect):
		// those that BattleUIEffectCtrl adds carry BattleUIEffect, which hands their clips' OnSendMessage on to it.
		static void RegisterRaceEffects(string path, bool tutorial)
		{
			// The boss's entry (loaded at the race's start, shown when a boss comes): its wait, then its exit, which moves the boss's
			// group on (BattleUIEffectCtrl.OnEndAnimeBossEnterEffect).
			GameObject bossEnter = Effect(path, tutorial ? "TutorialBossEnterEffect" : "BossEnterEffect", tutorial ? typeof(TutorialBossEnterEffect) : typeof(BossEnterEffect));
			BossEnterEffect be = bossEnter.GetComponent<BossEnterEffect>();
			be.m_MessageObj = Child(bossEnter, "label_message", typeof(UILabel));
			be.m_NameSpriteObj = Child(bossEnter, "sprite_name", typeof(UISprite));
			be.m_NameTextObj = Child(bossEnter, "label_name", typeof(UILabel));
			be.m_IconSpriteObj = Child(bossEnter, "sprite_icon", typeof(UISprite));
			if (tutorial) AutoClip(bossEnter, "boss_enter", (0.5f, "OnSetWaitTimer", 1f));	// the tutorial's is made, not Init'ed
			else Clip(bossEnter, "boss_enter", (0.5f, "OnSetWaitTimer", 1f));
			Clip(bossEnter, "boss_enter_out", (0.5f, "OnSendMessage", "OnEndAnimeBossEnterEffect"), (1f, tutorial ? "OnDelete" : "OnEndEffect", null));

			// The stage start: the clip its enter plays after the stage info's racer moved (StageStartEffect.OnEndEnterAnime: the
			// stage start ends 2 s later; the tutorial's hands on to its dialog).
			GameObject stageStart = Effect(path, tutorial ? "TutorialStageStartEffect" : "StageStartEffect", tutorial ? typeof(TutorialStageStartEffect) : typeof(StageStartEffect));
			StageStartEffect ss = stageStart.GetComponent<StageStartEffect>();
			ss.m_ClearRankText = Child(stageStart, "label_clear_rank", typeof(UILabel));
			ss.m_ClearRankObj = Centering(Child(stageStart, "ClearRank"), ss.m_ClearRankText);
			ss.m_StageNumSprite = Child(stageStart, "sprite_stage_num", typeof(UISprite));
			Clip(stageStart, "stage_start_enter", (0.5f, "OnEndEnterAnime", null));
			if (tutorial)
			{
				Clip(stageStart, "tutorial_stage_start_enter_until_stage_area");
				Clip(stageStart, "tutorial_stage_start_next_button_enter");
			}

			// The battle start: its fade in, its enter (the start button shown), the start button (BattleStartEffect.OnBattleStartButton)
			// and its exit, which ends the battle start.
			GameObject battleStart = Effect(path, tutorial ? "TutorialBattleStartEffect" : "BattleStartEffect", tutorial ? typeof(TutorialBattleStartEffect) : typeof(BattleStartEffect));
			BattleStartEffect bs = battleStart.GetComponent<BattleStartEffect>();
			bs.m_StageNumSprite = Child(battleStart, "sprite_stage_num", typeof(UISprite));
			bs.m_BattleNumText = Child(battleStart, "label_battle_num", typeof(UILabel));
			bs.m_CaptionSprite = Child(battleStart, "sprite_caption", typeof(UISprite));
			bs.m_BattleLevelUISetPos = Child(battleStart, "BattleLevelUISetPos", typeof(TweenPosition));
			bs.m_BattleLevelUISetPos.GetComponent<TweenPosition>().enabled = false;
			bs.m_FadeSprite = Child(battleStart, "sprite_fade", typeof(UISprite));
			bs.m_BattleStartBtnObj = Button(battleStart, "bt_battle_start", null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject;
			ToTarget(bs.m_BattleStartBtnObj, battleStart, "OnBattleStartButton").SetActive(false);
			Clip(battleStart, "battle_start_fade_in", (0.5f, "OnEndFadeIn", null));
			Clip(battleStart, "battle_start_enter", (0.5f, "OnEndEnterAnime", null));
			Clip(battleStart, "battle_start_exit", (0.5f, "OnEndExitAnime", null));

			// The assist count: a set of number buttons for each count of assists a stage allows (AssistNumSelectUI shows the set of
			// its stage: the buttons 1 to that count, AssistNumSelectUI.OnNumButton reads the number), its enter (the touch guard
			// off) and its exit, which hands the count on (BattleUIEffectCtrl.OnEndAnimeAssistNumSelectEffectExit).
			if (!tutorial)
			{
				GameObject assistNum = Effect(RACE_EFFECT, "AssistNumSelectEffect", typeof(AssistNumSelectUI));
				AssistNumSelectUI numbers = assistNum.GetComponent<AssistNumSelectUI>();
				numbers.m_ButtonSet = new GameObject[4];
				numbers.m_TutorialOverlay = new GameObject[4];
				for (int set = 0; set < 4; set++)
				{
					numbers.m_ButtonSet[set] = Child(assistNum, "ButtonSet" + (set + 1));
					numbers.m_ButtonSet[set].SetActive(false);
					for (int n = 1; n <= set + 1; n++)
						ToTarget(Button(numbers.m_ButtonSet[set], "bt_assist_num_" + n, null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject, assistNum, "OnNumButton")
							.GetComponent<CtrlObject>().intVal = n;
					numbers.m_TutorialOverlay[set] = Child(assistNum, "TutorialOverlay" + (set + 1));
					numbers.m_TutorialOverlay[set].SetActive(false);
				}
				numbers.m_TouchGuardObj = Child(assistNum, "TouchGuard", typeof(BoxCollider));
				AutoClip(assistNum, "assist_num_select_enter", (0.5f, "OnEndEnterAnime", null));
				Clip(assistNum, "assist_num_select_exit", (0.5f, "OnSendMessage", "OnEndAnimeAssistNumSelectEffectExit"));
			}

			// The racer gauge charge (the attack's start): its white overlay's tween (its end: OnEndWhiteOverlay) and its exit, which
			// ends the attack's start (BattleUIEffectCtrl.OnEndAnimePlayerAttackStartEffect); the stamina icons it lays out.
			GameObject charge = Effect(path, tutorial ? "TutorialRacerGuageChage" : "RacerGuageChage", tutorial ? typeof(TutorialRacerGuageChargeEffect) : typeof(RacerGuageChargeEffect));
			RacerGuageChargeEffect rc = charge.GetComponent<RacerGuageChargeEffect>();
			rc.m_CharaSpriteObj = Child(charge, "sprite_chara", typeof(UISprite));
			rc.m_WhiteOverlayObj = Child(charge, "WhiteOverlay", typeof(UISprite), typeof(TweenAlpha));
			Tween(rc.m_WhiteOverlayObj.GetComponent<TweenAlpha>(), charge, "OnEndWhiteOverlay");
			rc.m_StaminaIconSetPos = Child(charge, "StaminaIconSetPos");
			AutoClip(charge, "racer_guage_charge_enter", (0.5f, "OnStartWhiteOverlay", null));
			Clip(charge, "racer_guage_charge_exit", (0.5f, "OnSendMessage", "OnEndAnimePlayerAttackStartEffect"));

			// The battle result: the rank (the ranking UI placed in it), its enters (OnEndRankingEnterAnime, then the bonus's and the
			// card's), the next button's slide (its end: the guard off) and the next button (BattleResultEffect.OnPushNextButton).
			GameObject result = Effect(path, tutorial ? "TutorialBattleResultEffect" : "BattleResultEffect", tutorial ? typeof(TutorialBattleResultEffect) : typeof(BattleResultEffect));
			BattleResultEffect br = result.GetComponent<BattleResultEffect>();
			br.m_RaceRankingUISetPos = Child(result, "RaceRankingUISetPos");
			br.m_BrinkEffectSetPos = Child(result, "BrinkEffectSetPos");
			br.m_ButtonObj = Button(result, "bt_next", null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject;
			ToTarget(br.m_ButtonObj, result, "OnPushNextButton").AddComponent<TweenPosition>();
			Tween(br.m_ButtonObj.GetComponent<TweenPosition>(), result, "OnEndNextButtonEnterAnime");
			br.m_ButtonGuardObj = Child(result, "ButtonGuard", typeof(BoxCollider));
			br.m_NextTextObj = Child(result, "label_next", typeof(UILabel));
			br.m_NextBattleTextObj = Child(result, "label_next_battle", typeof(UILabel));
			br.m_BonusPointObj = NumSprite(Child(result, "BonusPoint"), 4);
			br.m_BonusPointObj.SetActive(false);
			AutoClip(result, "battle_result_enter", (0.5f, "OnEndRankingEnterAnime", null));
			Clip(result, "battle_result_battle_bonus_enter", (0.5f, "OnEndBattleBonusEnterAnime", null));
			Clip(result, "battle_result_card_get", (0.5f, "OnEndCardGetAnime", null));

			// The stage result: clear rank and rank, the stage's pictures, its enter (OnEndEnterAnime), the clear's clip (the clear
			// effect made), the next button (StageResultEffect.OnNextButton: slid in when the clear effect has entered).
			GameObject stageResult = Effect(path, tutorial ? "TutorialStageResultEffect" : "StageResultEffect", tutorial ? typeof(TutorialStageResultEffect) : typeof(StageResultEffect));
			StageResultEffect sr = stageResult.GetComponent<StageResultEffect>();
			sr.m_ClearRankText = Child(stageResult, "label_clear_rank", typeof(UILabel));
			sr.m_ClearRankObj = Centering(Child(stageResult, "ClearRank"), sr.m_ClearRankText);
			sr.m_RankText = Child(stageResult, "label_rank", typeof(UILabel));
			sr.m_RankObj = Centering(Child(stageResult, "Rank"), sr.m_RankText);
			sr.m_StageSprite = Child(stageResult, "sprite_stage", typeof(UISprite));
			sr.m_StageSpriteSmall = Child(stageResult, "sprite_stage_small", typeof(UISprite));
			sr.m_ClearEffectSetPos = Child(stageResult, "ClearEffectSetPos");
			sr.m_GameOverEffectSetPos = Child(stageResult, "GameOverEffectSetPos");
			sr.m_NextButtonObj = Button(stageResult, "bt_stage_next", null, CtrlObject.CALLBACK_TYPE.TARGET).gameObject;
			ToTarget(sr.m_NextButtonObj, stageResult, "OnNextButton").AddComponent<TweenPosition>().enabled = false;
			sr.m_ButtonText = Child(sr.m_NextButtonObj, "label", typeof(UILabel));
			AutoClip(stageResult, "stage_result_enter", (0.5f, "OnEndEnterAnime", null));
			Clip(stageResult, "stage_result_clear", (0.5f, "OnCreateResultEffect", null));

			if (tutorial)
			{
				// The tutorial's own effects: the start cards and the gauges' overlays (no event).
				Effect(path, "EnemyAttackRankGuageOverlay");
				Effect(path, "AceAttackRankGuageOverlay");
				TutorialBattleStartCardEffect cards = Effect(path, "TutorialBattleStartCard", typeof(TutorialBattleStartCardEffect)).GetComponent<TutorialBattleStartCardEffect>();
				cards.m_RacerSpriteObj = Objects(cards.gameObject, "sprite_racer", 6, typeof(UISprite));
				return;
			}

			// The enemies' attack (its end starts it: OnEndAnimeEnemyAttackEffect / OnEndAnimeEnemyAttackStrongEffect) and the
			// player's (OnEndAnimePlayerAttackEffect).
			AutoClip(Effect(path, "EnemyAttackStartEffect"), "enemy_attack_start", (0.5f, "OnSendMessage", "OnEndAnimeEnemyAttackEffect"));
			GameObject strong = Effect(path, "EnemyAttackStartStrongEffect");
			AutoClip(strong, "enemy_attack_start_strong", (0.5f, "OnSendMessage", "OnEndAnimeEnemyAttackStrongEffect"));
			Clip(strong, "enemy_attack_start_strong_roop");
			AutoClip(Effect(path, "PlayerAttackStartEffect"), "player_attack_start", (0.5f, "OnSendMessage", "OnEndAnimePlayerAttackEffect"));
			// The ace's and the assists' pick (the text that says which assist).
			Effect(path, "AceSelectEffect");
			GameObject pick = Effect(path, "AssistSelectEffect", typeof(RacerSelectEffect));
			pick.GetComponent<RacerSelectEffect>().m_TextObj = Child(pick, "label_num", typeof(UILabel));
			// The ranking shown while racers pass (its slide out: OnEndExitAnime), and the ranking UIs it and the battle result use.
			GameObject ranking = Effect(path, "RaceRankingEffect", typeof(RaceRankingEffect), typeof(TweenPosition));
			Tween(ranking.GetComponent<TweenPosition>(), ranking, null);
			ranking.GetComponent<RaceRankingEffect>().m_RankingUIObj = RankingUI(Child(ranking, "RaceRankingUI"));
			ranking.GetComponent<RaceRankingEffect>().m_TotalOvertakeNumTextObj = Child(ranking, "label_total_overtake_num", typeof(UILabel));
			RankingUI(Effect(path, "RaceRankingUI"));
			RankingUI(Effect(path, "RaceRankingPassUI"));
			Effect(path, "BrinkRankEffect");
			Effect(path, "PlayerRacerExclamation");
			// The battle level map of the battle start: one a stage's battle count, a flat and a hill level each.
			for (int n = 1; n <= 5; n++)
			{
				BattleLevelUI levels = Effect(path, BattleLevelUI.PREFAB_NAME + n, typeof(BattleLevelUI)).GetComponent<BattleLevelUI>();
				levels.m_BattleLevelDataSetPos = Objects(levels.gameObject, "BattleLevelDataSetPos", n);
				levels.m_NextStageSprite = Child(levels.gameObject, "sprite_next_stage", typeof(UISprite));
			}
			for (int level = 1; level <= 10; level++)
				foreach (string map in new[] { "BattleLevelFlat_", "BattleLevelHill_" })
				{
					BattleLevelData data = Effect(path, map + level, typeof(BattleLevelData)).GetComponent<BattleLevelData>();
					data.m_LevelSprite = Child(data.gameObject, "sprite_level", typeof(UISprite));
					data.m_LevelOverlaySprite = Child(data.gameObject, "sprite_level_overlay", typeof(UISprite), typeof(TweenAlpha));
					data.m_LevelOverlaySprite.GetComponent<TweenAlpha>().enabled = false;
					data.m_StartPointPos = Child(data.gameObject, "StartPointPos");
					data.m_CenterPointPos = Child(data.gameObject, "CenterPointPos");
					data.m_GoalPointPos = Child(data.gameObject, "GoalPointPos");
					data.m_IconObj = Child(data.gameObject, "Icon");
					data.m_FlagObj = Child(data.gameObject, "Flag");
					data.m_PointSprite = Child(data.gameObject, "sprite_point", typeof(UISprite));
					data.m_PointOverlaySprite = Child(data.gameObject, "sprite_point_overlay", typeof(UISprite));
					data.m_FlagSprite = Child(data.m_FlagObj, "sprite_flag", typeof(UISprite));
					data.m_FlagFxSprite = Child(data.m_FlagObj, "sprite_flag_fx", typeof(UISprite));
					data.m_BattleNumSprite = Child(data.gameObject, "sprite_battle_num", typeof(UISprite));
					data.m_RankText = Child(data.gameObject, "label_rank", typeof(UILabel));
				}
			// The stage map of the stage info: one a race's stage count.
			for (int n = 1; n <= 5; n++)
			{
				StageDataUI stages = Effect(path, "StageData_" + n, typeof(StageDataUI)).GetComponent<StageDataUI>();
				stages.m_SetPos = Objects(stages.gameObject, "SetPos", n);
				stages.m_StageInfoPanelSpriteObj = Objects(stages.gameObject, "sprite_stage_info", n, typeof(UISprite));
				stages.m_OverlaySpriteObj = Objects(stages.gameObject, "sprite_overlay", n, typeof(UISprite));
				stages.m_BlackOverlaySpriteObj = Objects(stages.gameObject, "sprite_black_overlay", n, typeof(UISprite), typeof(TweenAlpha));
				foreach (GameObject black in stages.m_BlackOverlaySpriteObj) black.GetComponent<TweenAlpha>().enabled = false;
				stages.m_WhiteOverlaySpriteObj = Objects(stages.gameObject, "sprite_white_overlay", n, typeof(UISprite));
			}
			// The attack's gauge (a bar a unit) and the charge lights (by ace or assist, map and stamina).
			GameObject gauge = Effect(path, "RacerRunGuage", typeof(RacerRunGuage));
			gauge.GetComponent<RacerRunGuage>().m_GuageSetPos = Child(gauge, "GuageSetPos");
			GameObject bar = Effect(path, "RacerRunGuageBar", typeof(RacerRunGuageBar));
			bar.GetComponent<RacerRunGuageBar>().m_BarSpriteObj = Child(bar, "sprite_bar", typeof(UISprite));
			foreach (string who in new[] { "Ace", "Assist" })
				foreach (string map in new[] { "Flat_", "Hill_" })
					for (int stamina = 1; stamina <= RaceManager.STAMINA_MAX; stamina++) Effect(path, "GuageCharge" + who + map + stamina);
			Stamina(Effect(path, "StaminaIcon", typeof(StaminaIcon)));
			// The stamina gauge over a boss (a back effect).
			StaminaGuage bossStamina = Effect(path, "StaminaGuage", typeof(StaminaGuage)).GetComponent<StaminaGuage>();
			bossStamina.m_IconObj = Array.ConvertAll(Objects(bossStamina.gameObject, "StaminaIcon", 10, typeof(StaminaIcon)), Stamina);
			// The assist skill (its clip's end: SkillEffect sends OnEndSkillEffect) and its description, the status up.
			GameObject skill = Effect(path, "SkillEffect", typeof(SkillEffect));
			skill.GetComponent<SkillEffect>().m_CharaSpriteObj = Child(skill, "sprite_chara", typeof(UISprite));
			skill.GetComponent<SkillEffect>().m_CharaOverlaySpriteObj = Child(skill, "sprite_chara_overlay", typeof(UISprite));
			AutoClip(skill, "skill_effect").length = 1.5f;
			GameObject descript = Effect(path, "SkillDescriptEffect", typeof(SkillDescriptEffect));
			descript.GetComponent<SkillDescriptEffect>().m_NameTextObj = Child(descript, "label_name", typeof(UILabel));
			descript.GetComponent<SkillDescriptEffect>().m_DescriptTextObj = Child(descript, "label_descript", typeof(UILabel));
			Clip(descript, "skill_descript_exit", (0.5f, "OnDelete", null));
			GameObject up = Effect(path, "AtkParamUpEffect", typeof(ParameterUpEffect));
			ParameterUpEffect pu = up.GetComponent<ParameterUpEffect>();
			pu.m_UnderParamObj = Child(up, "UnderParam");
			pu.m_OverArrowObj = Child(up, "sprite_over_arrow", typeof(UISprite));
			pu.m_OverParamTextObj = Child(up, "label_over_param", typeof(UILabel));
			pu.m_OverFooterTextObj = Child(up, "label_over_footer", typeof(UILabel));
			pu.m_UnderArrowObj = Child(pu.m_UnderParamObj, "sprite_under_arrow", typeof(UISprite));
			pu.m_UnderParamTextObj = Child(pu.m_UnderParamObj, "label_under_param", typeof(UILabel));
			pu.m_UnderFooterTextObj = Child(pu.m_UnderParamObj, "label_under_footer", typeof(UILabel));
			Effect(path, "AtkParamUpBrinkEffect");
			// The critical attack (its exit), the talk of two racers (its exit).
			GameObject critical = Effect(path, "CriticalAttackEffect", typeof(CriticalAttackEffect));
			Clip(critical, "critical_attack_wait");
			Clip(critical, "critical_attack_exit", (0.5f, "OnDelete", null));
			GameObject talk = Effect(path, "TalkMessageWindow", typeof(PlayerTalkMessageWindow));
			PlayerTalkMessageWindow tw = talk.GetComponent<PlayerTalkMessageWindow>();
			tw.m_UpPlayerSpriteObj = Child(talk, "sprite_up_player", typeof(UISprite));
			tw.m_DownPlayerSpriteObj = Child(talk, "sprite_down_player", typeof(UISprite));
			tw.m_UpPlayerNameTextObj = Child(talk, "label_up_player_name", typeof(UILabel));
			tw.m_DownPlayerNameTextObj = Child(talk, "label_down_player_name", typeof(UILabel));
			tw.m_UpPlayerMessageTextObj = Child(talk, "label_up_player_message", typeof(UILabel));
			tw.m_DownPlayerMessageTextObj = Child(talk, "label_down_player_message", typeof(UILabel));
			Clip(talk, "talk_message_exit", (0.5f, "OnDelete", null));
			// A card got: the light flying to the card count (its tween's end: OnEndMove), the card (BattleUIEffectCtrl.OnGetCard,
			// OnEndAnimeGetCard) and the rare card.
			GameObject light = Effect(path, "GetCardLightEffect", typeof(GetCardLightEffect));
			light.GetComponent<GetCardLightEffect>().m_LightEffectObj = Child(light, "LightEffect", typeof(TweenPosition));
			Tween(light.GetComponent<GetCardLightEffect>().m_LightEffectObj.GetComponent<TweenPosition>(), light, "OnEndMove");
			Clip(light, "get_card_light_end", (0.5f, "OnDelete", null));
			AutoClip(Effect(path, "GetCardEffect"), "get_card", (0.5f, "OnSendMessage", "OnGetCard"), (1f, "OnSendMessage", "OnEndAnimeGetCard"));
			Effect(path, "GetRareCardEffect");
			// The boss's lost message (its enter, then its exit: BattleUIEffectCtrl.OnEndExitAnimeBossMessageWindow), the passing
			// battles' messages (their exits).
			GameObject bossMessage = Effect(path, "BossMessageWindow", typeof(BossMessageWindow));
			BossMessageWindow bm = bossMessage.GetComponent<BossMessageWindow>();
			bm.m_MessageObj = Child(bossMessage, "label_message", typeof(UILabel));
			bm.m_NameTextObj = Child(bossMessage, "label_name", typeof(UILabel));
			bm.m_SpriteObj = Child(bossMessage, "sprite_boss", typeof(UISprite));
			AutoClip(bossMessage, "boss_message_window_enter", (0.5f, "OnEndEnterAnime", null));
			Clip(bossMessage, "boss_message_window_exit", (0.5f, "OnSendMessage", "OnEndExitAnimeBossMessageWindow"));
			GameObject overtake = Effect(path, "OvertakeBattleMessageWindow", typeof(OvertakeBattleMessageWindow));
			overtake.GetComponent<OvertakeBattleMessageWindow>().m_PlayerSpriteObj = Child(overtake, "sprite_player", typeof(UISprite));
			Clip(overtake, "overtake_battle_message_window_exit", (0.5f, "OnDelete", null));
			GameObject bossBattle = Effect(path, "BossBattleMessageWindow", typeof(BossBattleMessageWindow));
			BossBattleMessageWindow bb = bossBattle.GetComponent<BossBattleMessageWindow>();
			bb.m_PlayerSpriteObj = Child(bossBattle, "sprite_player", typeof(UISprite));
			bb.m_BossSpriteObj = Child(bossBattle, "sprite_boss", typeof(UISprite));
			bb.m_PlayerNameTextObj = Child(bossBattle, "label_player_name", typeof(UILabel));
			bb.m_BossNameTextObj = Child(bossBattle, "label_boss_name", typeof(UILabel));
			Clip(bossBattle, "boss_battle_message_exit", (0.5f, "OnDelete", null));
			// The side fade between battles (RaceStageEffect.EndFade ends the battle result's fade out, EndAnime removes it).
			AutoClip(Effect(path, "FadeOut", typeof(RaceStageEffect)), "fade_out", (0.5f, "EndFade", null), (1f, "EndAnime", null));
			// The stage's clear and game over effects (their enters: OnEndEnterAnimeStageClearEffect slides the next button in,
			// OnEndEnterAnimeStageGameOverEffect goes to the game over).
			GameObject clear = Effect(path, "StageRaceClearEffect");
			AutoClip(clear, "stage_clear_enter", (0.5f, "OnSendMessage", "OnEndEnterAnimeStageClearEffect"));
			Clip(clear, "stage_clear_wait");
			GameObject over = Effect(path, "StageRaceGameOverEffect");
			AutoClip(over, "stage_gameover_enter", (0.5f, "OnSendMessage", "OnEndEnterAnimeStageGameOverEffect"));
			Clip(over, "stage_gameover_wait");
			// The racers' dash and charge effects (back effects; the charge removes itself).
			foreach (string dash in new[] { "SprinterDashEffect", "ClimberDashEffect", "AllRounderDashEffect", "EnemyRacerDashEffect", "EnemyRacerSkillDashEffect" })
				Resources.Register(path + dash, Prefab(dash));
			GameObject racerCharge = Prefab("RacerCharge", typeof(RacerChargeEffect));
			AutoClip(racerCharge, "racer_charge", (0.5f, "OnEndAnime", null));
			Resources.Register(path + "RacerCharge", racerCharge);
		}

		// The racers (RacePhase.CreateRacer): a player's racer a team, an enemy's five looks, a boss a team, the groups they run in
		// and the goal and goal line. A racer's passing battle clips tell BattleRacerCtrl their steps (RacerBase.OnSendMesage).
		static void RegisterRacers()
		{
			for (int team = 0; team <= 3; team++)
			{
				GameObject player = Racer("PlayerRacer_" + team, typeof(PlayerRacer));
				foreach (string result in new[] { "win", "lose" })
				{
					string step = result == "win" ? "OnWinOvertakeBattle" : "OnSetSlowRoad";
					Clip(player, "playerracer_overtake_battle_" + result, (0.5f, "OnSendMesage", "OnCreateOvertakeBattleCutEffect"), (1f, "OnSendMesage", step),
						(1.5f, "OnSendMesage", "OnExitMesssageWindow"), (2f, "OnSendMesage", "OnEndOvertakeBattle"));
					Clip(player, "playerracer_overtake_boss_battle_" + result, (0.5f, "OnSendMesage", "OnCreateOvertakeBossBattleCutEffect"),
						(1f, "OnSendMesage", result == "win" ? "OnWinOvertakeBossBattle" : "OnSetSlowRoad"), (1.5f, "OnSendMesage", "OnExitBossMessageWindow"),
						(2f, "OnSendMesage", "OnEndOvertakeBattle"));
				}
				Resources.Register(RACER + "PlayerRacer_" + team, player);
				GameObject boss = Racer("BossRacer_" + team, typeof(EnemyRacer));
				EnemyClips(boss);
				Resources.Register(RACER + "BossRacer_" + team, boss);
			}
			for (int look = 1; look <= 5; look++)
			{
				GameObject enemy = Racer("EnemyRacer_" + look, typeof(EnemyRacer));
				EnemyClips(enemy);
				Resources.Register(RACER + "EnemyRacer_" + look, enemy);
			}
			// The player's racers waiting for the pick (six places under the group's parent, one racer space apart).
			GameObject idle = Group("SelectIdlePlayerGroup", 6);
			Clip(idle, "playerracer_select_idle");
			Resources.Register(RACER + "SelectIdlePlayerGroup", idle);
			// The boss's entry: its enter (BattleRacerCtrl.OnEnterBoss shows the boss's entry) and its exit, which ends the boss's
			// entry (BattleRacerCtrl.OnEndExitAnimeEnterBossGroup).
			GameObject enterBoss = Group("EnterBossGroup", 1);
			AutoClip(enterBoss, "enter_boss_in", (0.5f, "OnSendMessage", "OnEnterBoss"));
			Clip(enterBoss, "enter_boss_out", (0.5f, "OnSendMessage", "OnEndExitAnimeEnterBossGroup"));
			Resources.Register(RACER + "EnterBossGroup", enterBoss);
			foreach (string goal in new[] { "Goal", "GoalLine" })
			{
				GameObject go = Prefab(goal, typeof(Goal));
				go.GetComponent<Goal>().m_SpriteObj = Child(go, "sprite_goal", typeof(UISprite));
				Resources.Register(RACER + goal, go);
			}
		}

		// A racer: its sprite (the race camera's, with its run animations), the parent of its dash effect, its sweat and skill effects.
		static GameObject Racer(string name, Type racer)
		{
			GameObject go = Prefab(name, racer, typeof(Animation));
			RacerBase rb = go.GetComponent<RacerBase>();
			rb.m_SpriteObj = Child(go, "Sprite", typeof(exSprite), typeof(exSpriteAnimation));
			rb.m_ParentObj = Child(go, "Parent");
			rb.m_SweatEffectObj = Child(go, "SweatEffect");
			rb.m_SkillEffectObj = Child(go, "SkillEffect", typeof(exSprite));
			rb.m_NormalRunAnimeName = "run";
			rb.m_SprintRunAnimeName = "sprint";
			if (rb is EnemyRacer enemy) enemy.m_StaminaGuageSetPos = Child(go, "StaminaGuageSetPos");
			return go;
		}
		static void EnemyClips(GameObject enemy)
		{
			Clip(enemy, "enemyracer_idle");
			foreach (string clip in new[] { "enemyracer_overtake_battle_lose", "enemyracer_overtake_battle_win", "enemyracer_overtake_battle_win_last" }) Clip(enemy, clip);
		}

		// A group of racers: its places under the racers' parent, one racer space apart.
		static GameObject Group(string name, int places)
		{
			GameObject go = Prefab(name, typeof(RacerGroup), typeof(Animation));
			RacerGroup group = go.GetComponent<RacerGroup>();
			group.m_RacerParent = Child(go, "RacerParent");
			group.m_Racer = new GameObject[places];
			for (int i = 0; i < places; i++) group.m_Racer[i] = Place(group.m_RacerParent, "Racer" + i, -BattleRacerCtrl.RACER_SPACE * i, 0f);
			group.m_RacerList = new System.Collections.Generic.List<GameObject>();
			return go;
		}

		// A race effect prefab under its path: BattleUIEffect (which hands its clips' OnSendMessage to BattleUIEffectCtrl) and the
		// effect's own components.
		static GameObject Effect(string path, string name, params Type[] components)
		{
			GameObject go = Prefab(name, typeof(BattleUIEffect), typeof(Animation));
			foreach (Type t in components) go.AddComponent(t);
			Resources.Register(path + name, go);
			return go;
		}

		// The clip that the prefab plays by itself when it is made (the Animation's default clip, played automatically).
		static AnimationClip AutoClip(GameObject go, string name, params (float time, string method, object parameter)[] events)
		{
			AnimationClip clip = Clip(go, name, events);
			Animation anim = go.GetComponent<Animation>();
			anim.clip = clip;
			anim.playAutomatically = true;
			return clip;
		}

		// A tween set in the prefab (off until the code plays it) and the method its end calls on the receiver.
		static void Tween(UITweener tween, GameObject receiver, string method)
		{
			tween.enabled = false;
			tween.eventReceiver = receiver;
			tween.callWhenFinished = method;
		}

		// A button's sending set in the prefab: the method it sends to its target.
		static GameObject ToTarget(GameObject button, GameObject target, string method)
		{
			CtrlObject ctrl = button.GetComponent<CtrlObject>();
			ctrl.target = target;
			ctrl.functionName = method;
			return button;
		}

		static GameObject Place(GameObject parent, string name, float x, float y)
		{
			GameObject go = Child(parent, name);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}
		// A stamina icon: its icon that it shows or hides (and its decrease clip).
		static GameObject Stamina(GameObject go)
		{
			if (go.GetComponent<StaminaIcon>() == null) go.AddComponent<StaminaIcon>();
			go.GetComponent<StaminaIcon>().m_IconObj = Child(go, "sprite_icon", typeof(UISprite));
			Clip(go, "stamina_icon_decrease");
			return go;
		}
		// A text centred by RaceCenteringText: its labels.
		static GameObject Centering(GameObject go, params GameObject[] labels)
		{
			go.AddComponent<RaceCenteringText>().m_TextObj = labels;
			return go;
		}
		// A number drawn with sprites (RaceNumSprite): a sprite a digit.
		static GameObject NumSprite(GameObject go, int digits)
		{
			RaceNumSprite num = go.AddComponent<RaceNumSprite>();
			num.m_HeaderSpriteObj = new GameObject[0];
			num.m_FooterSpriteObj = new GameObject[0];
			num.m_NumSpriteObj = Objects(go, "sprite_num", digits, typeof(UISprite));
			return go;
		}
		// A ranking UI: the 1st-3rd sprite, the rank in 1 to 3 digits, the exclamation and the pass sprite with their places.
		static GameObject RankingUI(GameObject go)
		{
			RaceRankingUI ui = go.AddComponent<RaceRankingUI>();
			ui.m_SpecialRankSprite = Child(go, "sprite_special_rank", typeof(UISprite));
			ui.m_NormalRankObj = new GameObject[3];
			for (int i = 0; i < 3; i++) ui.m_NormalRankObj[i] = NumSprite(Child(go, "NormalRank" + i), i + 1);
			ui.m_ExclamationSprite = Child(go, "sprite_exclamation", typeof(UISprite));
			ui.m_ExclamationSetPos = Objects(go, "ExclamationSetPos", 3);
			ui.m_PassSprite = Child(go, "sprite_pass", typeof(UISprite));
			ui.m_PassSpriteSetPos = Objects(go, "PassSpriteSetPos", 3);
			return go;
		}
	}
}
