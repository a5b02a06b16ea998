/*
 * Runs the race phase as a frame-driven state machine. initPhase preloads card, boss and continue
 * item textures, and startPhase prepares the current stage and its background textures and picks
 * an entry state. Update then steps m_State through the stage intro, each battle's enemy attack,
 * optional boss entry and player attack, the battle and stage results, and finally the result
 * upload or the continue and purchase flow. Many states only wait: they are moved on by network or
 * asset callbacks, by receiver for dialog buttons, or by other components calling ChangeState,
 * BeginEnemyAttack, BeginPlayerAttack or EndFade. Progress and results live on the RaceManager
 * from GetRaceManager (StageNum, BattleNum, PlayerRanking, ResultData) and in the DataFrameCtrl
 * singleton. Update does nothing until startPhase sets isFinishEntryAnime, and CreateResultData
 * runs before RequestRaceResult so the totals it stores are in place for the upload.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// レースフェイズ.
/// </summary>
public class RacePhase : BasePhase {

	/// <summary>
	/// フェイズ名
	/// </summary>
	public const string PHASE_NAME = "RacePhase";

	/// <summary>
	/// 生成するダイアログのファイルパス
	/// </summary>
	private const string RETIRE_DIALOG_PREFAB_NAME		= "Prefabs/Race/Dialog/RetireDialog";
	/// <summary>
	/// Prefab paths passed to CommonUiDialogCtrl.registDialog. The ids returned are kept in
	/// m_RetireDialogId and m_ContinueDialogId, and each dialog is registered again only when its
	/// id is no longer registered.
	/// </summary>
	private const string CONTINUE_DIALOG_PREFAB_NAME	= "Prefabs/Race/Dialog/ContinueCheckDialog";

	/// <summary>
	/// Scene references assigned in the inspector. m_FadePanel is the full-screen cover whose
	/// UIPanel alpha the state machine ramps. The racing, effect and side-fade panels are the
	/// parents that CreateObject and CreateRacer attach new objects to.
	/// </summary>
	public GameObject m_FadePanel;
	public GameObject m_GameInfoPanel;
	public GameObject m_FrontEffectPanel;
	public GameObject m_RacingPanel;
	public GameObject m_RacingStage;
	public GameObject m_StageObj;
	public GameObject m_UIBackEffectPanel;
	public GameObject m_UIFrontEffectPanel;
	public GameObject m_RaceStageInfoPanel;
	public GameObject m_SideFadePanel;

	/// <summary>
	/// Race flow states stepped by Update. Most come as INIT, body and END: INIT does one-shot
	/// setup on a single frame, the body waits or animates, and END picks the next state. A body
	/// with an empty case waits for a callback, a dialog button in receiver, or an outside call to
	/// ChangeState or EndFade.
	/// </summary>
	public enum STATE {
		TUTORIAL_INIT,
		TUTORIAL,
		TUTORIAL_END,
		FADE_IN_INIT,
		FADE_IN,
		FADE_IN_END,
		CONTINUE_PLAY_FADE_IN_INIT,
		CONTINUE_PLAY_FADE_IN,
		CONTINUE_PLAY_FADE_IN_END,
		STAGE_START_EFFECT_INIT,
		STAGE_START_EFFECT,
		STAGE_START_EFFECT_END,
		STAGE_START_EFFECT_FADE_OUT_INIT,
		STAGE_START_EFFECT_FADE_OUT,
		STAGE_START_EFFECT_FADE_OUT_END,
		BATTLE_START_EFFECT_FADE_IN_INIT,
		BATTLE_START_EFFECT_FADE_IN,
		BATTLE_START_EFFECT_FADE_IN_END,
		BATTLE_START_EFFECT_INIT,
		BATTLE_START_EFFECT,
		BATTLE_START_EFFECT_END,
		ENEMY_ATTACK_START_EFFECT_INIT,
		ENEMY_ATTACK_START_EFFECT,
		ENEMY_ATTACK_START_EFFECT_END,
		ENEMY_ATTACK_INIT,
		ENEMY_ATTACK,
		ENEMY_ATTACK_END,
		BOSS_ENTER_INIT,
		BOSS_ENTER,
		BOSS_ENTER_END,
		PLAYER_ATTACK_START_EFFECT_INIT,
		PLAYER_ATTACK_START_EFFECT,
		PLAYER_ATTACK_START_EFFECT_END,
		PLAYER_ATTACK_INIT,
		PLAYER_ATTACK,
		PLAYER_ATTACK_END,
		BOSS_MESSAGE_INIT,
		BOSS_MESSAGE,
		BOSS_MESSAGE_END,
		BATTLE_RESULT_INIT,
		BATTLE_RESULT,
		BATTLE_RESULT_END,
		BATTLE_RESULT_FADE_OUT_INIT,
		BATTLE_RESULT_FADE_OUT,
		BATTLE_RESULT_FADE_OUT_END,
		STAGE_RESULT_FADE_IN_INIT,
		STAGE_RESULT_FADE_IN,
		STAGE_RESULT_FADE_IN_END,
		STAGE_RESULT_INIT,
		STAGE_RESULT,
		STAGE_RESULT_END,
		STAGE_RESULT_FADE_OUT_INIT,
		STAGE_RESULT_FADE_OUT,
		STAGE_RESULT_FADE_OUT_END,
		RESULT_CONNECT_INIT,
		RESULT_CONNECT,
		RESULT_CONNECT_END,
		GAME_OVER_INIT,
		GAME_OVER,
		GAME_OVER_END,
		CONTINUE_INIT,
		CONTINUE,
		CONTINUE_USE_TICKET,
		CONTINUE_USE_CHARGE,
		CONTINUE_CONNECT_WAIT,
		CONTINUE_PURCHASE_INIT,
		CONTINUE_PURCHASE_CHECK,
		CONTINUE_PURCHASE_CHECK_FAILED_INIT,
		CONTINUE_PURCHASE_COMFIRM_OUT_WAIT,
		CONTINUE_PURCHASE_CANCEL,
		CONTINUE_PURCHASE_CANCEL_END,
		CONTINUE_PURCHASE,
		CONTINUE_PURCHASE_WAIT,
		CONTINUE_PURCHASE_REQ_ERROR_INIT,
		CONTINUE_PURCHASE_REQ_ERROR_WAIT,
		CONTINUE_PURCHASE_REQ_CANCEL_WAIT,
		CONTINUE_PURCHASE_REQ_RETRY_INIT,
		CONTINUE_PURCHASE_REQ_RETRY_WAIT,
		CONTINUE_PURCHASE_NEXT_CONSUME,
		CONTINUE_CONSUME_WAIT,
		RETRY_INIT,
		RETRY,
		RETIRE_INIT,
		RETIRE,
		RETIRE_CANCEL_INIT,
		RETIRE_CANCEL,
		RETIRE_CANCEL_END,
		RETIRE_PROC_INIT,
		RETIRE_PROC,
		RETIRE_PROC_END,
	};

	/// <summary>
	/// Except for RacingStage and StageObj, which are inspector fields, these return components
	/// cached by initPhase and are null until it has run.
	/// </summary>
	public GameObject RacingStage { get { return m_RacingStage; } }
	public GameObject StageObj { get { return m_StageObj; } }
	public BattleManager BattleManager { get; private set; }
	public BattleEffectManager BattleEffectManager { get { return m_BattleEffectManager; } }
	/// <summary>
	/// Reports the stage-clear flag that STAGE_RESULT_FADE_IN_INIT computes and that initPhase
	/// resets to false.
	/// </summary>
	public bool IsClearBattle { get { return m_IsClearStage; } }
	public Camera RaceCamera { get; private set; }
	public RaceInfoCtrl RaceInfo { get; private set; }
	public PlayerStatusInfoCtrl PlayerStatusInfo { get; private set; }
	public BattleUIEffectCtrl BattleUIEffect { get; private set; }
	public BattleRaceEffectCtrl BattleRaceEffect { get { return m_BattleRaceEffectCtrl; } }
	public BattleRaceCtrl BattleRace { get { return m_BattleRaceCtrl; } }
	public BattleRacerCtrl BattleRacer { get { return m_BattleRacerCtrl; } }
	public RacePlayerTalkCtrl PlayerTalk { get { return m_PlayerTalkCtrl; } }
	public BattleRaceTutorialCtrl RaceTutorialCtrl { get; private set; }
	public RaceTextureCache TextureCache { get; private set; }

	private BattleEffectManager m_BattleEffectManager;
	private bool m_IsClearStage;
	/// <summary>
	/// Set by BeginEnemyAttack and BeginPlayerAttack. Each flag is cleared in its
	/// *_START_EFFECT_INIT state and polled by the wait state that follows, so a call made before
	/// that INIT frame is lost.
	/// </summary>
	private bool m_IsBeginEnemyAttack;
	private bool m_IsBeginPlayerAttack;
	private BattleRaceEffectCtrl m_BattleRaceEffectCtrl;
	private BattleRaceCtrl m_BattleRaceCtrl;
	private BattleRacerCtrl m_BattleRacerCtrl;
	private RacePlayerTalkCtrl m_PlayerTalkCtrl;
	/// <summary>
	/// Public flags written by other components during a battle. IsEnterBoss routes BOSS_ENTER_INIT
	/// to the boss entry. IsKnockOutBoss is cleared at BATTLE_START_EFFECT_INIT; it sends
	/// PLAYER_ATTACK_END to the boss message and picks the variant of the battle result effect.
	/// </summary>
	public bool IsEnterBoss;
	public bool IsKnockOutBoss;
	/// <summary>
	/// The retire and continue ids are kept so those dialogs can be reused. m_DialogId is
	/// overwritten by each transient OK, yes/no or frame window dialog of the purchase flow, and it
	/// is the id the purchase states wait on.
	/// </summary>
	private int m_RetireDialogId;
	private int m_ContinueDialogId;
	private int m_DialogId;
	/// <summary>
	/// m_State is read on every Update. m_NextState holds where CONTINUE_PURCHASE_COMFIRM_OUT_WAIT
	/// goes once the continue dialog has finished playing out.
	/// </summary>
	public STATE m_State;
	private STATE m_NextState;
	/// <summary>
	/// Countdown for GAME_OVER. It is set to 0.5 and reduced by Time.deltaTime, so the pause lasts
	/// about half a second before the continue dialog opens.
	/// </summary>
	private float m_Timer;
	/// <summary>
	/// Ticket goods chosen in CONTINUE_PURCHASE_COMFIRM_OUT_WAIT. Its product id is reused by the
	/// purchase check, the store purchase, the buy report, consumption and a retry.
	/// </summary>
	private InAppPurchaseCtrl.AvailableGoods m_PurchaseGoods;
	/// <summary>
	/// Server error caption and message saved by requestShopPurchaseCheck, so that
	/// CONTINUE_PURCHASE_CHECK_FAILED_INIT can show them after the frame window has closed.
	/// </summary>
	private string m_DialogTitleText;
	private string m_DialogBodyText;

	/// <summary>
	/// フェイズの初期化処理
	/// </summary>
	/// <returns>処理が終了するまで待機</returns>
	public override IEnumerator initPhase () {

		// Prepares the race once. It starts with an opaque fade panel and caches sibling
		// components. It then loads textures one asset bundle at a time (player cards, boss art,
		// continue item icons), yielding until each load finishes. Setting isFinishInit at the end
		// signals completion.
		GetRaceManager().BattleNum = 0;

		m_FadePanel.SetActive( true );
		m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
		m_State = STATE.FADE_IN_INIT;
		this.BattleManager = this.GetComponent<BattleManager>();
		m_BattleEffectManager = this.GetComponent<BattleEffectManager>();
		this.RaceInfo = this.GetComponent<RaceInfoCtrl>();
		this.PlayerStatusInfo = this.GetComponent<PlayerStatusInfoCtrl>();
		this.BattleUIEffect = this.GetComponent<BattleUIEffectCtrl>();
		m_BattleRaceEffectCtrl = this.GetComponent<BattleRaceEffectCtrl>();
		m_BattleRaceCtrl = this.GetComponent<BattleRaceCtrl>();
		m_BattleRacerCtrl = this.GetComponent<BattleRacerCtrl>();
		m_PlayerTalkCtrl = this.GetComponent<RacePlayerTalkCtrl>();
		this.TextureCache = this.GetComponent<RaceTextureCache>();
		this.RaceTutorialCtrl = this.GetComponent<BattleRaceTutorialCtrl>();

		this.BattleUIEffect.LoadEffect();

		// In the tutorial the retire button is hidden for the whole race.
		if( SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial == true ){
			RaceInfo.m_RetireButtonObj.SetActive( false );
		}

		// Finds the 2D UI root camera by name. startPhase and exitPhase later change the far clip
		// plane of this same camera.
		GameObject uiRootObj = GameObject.Find( "UI Root (2D)" );
		Camera camera = Util.findChildRecursion( uiRootObj.transform, "Camera" ).GetComponent<Camera>();
		RaceCamera = camera;

		m_IsClearStage = false;

		// The texture callback reads TextureCache.LoadType to decide where a loaded texture goes.
		// So the type is set before each batch, and every load is awaited before the next starts,
		// which keeps one request in flight. The six player slots, indices 0 to 5 of g_CharaData,
		// are loaded as small cards first and as large cards after.
		this.TextureCache.SetLoadType( RaceTextureCache.LOAD_TYPE.S_PLAYER_CARD );
		for( int i = 0; i < 6; i++ ){
			MstItem mstData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData( this.GetRaceManager().PlayerData.g_CharaData[i].g_CardId );
			string assetName = mstData.filename_card_s;
			SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), assetName, true, true );
			while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
				yield return null;
			}
		}

		this.TextureCache.SetLoadType( RaceTextureCache.LOAD_TYPE.L_PLAYER_CARD );
		for( int i = 0; i < 6; i++ ){
			MstItem mstData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData( this.GetRaceManager().PlayerData.g_CharaData[i].g_CardId );
			string assetName = mstData.filename_card_l;
			SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), assetName, true, true );
			while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
				yield return null;
			}
		}

		this.TextureCache.SetLoadType( RaceTextureCache.LOAD_TYPE.BOSS );
		// Loads boss card art for every battle of every stage in this race. Battles with a boss_id
		// of zero or less have no boss and are skipped. Names that CheckBossTexture reports as
		// cached are also skipped.
		foreach(MstRaceStage mstStage in SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll( this.GetRaceManager().RaceId )){
			foreach(MstRaceStageBattle mstBattle in SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll( this.GetRaceManager().RaceId, mstStage.stage_idx )){
				if( mstBattle.boss_id <= 0 ){
					continue;
				}
				MstRaceStageBattleBoss mstBoss = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll.getData( mstBattle.boss_id );
				string fileName = mstBoss.filename;

				string assetName = "images_boss_boss_card_s_"+fileName;
				if( this.TextureCache.CheckBossTexture( assetName ) == true ){
					continue;
				}
				SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), assetName, true, true );
				while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
					yield return null;
				}
			}
		}
		// A second pass over the same battles loads the boss name images, with the same skip
		// rules.
		foreach(MstRaceStage mstStage in SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll( this.GetRaceManager().RaceId )){
			foreach(MstRaceStageBattle mstBattle in SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll( this.GetRaceManager().RaceId, mstStage.stage_idx )){
				if( mstBattle.boss_id <= 0 ){
					continue;
				}
				MstRaceStageBattleBoss mstBoss = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleBossAll.getData( mstBattle.boss_id );
				string fileName = mstBoss.filename;

				string assetName = "images_boss_boss_bossname_"+fileName;
				if( this.TextureCache.CheckBossTexture( assetName ) == true ){
					continue;
				}
				SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), assetName, true, true );
				while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
					yield return null;
				}
			}
		}

		// Continue dialog icons: index 0 loads the player's ticket item and index 1 the charge
		// retry item. These match GetContinueItemTexture(0) and GetContinueItemTexture(1) in
		// CONTINUE_INIT.
		this.TextureCache.SetLoadType( RaceTextureCache.LOAD_TYPE.CONTINUE_ITEM );
		for( int i = 0; i < 2; i++ ){
			int itemId = (i==0)?SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_item.item_id:SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_retry_item.item_id;
			MstItem itemData = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData( itemId );
			SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), itemData.filename_item_m, true, true );
			while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
				yield return null;
			}
		}

		// With the small cards cached, each of the six status sprites gets the card texture for
		// the same slot.
		for( int i = 0; i < 6; i++ ){
			AssetImage.attach( this.PlayerStatusInfo.GetCharaSprite( i ), this.TextureCache.GetPlayerSmallCardTexture( i ) );
		}

		this.PlayerStatusInfo.ClearRacerSelectGuard();

		isFinishInit = true;

		yield break;
	}
	
	/// <summary>
	/// フェイズの開始処理（必要なら遷移アニメを入れる）
	/// </summary>
	/// <returns>処理が終了するまで待機</returns>
	public override IEnumerator startPhase () {
		// Sets up the stage at GetRaceManager().StageNum. It resets that stage's result slots,
		// rebuilds stage and battle data, loads the background textures the stage needs and picks
		// the first Update state. Setting isFinishEntryAnime at the end is what lets Update start
		// running.
		GameObject uiRootObj = GameObject.Find( "UI Root (2D)" );
		Camera camera = Util.findChildRecursion( uiRootObj.transform, "Camera" ).GetComponent<Camera>();
		camera.farClipPlane = 5f;

		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		m_FadePanel.SetActive( true );
		m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
		// Zeroes this stage's boss, money and exp slots in the per-stage result arrays, so the
		// stage starts from nothing before play.
		this.GetRaceManager().ResultData.g_KnockDownBossId[this.GetRaceManager().StageNum] = 0;
		this.GetRaceManager().ResultData.g_GetMoney[this.GetRaceManager().StageNum] = 0;
		this.GetRaceManager().ResultData.g_GetExp[this.GetRaceManager().StageNum] = 0;

		this.RacingStage.GetComponent<RaceStageSpeed>().SetRunSpeedLevel( 0 );
		GetRaceManager().BattleNum = 0;

		// From the second stage on, each of the six characters recovers 1 stamina before the stage
		// starts.
		if( this.GetRaceManager().StageNum > 0 ){
			for( int i = 0; i < 6; i++ ){
				this.GetRaceManager().PlayerData.RecoverStamina( i, 1 );
			}
		}

		this.GetRaceManager().InitStageData( this.GetRaceManager().StageNum );

		this.BattleRaceEffect.SetWeatherEffect( this.GetRaceManager().BattleData.g_WeatherType );


		// A tutorial script may force the starting rank.
		if( this.RaceTutorialCtrl.IsOperateInitPlayerRank() == true ){
			this.GetRaceManager().PlayerRanking = this.RaceTutorialCtrl.GetOperatePlayerRank();
		}

		// After a continue, the stage resumes at its last battle. For example, with BattleNumMax
		// 3, BattleNum becomes 2.
		if( this.GetRaceManager().IsUseContinue == true ){
			this.GetRaceManager().BattleNum = this.GetRaceManager().BattleNumMax-1;
		}
		this.GetRaceManager().InitBattleData( this.GetRaceManager().BattleNum );

		// 背景テクスチャのキャッシュクリア
		this.TextureCache.ClearTextureCacheCount();

		// 新バトル背景用_rainのファイル名
		string fileNameFooter = string.Empty;

		// 天候によるファイル名チェック
		if(GetRaceManager().BattleData.g_WeatherType == RaceBattleData.WEATHER_TYPE.RAIN)
		{
			fileNameFooter = "_rain";
		}

		// テクスチャキャッシュ数カウント
		foreach(MstRaceStageBattle mstData in SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll( this.GetRaceManager().RaceId, this.GetRaceManager().StageIdx )){
			this.TextureCache.AddTextureCacheCount( mstData.background4_filename + fileNameFooter );
			this.TextureCache.AddTextureCacheCount( mstData.background1_filename + fileNameFooter );
			this.TextureCache.AddTextureCacheCount( mstData.background2_filename + fileNameFooter );
			this.TextureCache.AddTextureCacheCount( mstData.background3_filename + fileNameFooter );
			if( mstData.goal_filename != "0" ){
				this.TextureCache.AddTextureCacheCount( mstData.goal_filename + fileNameFooter );
			}
			if( mstData.goal_line_filename != "0" ){
				this.TextureCache.AddTextureCacheCount( mstData.goal_line_filename );
			}
		}

		// The keys are copied before any loading, so the loop does not enumerate the live
		// dictionary across the yields below. ReleaseDisusedStageTexture runs first. Only names
		// with a positive count that are not already cached are then loaded.
		List<string> keys = new List<string>( this.TextureCache.StageCacheCount.Keys );
		this.TextureCache.ReleaseDisusedStageTexture();
		this.TextureCache.SetLoadType( RaceTextureCache.LOAD_TYPE.STAGE );
		foreach( string key in keys ){
			if( this.TextureCache.StageCacheCount[key] <= 0 || this.TextureCache.CheckStageTexture(key) == true ){
				continue;
			}
			SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture ), key, true, true );
			while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() == true ){
				yield return null;
			}
		}

		// Needs StageMapData from InitBattleData above and the stage textures loaded just before.
		this.ChangeBackGroundTexture();

		this.PlayRaceStateBgm();

		m_FadePanel.SetActive( true );
		m_RacingPanel.SetActive( true );

		this.RaceInfo.ChangeGetCardNum( this.GetRaceManager().GetCardNum );
		this.RaceInfo.UpdateClearRank( this.GetRaceManager().ClearRank );

		// Shows the starting rank and turns the retire button guard on.
		// PLAYER_ATTACK_START_EFFECT_INIT turns the guard off again.
		this.ChangePlayerRankingSprite( false );
		this.RaceInfo.SetActiveRetireButtonGuard( true );

		// Picks the entry state. Battle 0 starts with the stage intro, a later battle goes
		// straight to the battle-start fade, and a continue takes the continue fade. IsUseContinue
		// is cleared here so the next entry behaves normally.
		if( this.GetRaceManager().IsUseContinue == false ){
			if( this.GetRaceManager().BattleNum <= 0 ){
				m_State = STATE.FADE_IN_INIT;
			}else{
				m_State = STATE.BATTLE_START_EFFECT_FADE_IN_INIT;
			}
		}else{
			m_State = STATE.CONTINUE_PLAY_FADE_IN_INIT;
			this.GetRaceManager().IsUseContinue = false;
		}

		isFinishEntryAnime = true;

		yield break;
	}

	/// <summary>
	/// フェイズの終了処理（必要なら遷移アニメを入れる）
	/// </summary>
	/// <returns>処理が終了するまで待機</returns>
	public override IEnumerator exitPhase () {
		// Releases every dialog, restores the camera's far clip plane, rewinds m_State to
		// FADE_IN_INIT and hides the racing panel before flagging the exit as done.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialogAll();

		GameObject uiRootObj = GameObject.Find( "UI Root (2D)" );
		Camera camera = Util.findChildRecursion( uiRootObj.transform, "Camera" ).GetComponent<Camera>();
		camera.farClipPlane = 3f;

		m_State = STATE.FADE_IN_INIT;

		m_RacingPanel.SetActive( false );

		isFinishExitAnime = true;

		yield break;
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	private void Update() {
		// Nothing runs until startPhase has finished its setup. Each frame handles one case of
		// m_State, so a state set during a frame is first handled on the next frame.
		if( isFinishEntryAnime == false ){
			return;
		}
		switch( this.m_State ){
		case STATE.TUTORIAL_INIT:
			// Shows the tutorial effect and dialog. TUTORIAL then waits for ReleaseDialog to
			// report that the dialog has closed.
			this.RaceTutorialCtrl.CreateTutorialEffect();
			this.RaceTutorialCtrl.CreateTutorialDialog();
			m_State = STATE.TUTORIAL;
			break;
		case STATE.TUTORIAL:
			if( this.RaceTutorialCtrl.ReleaseDialog() == true ){
				m_State = STATE.TUTORIAL_END;
			}
			break;
		case STATE.TUTORIAL_END:
			// Does not set m_State itself. Until something else changes the state, these two calls
			// repeat every frame.
			this.RaceTutorialCtrl.DeleteTutorialEffect();
			this.RaceTutorialCtrl.EndProc();
			break;
		case STATE.FADE_IN_INIT:
			// Stage intro: shows the stage info panel, picks the tutorial or normal stage start
			// effect, and snaps the zoom back to scale 1 at the origin before fading in.
			m_RaceStageInfoPanel.SetActive( true );
			m_RaceStageInfoPanel.GetComponent<RaceStageInfoUI>().Init();
			if( this.RaceTutorialCtrl.IsExplainStageStart() == true ){
				this.BattleUIEffect.CreateTutorialStageStartEffect();
			}else{
				this.BattleUIEffect.CreateStageStartEffect();
			}
			this.SetZoom( Vector2.zero, 1f, 0.01f );

			m_State = STATE.FADE_IN;
			break;
		case STATE.FADE_IN:
		case STATE.CONTINUE_PLAY_FADE_IN:
			// Shared fade-in. Alpha drops by 2 per second, so from 1 it reaches 0 in about 0.5 s;
			// at 60 fps that is roughly 0.033 per frame over 30 frames. The current state decides
			// which END state follows.
			m_FadePanel.GetComponent<UIPanel>().alpha -= Time.deltaTime * 2.0f;
			if( m_FadePanel.GetComponent<UIPanel>().alpha <= 0.0f ){
				m_FadePanel.GetComponent<UIPanel>().alpha = 0.0f;
				m_FadePanel.SetActive( false );
				if( m_State == STATE.FADE_IN ){
					m_State = STATE.FADE_IN_END;
				}else{
					m_State = STATE.CONTINUE_PLAY_FADE_IN_END;
				}
			}
			break;
		case STATE.FADE_IN_END:
			// Only the first battle of a stage plays the stage start effect. For any later battle
			// the screen is covered again and the battle start path runs.
			if( this.GetRaceManager().BattleNum <= 0 ){
				m_State = STATE.STAGE_START_EFFECT_INIT;
			}else{
				m_FadePanel.SetActive( true );
				m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
				m_State = STATE.BATTLE_START_EFFECT_FADE_IN_INIT;
			}
			break;
		case STATE.CONTINUE_PLAY_FADE_IN_END:
			// A continue skips the enemy attack and boss entry and goes straight to the player's
			// turn.
			m_FadePanel.SetActive( false );
			m_State = STATE.PLAYER_ATTACK_START_EFFECT_INIT;
			break;
		case STATE.STAGE_START_EFFECT_INIT:
			this.PlayRaceStateBgm();
			// The sound effect plays only on the first stage. STAGE_START_EFFECT then waits until
			// another component moves the state on.
			this.m_RaceStageInfoPanel.GetComponent<RaceStageInfoUI>().MoveRacer();
			if( this.GetRaceManager().StageNum <= 0 ){
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_54 );
			}
			m_State = STATE.STAGE_START_EFFECT;
			break;
		case STATE.STAGE_START_EFFECT:
			break;
		case STATE.STAGE_START_EFFECT_END:
			m_State = STATE.STAGE_START_EFFECT_FADE_OUT_INIT;
			break;
		case STATE.STAGE_START_EFFECT_FADE_OUT_INIT:
			// Mirror of the fade-in: alpha rises by 2 per second from its current value and is
			// clamped at 1.
			m_FadePanel.SetActive( true );
			m_State = STATE.STAGE_START_EFFECT_FADE_OUT;
			break;
		case STATE.STAGE_START_EFFECT_FADE_OUT:
			m_FadePanel.GetComponent<UIPanel>().alpha += Time.deltaTime * 2.0f;
			if( m_FadePanel.GetComponent<UIPanel>().alpha >= 1.0f ){
				m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
				m_State = STATE.STAGE_START_EFFECT_FADE_OUT_END;
			}
			break;
		case STATE.STAGE_START_EFFECT_FADE_OUT_END:
			m_State = STATE.BATTLE_START_EFFECT_FADE_IN_INIT;
			break;
		case STATE.CONTINUE_PLAY_FADE_IN_INIT:
		case STATE.BATTLE_START_EFFECT_FADE_IN_INIT:
			// Battle setup shared by a normal battle and a continue. With the screen covered, it
			// clears effects, rebuilds the battle data and background for BattleNum, loads the
			// boss racer, removes the goal and resets the racer panels.
			this.BattleUIEffect.AllClear();
			m_FadePanel.SetActive( true );
			m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
			m_RaceStageInfoPanel.SetActive( false );
			this.GetRaceManager().InitBattleData( this.GetRaceManager().BattleNum );
			this.ChangeBackGroundTexture();
			this.BattleRacer.LoadBossRacer( this.GetRaceManager().BossData.g_TeamType );
			m_StageObj.GetComponent<RaceStage>().DeleteGoal();
			this.RaceInfo.EnterPanel();
			this.PlayerStatusInfo.AllActiveRacerSelectGuard();
			this.PlayerStatusInfo.ResetRacerStatusPanel();
			this.PlayerStatusInfo.EnterRacerStatusPanel();
			// Hill maps tilt the stage by 10, and GetRunSpeed halves the speed on them. Other maps
			// reset the tilt to 0.
			if( this.GetRaceManager().StageMapData.g_StageMapType[this.GetRaceManager().BattleNum] == RaceStageMapData.STAGE_MAP_TYPE.HILL ){
				this.StageObj.GetComponent<RaceStage>().SetRotate( 10f );
			}else{
				this.StageObj.GetComponent<RaceStage>().SetRotate( 0f );
			}
			this.RacingStage.GetComponent<RaceStageSpeed>().SetRunSpeedLevel( 0 );
			this.PlayerStatusInfo.ResetRacerDragObj();
			this.GetRaceManager().PlayerData.ResetAlignmentSeq();
			this.BattleRacer.CreateRacerSelectIdleGroup();
			// The two entries are told apart by m_State. A normal battle plays the battle start
			// effect. A continue instead resets zoom, calls CreateContinueEnemyWonderer and fades
			// in through CONTINUE_PLAY_FADE_IN.
			if( m_State != STATE.CONTINUE_PLAY_FADE_IN_INIT ){
				if( this.RaceTutorialCtrl.IsExplainBattleStart() == true ){
					this.BattleUIEffect.CreateTutorialBattleStartEffect();
				}else{
					this.BattleUIEffect.CreateBattleStartEffect();
				}
				m_State = STATE.BATTLE_START_EFFECT_FADE_IN;
			}else{
				this.SetZoom( Vector2.zero, 1f, 0.01f );
				m_RaceStageInfoPanel.SetActive( false );
				this.BattleRacer.CreateContinueEnemyWonderer();
				m_State = STATE.CONTINUE_PLAY_FADE_IN;
			}
			break;
		case STATE.BATTLE_START_EFFECT_FADE_IN:
			// The cover is removed at once here rather than ramped.
			m_FadePanel.GetComponent<UIPanel>().alpha = 0.0f;
			m_FadePanel.SetActive( false );
			m_State = STATE.BATTLE_START_EFFECT_FADE_IN_END;
			break;
		case STATE.BATTLE_START_EFFECT_FADE_IN_END:
			m_FadePanel.SetActive( false );
			m_State = STATE.BATTLE_START_EFFECT_INIT;
			break;
		case STATE.BATTLE_START_EFFECT_INIT:
			// IsKnockOutBoss starts false for each battle. The enter anime then runs until another
			// component ends BATTLE_START_EFFECT.
			this.IsKnockOutBoss = false;
			this.BattleUIEffect.PlayBattleStartEffectEnterAnime();
			m_State = STATE.BATTLE_START_EFFECT;
			break;
		case STATE.BATTLE_START_EFFECT:
			break;
		case STATE.BATTLE_START_EFFECT_END:
			this.BattleUIEffect.AllClear();
			m_State = STATE.ENEMY_ATTACK_START_EFFECT_INIT;
			break;
		case STATE.ENEMY_ATTACK_START_EFFECT_INIT:
			// Clears the begin flag before the intro, so only a BeginEnemyAttack call after this
			// frame counts. The rolled strength picks the effect, and HEAVY also turns on the back
			// effect. A tutorial step diverts to TUTORIAL_INIT instead of waiting.
			this.m_IsBeginEnemyAttack = false;
			this.m_BattleRaceCtrl.DecideEnemyAttackStrength();
			switch( this.m_BattleRaceCtrl.EnemyAttackStrength ){
			case BattleRaceCtrl.ENEMY_ATTACK_STRENGTH.LIGHT:
			case BattleRaceCtrl.ENEMY_ATTACK_STRENGTH.MIDDLE:
				this.BattleUIEffect.Add( CreateFrontEffect( "EnemyAttackStartEffect" ) );
				break;
			case BattleRaceCtrl.ENEMY_ATTACK_STRENGTH.HEAVY:
				this.m_BattleRaceEffectCtrl.SetEnemyAttackBackEffect( true );
				this.BattleUIEffect.Add( CreateFrontEffect( "EnemyAttackStartStrongEffect" ) );
				break;
			}
			if( this.RaceTutorialCtrl.IsExplainEnemyAttack() == false ){
				m_State = STATE.ENEMY_ATTACK_START_EFFECT;
			}else{
				m_State = STATE.TUTORIAL_INIT;
			}
			break;
		case STATE.ENEMY_ATTACK_START_EFFECT:
			if( this.m_IsBeginEnemyAttack == true ){
				m_State = STATE.ENEMY_ATTACK_START_EFFECT_END;
			}
			break;
		case STATE.ENEMY_ATTACK_START_EFFECT_END:
			this.BattleUIEffect.AllClear();
			m_State = STATE.ENEMY_ATTACK_INIT;
			break;
		case STATE.ENEMY_ATTACK_INIT:
			// ENEMY_ATTACK then polls BattleManager.UpdateEnemyAttack every frame until it returns
			// true.
			this.BattleUIEffect.EnterOvertakeRaceRankingEffect( false );
			m_State = STATE.ENEMY_ATTACK;
			break;
		case STATE.ENEMY_ATTACK:
			if( this.BattleManager.UpdateEnemyAttack() == true ){
				if( this.RaceTutorialCtrl.IsExplainEnemyAttackEnd() == false ){
					m_State = STATE.ENEMY_ATTACK_END;
				}else{
					m_State = STATE.TUTORIAL_INIT;
				}
			}
			break;
		case STATE.ENEMY_ATTACK_END:
			m_State = STATE.BOSS_ENTER_INIT;
			break;
		case STATE.BOSS_ENTER_INIT:
			// Boss entry clears the current effects, marks the player leader, spawns the boss,
			// re-picks the BGM with PlayRaceStateBgm and shows the boss icon. BOSS_ENTER then
			// waits for outside code to end it.
			if( this.IsEnterBoss == true ){
				this.BattleUIEffect.AllClear();
				this.m_BattleRaceEffectCtrl.AllClear();
				this.BattleUIEffect.CreatePlayerRacerExclamation( this.m_BattleRacerCtrl.PlayerRacerLeader );
				this.m_BattleRacerCtrl.CreateEnterBoss();
				this.m_BattleRaceCtrl.EnterBoss();
				this.PlayRaceStateBgm();
				this.RaceInfo.SetBossWindowIcon( this.TextureCache.GetBossTexture( this.GetRaceManager().BossData.g_IconFileName ) );
				m_State = STATE.BOSS_ENTER;
			}else{
				m_State = STATE.PLAYER_ATTACK_START_EFFECT_INIT;
			}
			break;
		case STATE.BOSS_ENTER:
			break;
		case STATE.BOSS_ENTER_END:
			m_State = STATE.PLAYER_ATTACK_START_EFFECT_INIT;
			break;
		case STATE.PLAYER_ATTACK_START_EFFECT_INIT:
			// Starts the player's turn from a clean stage: all effect layers and racers are
			// cleared and the run speed is reset before the assist skill draw.
			this.BattleUIEffect.ExitOvertakeRaceRankingEffect( false );
			this.BattleUIEffect.AllClear();
			this.m_BattleRaceEffectCtrl.AllClear();
			this.m_BattleRacerCtrl.AllClear();
			this.m_BattleEffectManager.Clear();
			this.RacingStage.GetComponent<RaceStageSpeed>().SetRunSpeedLevel( 0 );
			// エグゼキュートアシスト技抽選
			if( this.RaceTutorialCtrl.IsOperateExerciseAssistSkill() == false ){
				// Only characters that cannot yet use the assist skill take part in the draw.
				// Random.Range(0, 100) with ints gives 0 to 99, so a rate of 30 succeeds on draws
				// 0 to 29, a 30% chance. A miss adds one to the count of battles without the
				// skill. The select state is refreshed after each character.
				for( int i = 0; i < 6; i++ ){
					if( this.GetRaceManager().PlayerData.g_CharaData[i].g_IsCanExerciseAssistSkill == false ){
						if( UnityEngine.Random.Range( 0, 100 ) < this.m_BattleRaceCtrl.GetExerciseAssistSkillRate( i ) ){
							this.GetRaceManager().PlayerData.SetExerciseAssistSkillState( i );
						}else{
							this.GetRaceManager().PlayerData.g_CharaData[i].g_CanNotExerciseAssistSkillBattleCount += 1;
						}
					}
					this.PlayerStatusInfo.SetPlayerSelectState( GetRaceManager().PlayerData );
				}
			}else{
				// In the tutorial the script decides each slot. Slots it does not enable lose the
				// skill and count one more battle without it.
				for( int i = 0; i < 6; i++ ){
					if( this.RaceTutorialCtrl.GetOperateExerciseAssistSkillFlag( i ) == true ){
						this.GetRaceManager().PlayerData.SetExerciseAssistSkillState( i );
					}else{
						this.GetRaceManager().PlayerData.g_CharaData[i].g_IsCanExerciseAssistSkill = false;
						this.GetRaceManager().PlayerData.g_CharaData[i].g_CanNotExerciseAssistSkillBattleCount += 1;
					}
					this.PlayerStatusInfo.SetPlayerSelectState( GetRaceManager().PlayerData );
				}
			}

			// Lifts the racer select and retire guards and shows the top board.
			// PLAYER_ATTACK_START_EFFECT then waits for BeginPlayerAttack.
			this.PlayerStatusInfo.ClearRacerSelectGuard();
			this.m_IsBeginPlayerAttack = false;
			this.RaceInfo.EnterTopUIBoard();
			this.RaceInfo.SetActiveRetireButtonGuard( false );
			this.BattleUIEffect.Add( CreateFrontEffect( "PlayerAttackStartEffect" ) );
			m_State = STATE.PLAYER_ATTACK_START_EFFECT;
			break;
		case STATE.PLAYER_ATTACK_START_EFFECT:
			if( this.m_IsBeginPlayerAttack == true ){
				m_State = STATE.PLAYER_ATTACK_START_EFFECT_END;
			}
			break;
		case STATE.PLAYER_ATTACK_START_EFFECT_END:
			m_State = STATE.PLAYER_ATTACK_INIT;
			break;
		case STATE.PLAYER_ATTACK_INIT:
			m_State = STATE.PLAYER_ATTACK;
			break;
		case STATE.PLAYER_ATTACK:
			// When BattleManager reports the attack done, the leader returns to NORMAL and
			// AddSpeed(500) is applied. PLAYER_ATTACK_END then polls UpdatePlayerExit.
			if( this.BattleManager.UpdatePlayerAttack() == true ){
				this.RaceInfo.ExitTopUIBoard();
				this.m_BattleRacerCtrl.PlayerRacerLeader.GetComponent<PlayerRacer>().SetState( RacerBase.STATE.NORMAL );
				this.m_BattleRacerCtrl.PlayerRacerLeader.GetComponent<PlayerRacer>().AddSpeed( 500.0f );
				m_State = STATE.PLAYER_ATTACK_END;
			}
			break;
		case STATE.PLAYER_ATTACK_END:
			// Waits for the exit to finish. A knocked-out boss is recorded by KnockBoss and goes
			// through the boss message before the battle result.
			if( this.m_BattleRacerCtrl.UpdatePlayerExit() == true ){
				if( this.IsKnockOutBoss == true ){
					this.BattleRace.KnockBoss();
					m_State = STATE.BOSS_MESSAGE_INIT;
				}else{
					m_State = STATE.BATTLE_RESULT_INIT;
				}
			}
			break;
		case STATE.BOSS_MESSAGE_INIT:
			// Runs the rare card judgement and adds one to the race's card count.
			this.BattleUIEffect.CreateBossMessageWindow();
			this.BattleRace.JudgeGetRareCard();
			this.AddGetCardNum( 1 );
			m_State = STATE.BOSS_MESSAGE;
			break;
		case STATE.BOSS_MESSAGE:
			break;
		case STATE.BOSS_MESSAGE_END:
			m_State = STATE.BATTLE_RESULT_INIT;
			break;
		case STATE.BATTLE_RESULT_INIT:
			this.PlayRaceStateBgm();
			// Records the bonus point and the rank under the current [StageNum, BattleNum], before
			// BATTLE_RESULT_END advances BattleNum.
			this.ProcGetBattleBonusPoint();
			this.GetRaceManager().ResultData.g_ResultRanking[this.GetRaceManager().StageNum, this.GetRaceManager().BattleNum] = this.GetRaceManager().PlayerRanking;
			this.RaceInfo.ExitPanel();
			this.PlayerStatusInfo.ExitRacerStatusPanel();
			if( this.GetRaceManager().IsPlayEventRace == false ){
				this.BattleUIEffect.ClearOvertakeRaceRankingEffect();
			}else{
				this.BattleUIEffect.CreateEventTotalOvertakeNumEffect();
			}
			if( this.RaceTutorialCtrl.IsExplainBattleResult() == false ){
				this.BattleUIEffect.CreateBattleResultEffect( this.IsKnockOutBoss );
			}else{
				this.BattleUIEffect.CreateTutorialBattleResultEffect( this.IsKnockOutBoss );
			}
			m_State = STATE.BATTLE_RESULT;
			break;
		case STATE.BATTLE_RESULT:
			break;
		case STATE.BATTLE_RESULT_END:
			// Event races store the running overtake total as the baseline for the next battle.
			// BattleNum then advances. With BattleNumMax 3, finishing battle 0 or 1 goes to the
			// next battle, and finishing battle 2 (BattleNum becomes 3) goes to the stage result.
			if( this.GetRaceManager().IsPlayEventRace == true ){
				this.GetRaceManager().EventOvertakeNumPrevBattle = this.GetRaceManager().EventTotalOvertakeNum;
			}
			this.GetRaceManager().PlayerData.ResetActionTurn();
			this.GetRaceManager().BattleNum += 1;
			if( this.GetRaceManager().BattleNum < this.GetRaceManager().BattleNumMax ){
				m_State = STATE.BATTLE_RESULT_FADE_OUT_INIT;
			}else{
				m_State = STATE.STAGE_RESULT_FADE_IN_INIT;
			}
			break;
		case STATE.BATTLE_RESULT_FADE_OUT_INIT:
			// The side fade prefab runs on its own. BATTLE_RESULT_FADE_OUT waits for EndFade to
			// move the state on.
			this.CreateSideFade( "FadeOut" );
			m_State = STATE.BATTLE_RESULT_FADE_OUT;
			break;
		case STATE.BATTLE_RESULT_FADE_OUT:
			break;
		case STATE.BATTLE_RESULT_FADE_OUT_END:
			this.BattleUIEffect.AllClear();
			this.m_BattleRacerCtrl.AllClear();
			m_State = STATE.BATTLE_START_EFFECT_FADE_IN_INIT;
			break;
		case STATE.STAGE_RESULT_FADE_IN_INIT:
			this.m_RaceStageInfoPanel.GetComponent<RaceStageInfoUI>().SetRaceResultMode();
			this.m_RaceStageInfoPanel.SetActive( true );
			// Clear check: a lower rank number is better. Rank 2 against a ClearRank of 3 clears
			// the stage; rank 4 does not.
			this.m_IsClearStage = ( this.GetRaceManager().PlayerRanking <= this.GetRaceManager().ClearRank );
			this.m_BattleRacerCtrl.AllClear();
			this.BattleUIEffect.AllClear();
			m_State = STATE.STAGE_RESULT_FADE_IN;
			break;
		case STATE.STAGE_RESULT_FADE_IN:
			m_FadePanel.GetComponent<UIPanel>().alpha -= Time.deltaTime * 2.0f;
			if( m_FadePanel.GetComponent<UIPanel>().alpha <= 0.0f ){
				m_FadePanel.GetComponent<UIPanel>().alpha = 0.0f;
				m_FadePanel.SetActive( false );
				m_State = STATE.STAGE_RESULT_FADE_IN_END;
			}
			break;
		case STATE.STAGE_RESULT_FADE_IN_END:
			m_State = STATE.STAGE_RESULT_INIT;
			break;
		case STATE.STAGE_RESULT_INIT:
			if( this.RaceTutorialCtrl.IsExplainStageResultClear() == false ){
				this.BattleUIEffect.CreateStageResultEffect();
			}else{
				this.BattleUIEffect.CreateTutorialStageResultEffect();
			}
			m_State = STATE.STAGE_RESULT;
			break;
		case STATE.STAGE_RESULT:
			break;
		case STATE.STAGE_RESULT_END:
			// StageNum advances here, so RequestRaceResult later sees it equal to StageNumMax.
			// Outside the tutorial the totals are sent to the server first. The tutorial skips the
			// upload and fades out directly.
			this.GetRaceManager().StageNum += 1;
			if( this.GetRaceManager().StageNum < this.GetRaceManager().StageNumMax ){
				m_State = STATE.STAGE_RESULT_FADE_OUT_INIT;
			}else{
				this.CreateResultData();
				if( this.RaceTutorialCtrl.IsPlayTutorial() == false ){
					m_State = STATE.RESULT_CONNECT_INIT;
				}else{
					this.CreateResultData();
					m_State = STATE.STAGE_RESULT_FADE_OUT_INIT;
				}
			}
			break;
		case STATE.RESULT_CONNECT_INIT:
			// RESULT_CONNECT waits for requestRaceResultSuccess to set RESULT_CONNECT_END.
			this.RequestRaceResult();
			m_State = STATE.RESULT_CONNECT;
			break;
		case STATE.RESULT_CONNECT:
			break;
		case STATE.RESULT_CONNECT_END:
			m_State = STATE.STAGE_RESULT_FADE_OUT_INIT;
			break;
		case STATE.GAME_OVER_INIT:
			// Nothing in this class switches to GAME_OVER_INIT, but the public ChangeState can.
			// The half-second countdown leads into the continue dialog.
			m_Timer = 0.5f;
			m_State = STATE.GAME_OVER;
			break;
		case STATE.GAME_OVER:
			m_Timer -= Time.deltaTime;
			if( m_Timer  <= 0.0f ){
				m_State = STATE.GAME_OVER_END;
			}
			break;
		case STATE.GAME_OVER_END:
			m_State = STATE.CONTINUE_INIT;
			break;
		case STATE.CONTINUE_INIT:
			// The continue dialog is registered once and its item icons are set at that time.
			// After a release, such as by the purchase flow, it is registered again. Its buttons
			// are handled in receiver while CONTINUE waits.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog( this.m_ContinueDialogId ) == false ){
				m_ContinueDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( CONTINUE_DIALOG_PREFAB_NAME );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( m_ContinueDialogId ).GetComponent<ContinueCheckDialog>().setDialogData( this.TextureCache.GetContinueItemTexture(0), this.TextureCache.GetContinueItemTexture(1) );
			}		
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( m_ContinueDialogId, true );
			m_State = STATE.CONTINUE;
			break;
		case STATE.CONTINUE:
			break;
		case STATE.CONTINUE_USE_TICKET:
			// Both continue paths call race_continue, the ticket path with true and the charge
			// path with false. CONTINUE_CONNECT_WAIT waits for requestRaceContinueSuccess, which
			// moves to RETRY_INIT.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.race_continue( new RequestBase.requestDelegat( requestRaceContinueSuccess ), true );
			this.m_State = STATE.CONTINUE_CONNECT_WAIT;
			break;
		case STATE.CONTINUE_USE_CHARGE:
			SingletonMonoBehaviour<NetworkCtrl>.Instance.race_continue( new RequestBase.requestDelegat( requestRaceContinueSuccess ), false );
			this.m_State = STATE.CONTINUE_CONNECT_WAIT;
			break;
		case STATE.CONTINUE_CONNECT_WAIT:
			break;
		case STATE.CONTINUE_PURCHASE_INIT:
			// Purchase path: the continue dialog plays out first. Whether the store supports
			// purchases decides where COMFIRM_OUT_WAIT goes once the dialog has closed.
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_ContinueDialogId );
			if( SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase() == true ){
				this.m_NextState = STATE.CONTINUE_PURCHASE_WAIT;
			}else{
				this.m_NextState = STATE.CONTINUE_PURCHASE_CANCEL;
			}
			this.m_State = STATE.CONTINUE_PURCHASE_COMFIRM_OUT_WAIT;
			break;
		case STATE.CONTINUE_PURCHASE_COMFIRM_OUT_WAIT:
			// When the continue dialog is out, it is released. If purchases are supported, the
			// ticket goods with mItemType 2 are sorted by mNum ascending and index 0, the smallest
			// mNum, is chosen; the check request then opens a frame window. Otherwise an OK dialog
			// says purchases are off. Either way, m_DialogId is played in afterwards.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_ContinueDialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_ContinueDialogId );
				switch( this.m_NextState ){
				case STATE.CONTINUE_PURCHASE_WAIT:
					List<InAppPurchaseCtrl.AvailableGoods> ticketGoods = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mAvailableGoodsList.FindAll( x => x.mShopGoods.mItemType == 2 );
					ticketGoods.Sort( ( x, y ) => x.mShopGoods.mNum - y.mShopGoods.mNum );
					this.m_PurchaseGoods = ticketGoods[ 0 ];
					this.RequestShopPurchaseCheck();
					this.m_NextState = STATE.CONTINUE_PURCHASE_CHECK;
					break;
				case STATE.CONTINUE_PURCHASE_CANCEL:
					this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
					OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<OkDialog>();
					dialog.setDialogData( DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID );
					break;
				}
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( m_DialogId );
				m_State = this.m_NextState;
			}
			break;
		case STATE.CONTINUE_PURCHASE_CHECK_FAILED_INIT:
			// Waits until the frame window has played out, then shows the server's error caption
			// and body in an OK dialog. CONTINUE_PURCHASE_CANCEL returns to the continue dialog
			// once that OK dialog closes.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
				OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<OkDialog>();
				dialog.caption = m_DialogTitleText;
				dialog.body = m_DialogBodyText;
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( m_DialogId );
				m_State = STATE.CONTINUE_PURCHASE_CANCEL;
			}
			break;
		case STATE.CONTINUE_PURCHASE_CHECK:
			break;
		case STATE.CONTINUE_PURCHASE_CANCEL:
			// Once the current dialog is out, it is released and the continue dialog is shown
			// again. The OK button in receiver plays the dialog out through
			// CONTINUE_PURCHASE_CANCEL_END, which does the same.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				m_State = STATE.CONTINUE_INIT;
			}
			break;
		case STATE.CONTINUE_PURCHASE_WAIT:
			// Polls the store until it is idle and no error dialog is showing. An error or a
			// cancel first plays out the frame window. A completed purchase is reported to the
			// server with the store's order id, order time and signature, and
			// CONTINUE_PURCHASE_NEXT_CONSUME waits for requestGoodsBuySuccess.
			InAppPurchaseCtrl purchaseCtrl = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
			if( purchaseCtrl.misProccessing == false && SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog() == false ){
				if( purchaseCtrl.misError == true ){
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
					m_State = STATE.CONTINUE_PURCHASE_REQ_ERROR_INIT;
				}else if( purchaseCtrl.misCanceled == true ){
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
					m_State = STATE.CONTINUE_PURCHASE_REQ_CANCEL_WAIT;
				}else{
					RequestGoodsBuy( m_PurchaseGoods.mShopGoods.mProductID, purchaseCtrl.mOrderID, 1, m_PurchaseGoods.mPrice, purchaseCtrl.mOrderedTime,
					                 purchaseCtrl.mSignature, purchaseCtrl.mSignedData, string.Empty );
					m_State = STATE.CONTINUE_PURCHASE_NEXT_CONSUME;
				}
			}
			break;
		case STATE.CONTINUE_PURCHASE_NEXT_CONSUME:
			break;
		case STATE.CONTINUE_CONSUME_WAIT:
			// After consumption has started, an error makes it start again on each idle frame.
			// Success moves to CONTINUE_USE_CHARGE, which sends race_continue with false.
			InAppPurchaseCtrl consumeCtrl = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;
			if( consumeCtrl.misProccessing == false && SingletonMonoBehaviour<GameCtrl>.Instance.isShowErrorDialog() == false ){
				if( consumeCtrl.misError == true ){
					consumeCtrl.startConsume( m_PurchaseGoods.mShopGoods.mProductID );
				}else{
					m_State = STATE.CONTINUE_USE_CHARGE;
				}
			}
			break;
		case STATE.CONTINUE_PURCHASE_REQ_ERROR_INIT:
			// Once the frame window is out, a yes/no dialog reports the failed purchase. receiver
			// handles its buttons in CONTINUE_PURCHASE_REQ_ERROR_WAIT.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/YesNoDialog" );
				YesNoDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<YesNoDialog>();
				dialog.setDialogData( DB_DIALOG.SHOP_PURCHASE_FAILED );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( this.m_DialogId );
				m_State = STATE.CONTINUE_PURCHASE_REQ_ERROR_WAIT;
			}
			break;
		case STATE.CONTINUE_PURCHASE_REQ_ERROR_WAIT:
			break;
		case STATE.CONTINUE_PURCHASE_REQ_CANCEL_WAIT:
			// Cancel message: the caption comes from the cancel entry, and the body is the request
			// entry's text formatted with the chosen goods' item name.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
				OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<OkDialog>();
				dialog.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_CANCEL, DB_DIALOG.CAPTION );
				MstItem item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData( this.m_PurchaseGoods.mShopGoods.mItemID );
				string body = string.Format( SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.BODY ), item.item_name );
				dialog.body = body;
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( this.m_DialogId );
				m_State = STATE.CONTINUE_PURCHASE_CANCEL;
			}
			break;
		case STATE.CONTINUE_PURCHASE_CANCEL_END:
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				m_State = STATE.CONTINUE_INIT;
			}
			break;
		case STATE.CONTINUE_PURCHASE_REQ_RETRY_INIT:
			// If the store supports purchases, the same product is started again with a fresh
			// frame window. Otherwise the purchases-off dialog is shown.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).isIn == false ){
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( this.m_DialogId );
				if( SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase() == true ){
					SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startPurchase( m_PurchaseGoods.mShopGoods.mProductID );
					this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( FrameWindow.PREFAB_PATH );
					FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<FrameWindow>();
					dialog.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.CAPTION );
					dialog.body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.BODY );
					m_State = STATE.CONTINUE_PURCHASE_WAIT;
				}else{
					this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
					OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<OkDialog>();
					dialog.setDialogData( DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID );
					m_State = STATE.CONTINUE_PURCHASE_CANCEL;
				}
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( this.m_DialogId );
			}
			break;
		case STATE.RETRY_INIT:
			// Continue granted. IsUseContinue makes the next startPhase resume at the last battle,
			// and the shared fade-out moves to StageResultPhase.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_50 );
			this.GetRaceManager().IsUseContinue = true;
			m_State = STATE.STAGE_RESULT_FADE_OUT_INIT;
			break;
		case STATE.STAGE_RESULT_FADE_OUT_INIT:
			// Reached after a stage, after the result upload and after a continue. It starts the
			// global fade and waits for FadeEffectCtrl to report isFadeOut false before clearing
			// effects and changing phase. STAGE_RESULT_FADE_OUT_END then idles.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
			m_State = STATE.STAGE_RESULT_FADE_OUT;
			break;
		case STATE.STAGE_RESULT_FADE_OUT:
			if( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFadeOut == false ){
				BattleUIEffect.AllClear();
				RacingStage.GetComponent<RaceStageSpeed>().SetRunSpeedLevel( 0 );
				GetRaceManager().changePhase( "StageResultPhase" );
				m_State = STATE.STAGE_RESULT_FADE_OUT_END;
			}
			break;
		case STATE.STAGE_RESULT_FADE_OUT_END:
			break;
		case STATE.RETIRE_INIT:
			// Uses the same reuse rule as the continue dialog. Its yes and no buttons, with strVal
			// retire, are handled in receiver.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog( this.m_RetireDialogId ) == false ){
				m_RetireDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( RETIRE_DIALOG_PREFAB_NAME );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( m_RetireDialogId ).GetComponent<YesNoDialog>().setDialogData( DB_DIALOG.RACE_RETIRE_CONFIRM );
			}		
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( m_RetireDialogId, true );
			m_State = STATE.RETIRE;
			break;
		case STATE.RETIRE:
			break;
		case STATE.RETIRE_CANCEL_INIT:
			break;
		case STATE.RETIRE_CANCEL:
			// Waits until the retire dialog stops playing, then resumes PLAYER_ATTACK, the only
			// state from which OnRetireButton opens the dialog.
			if( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog( m_RetireDialogId ) == false ){
				m_State = STATE.RETIRE_CANCEL_END;
			}
			break;
		case STATE.RETIRE_CANCEL_END:
			m_State = STATE.PLAYER_ATTACK;
			break;
		case STATE.RETIRE_PROC_INIT:
			// Retire: ramps the local cover from 0 to 1 over about 0.5 s alongside the global
			// fade-out. It then hides the racing panel and, outside the tutorial, returns home to
			// the race list for the current race type: event, week or normal.
			m_FadePanel.GetComponent<UIPanel>().alpha = 0.0f;
			m_FadePanel.SetActive( true );
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
			m_State = STATE.RETIRE_PROC;
			break;
		case STATE.RETIRE_PROC:
			m_FadePanel.GetComponent<UIPanel>().alpha += Time.deltaTime * 2.0f;
			if( m_FadePanel.GetComponent<UIPanel>().alpha >= 1.0f ){
				m_RacingPanel.SetActive( false );
				if( SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial == false ){
					switch( RaceSelectRaceListBasePhase.currentRaceType ){
					case MstRace.RACE_TYPE.EVENT:
						GetRaceManager().changeScene( HomeManager.SCENE_NAME, "RaceSelectEventRaceListPhase" );
						break;
					case MstRace.RACE_TYPE.WEEK:
						GetRaceManager().changeScene( HomeManager.SCENE_NAME, "RaceSelectWeekRaceListPhase" );
						break;
					default:
						GetRaceManager().changeScene( HomeManager.SCENE_NAME, "RaceSelectNormalRaceListPhase" );
						break;
					}
				}else{
				}
				m_State = STATE.RETIRE_PROC_END;
			}
			break;
		case STATE.RETIRE_PROC_END:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 受信処理（ボタン押した時とか）
	/// </summary>
	public override void receiver (GameObject obj) {
		// Routes dialog buttons first by CtrlObject name, then by strVal or the current state. The
		// continue choices act only in CONTINUE, so presses made after leaving that state are
		// ignored.
		switch( obj.GetComponent<CtrlObject>().name ){
		// OK acts only in CONTINUE_PURCHASE_CANCEL and is ignored here in any other state.
		case "dlg_bt_ok": {
			switch( this.m_State ){
			case STATE.CONTINUE_PURCHASE_CANCEL:
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
				this.m_State = STATE.CONTINUE_PURCHASE_CANCEL_END;
				break;
			}
			} break;
		case "dlg_bt_no": {
			switch( obj.GetComponent<CtrlObject>().strVal ){
			// No on the retire dialog closes it, and RETIRE_CANCEL then returns to the attack.
			case "retire":
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( m_RetireDialogId );
				m_State = STATE.RETIRE_CANCEL;
				break;
			// Under dlg_bt_no, the continue dialog's purchase and charge choices are handled here.
			// Any other strVal closes the purchase error dialog and returns to the continue dialog
			// through CONTINUE_PURCHASE_CANCEL.
			case "purchase":
				if( this.m_State == STATE.CONTINUE ){
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
					m_State = STATE.CONTINUE_PURCHASE_INIT;
				}
				break;
			case "charge":
				if( this.m_State == STATE.CONTINUE ){
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_ContinueDialogId );
					m_State = STATE.CONTINUE_USE_CHARGE;
				}
				break;
			default:
				switch( this.m_State ){
				case STATE.CONTINUE_PURCHASE_REQ_ERROR_WAIT:
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
					this.m_State = STATE.CONTINUE_PURCHASE_CANCEL;
					break;
				}
				break;
			}
			} break;
		case "dlg_bt_yes": {
			switch( obj.GetComponent<CtrlObject>().strVal ){
			case "retire":
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( m_RetireDialogId );
				m_State = STATE.RETIRE_PROC_INIT;
				break;
			// The ticket choice works only with at least one ticket. With none, the press does
			// nothing and the dialog stays open.
			case "ticket":
				if( this.m_State == STATE.CONTINUE ){
					if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_num > 0){
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_ContinueDialogId );
						m_State = STATE.CONTINUE_USE_TICKET;
					}
				}
				break;
			case "none":
				break;
			default:
				// Yes on the purchase error dialog only plays the dialog out; m_State is not
				// changed here.
				switch( this.m_State ){
				case STATE.CONTINUE_PURCHASE_REQ_ERROR_WAIT:
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
					break;
				}
				break;
			}
			} break;
		// Retire from the continue dialog goes straight to the retire fade, with no confirmation.
		case "dlg_bt_retire":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_ContinueDialogId );
			m_State = STATE.RETIRE_PROC_INIT;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 選択した商品の購入
	/// </summary>
	private void RequestGoodsBuy(string _product_id, string _payment_id, int _quantity, int _price, long ordered_time, string signature, string signed_data, string receipt_data){
		// Reports the completed store purchase to the server. requestGoodsBuySuccess handles the
		// reply.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_buy( new RequestBase.requestDelegat( this.requestGoodsBuySuccess ), _product_id, _payment_id, _quantity, _price, ordered_time, signature, signed_data, receipt_data );
	}

	/// <summary>
	/// Loads a prefab from Resources under _TestRace/ and places it at the origin of the game info
	/// panel.
	/// </summary>
	public GameObject InstantiateEffect( string name ) {
		GameObject effectObj = Instantiate( Resources.Load( "_TestRace/"+name ), Vector3.zero, Quaternion.identity ) as GameObject;
		effectObj.transform.parent = m_GameInfoPanel.transform;
		effectObj.transform.localPosition = Vector3.zero;
		effectObj.transform.localRotation = Quaternion.identity;
		effectObj.transform.localScale = Vector3.one;
		return effectObj;
	}

	/// <summary>
	/// Public entry that other components use to advance the waiting states. It overwrites m_State
	/// without checking the current one.
	/// </summary>
	public void ChangeState( STATE state ) {
		m_State = state;
	}

	/// <summary>
	/// Effect factories: each loads a prefab by folder and name and parents it to a panel through
	/// CreateObject.
	/// </summary>
	public GameObject CreateBackEffect( string prefabName ) {
		return this.CreateObject( "Prefabs/Race/Effect/", prefabName, m_UIBackEffectPanel );
	}

	public GameObject CreateFrontEffect( string prefabName ) {
		return this.CreateObject( "Prefabs/Race/Effect/", prefabName, m_UIFrontEffectPanel );
	}

	public GameObject CreateSideFade( string prefabName ) {
		return this.CreateObject( "Prefabs/Race/Effect/", prefabName, m_SideFadePanel );
	}

	public GameObject CreateFrontTutorialEffect( string prefabName ) {
		return this.CreateObject( "Prefabs/Race/TutorialEffect/", prefabName, m_UIFrontEffectPanel );
	}

	public GameObject CreateRacer( string prefabName ) {
		return this.CreateObject( "Prefabs/Race/Racer/", prefabName, m_RacingPanel );
	}

	/// <summary>
	/// Clones an existing racer object instead of loading a prefab, with the same parenting as
	/// CreateObject.
	/// </summary>
	public GameObject CreateRacer( GameObject original ) {
		GameObject racerObj = Instantiate( original, Vector3.zero, Quaternion.identity ) as GameObject;
		racerObj.transform.parent = m_RacingPanel.transform;
		racerObj.transform.localPosition = Vector3.zero;
		racerObj.transform.localRotation = Quaternion.identity;
		racerObj.transform.localScale = Vector3.one;
		return racerObj;
	}

	/// <summary>
	/// Assigning transform.parent keeps the world pose. So the local position, rotation and scale
	/// are reset afterwards, which places the object at the parent's origin at unit scale.
	/// </summary>
	private GameObject CreateObject( string pathName, string prefabName, GameObject parentObj ) {
		GameObject effectObj = Instantiate( Resources.Load( pathName + prefabName ), Vector3.zero, Quaternion.identity ) as GameObject;
		effectObj.transform.parent = parentObj.transform;
		effectObj.transform.localPosition = Vector3.zero;
		effectObj.transform.localRotation = Quaternion.identity;
		effectObj.transform.localScale = Vector3.one;
		return effectObj;
	}

	/// <summary>
	/// Adds to the race's card count and refreshes its display. BOSS_MESSAGE_INIT calls it with 1.
	/// </summary>
	public void AddGetCardNum( int num ) {
		int getCardNum = this.GetRaceManager().GetCardNum;
		getCardNum += num;
		this.GetRaceManager().GetCardNum = getCardNum;
		this.RaceInfo.ChangeGetCardNum( this.GetRaceManager().GetCardNum );
	}

	/// <summary>
	/// Raises the rank number and clamps it to RankingNumMax. For example, rank 7 moved down by 2
	/// with a max of 8 ends at 8. BGM and display are refreshed because the rank may have crossed
	/// ClearRank.
	/// </summary>
	public void PlayerRankingDown( int num = 1 ) {
		int playerRanking = this.GetRaceManager().PlayerRanking+num;
		if( playerRanking > this.GetRaceManager().RankingNumMax ){
			playerRanking = this.GetRaceManager().RankingNumMax;
		}
		this.GetRaceManager().PlayerRanking = playerRanking;
		this.PlayRaceStateBgm();
		this.ChangePlayerRankingSprite( false );
	}

	/// <summary>
	/// Lowers the rank number, never below 1. In event races every call adds one overtake, even
	/// when the rank was already 1 and did not change.
	/// </summary>
	public void PlayerRankingUp( int num = 1 ) {
		int playerRanking = this.GetRaceManager().PlayerRanking-num;
		if( playerRanking < 1 ){
			playerRanking = 1;
		}
		if( this.GetRaceManager().IsPlayEventRace == true ){
			this.GetRaceManager().EventOvertakeNum += 1;
		}
		this.GetRaceManager().PlayerRanking = playerRanking;
		this.PlayRaceStateBgm();
		this.ChangePlayerRankingSprite( true );
	}

	/// <summary>
	/// Releases the wait in ENEMY_ATTACK_START_EFFECT; BeginPlayerAttack below does the same for
	/// PLAYER_ATTACK_START_EFFECT.
	/// </summary>
	public void BeginEnemyAttack() {
		m_IsBeginEnemyAttack = true;
	}

	public void BeginPlayerAttack() {
		m_IsBeginPlayerAttack = true;
	}

	public void BeginOvertakeEnemy( int idx ) {
	}

	public void EndOvertakeEnemy( int idx ) {
	}

	/// <summary>
	/// Updates the rank display. A gain in an event race uses the event overtake effect; every
	/// other case uses the normal one.
	/// </summary>
	private void ChangePlayerRankingSprite( bool isUp ) {
		this.RaceInfo.UpdatePlayerRanking( GetRaceManager().PlayerRanking, GetRaceManager().ClearRank, GetRaceManager().RankingNumMax );
		if( isUp == true ){
			if( this.GetRaceManager().IsPlayEventRace == false ){
				this.BattleUIEffect.UpdateOvertakeRaceRanking();
			}else{
				this.BattleUIEffect.UpdateEventOvertakeRaceRanking();
			}
		}else{
			this.BattleUIEffect.UpdateOvertakeRaceRanking();
		}
	}

	/// <summary>
	/// Returns zero when there is no map data or BattleNum has run past the last battle. Hill maps
	/// run at half speed, so a RunSpeed of 10 gives 5.
	/// </summary>
	public float GetRunSpeed() {
		if( GetRaceManager().StageMapData != null && GetRaceManager().BattleNum < GetRaceManager().BattleNumMax ){
			if( GetRaceManager().StageMapData.g_StageMapType[GetRaceManager().BattleNum] == RaceStageMapData.STAGE_MAP_TYPE.HILL ){
				return m_RacingStage.GetComponent<RaceStageSpeed>().RunSpeed*0.5f;
			}
			return m_RacingStage.GetComponent<RaceStageSpeed>().RunSpeed;
		}
		return 0f;
	}

	public float GetStageZoom() {
		return m_RacingStage.GetComponent<RaceStageZoom>().GetZoom();
	}

	/// <summary>
	/// Picks the battle's point for ranks 1 to 3; any other rank scores 0. The battle row is found
	/// by indexing the stage's battle list with BattleNum.
	/// </summary>
	private void ProcGetBattleBonusPoint() {
		MstRaceStageBattle mstBattle = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll( this.GetRaceManager().RaceId, this.GetRaceManager().StageIdx )[this.GetRaceManager().BattleNum];
		int getBattleBonusPoint = 0;
		if( this.GetRaceManager().PlayerRanking == 1 ){
			getBattleBonusPoint = mstBattle.get_battle_point1;
		}else if( this.GetRaceManager().PlayerRanking == 2 ){
			getBattleBonusPoint = mstBattle.get_battle_point2;
		}else if( this.GetRaceManager().PlayerRanking == 3 ){
			getBattleBonusPoint = mstBattle.get_battle_point3;
		}
		this.GetRaceManager().ResultData.g_GetBattleBonusPoint[this.GetRaceManager().StageNum, this.GetRaceManager().BattleNum] = getBattleBonusPoint;
	}

	public void SetZoom( Vector2 targetPos, float scale, float time ) {
		m_RacingStage.GetComponent<RaceStageZoom>().SetZoom( targetPos, scale, time );
	}

	/// <summary>
	/// Advances the tutorial dialog only when it is not animating, so taps during the animation are
	/// ignored.
	/// </summary>
	private void OnPushTutorialDialog() {
		if( this.RaceTutorialCtrl.IsPlayAnimeDialog() == false ){
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			this.RaceTutorialCtrl.ProcDialog();
		}
	}

	/// <summary>
	/// Ends the side fade started in BATTLE_RESULT_FADE_OUT: covers the screen, resets the zoom and
	/// moves on. Calls in any other state are ignored.
	/// </summary>
	public void EndFade() {
		switch( m_State ){
		case STATE.BATTLE_RESULT_FADE_OUT:
			m_FadePanel.GetComponent<UIPanel>().alpha = 1.0f;
			m_FadePanel.SetActive( true );
			SetZoom( Vector2.zero, 1f, 0.01f );
			m_State = STATE.BATTLE_RESULT_FADE_OUT_END;
			break;
		}
	}

	// レース中の各キャラのステータスボタンを押下した
	private void OnRacerInfoButton( GameObject btnObj ) {
		// Also advances the status-info tutorial step, then opens the parameter panel for the slot
		// stored in the button's intVal.
		if( this.RaceTutorialCtrl.IsExplainStatusInfo() == true ){
			this.RaceTutorialCtrl.ProcDialog();
		}
		SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
		int idx = btnObj.GetComponent<CtrlObject>().intVal;
		this.PlayerStatusInfo.EnterCharaParamInfoUI( GetRaceManager().PlayerData.g_CharaData[idx], this.TextureCache.GetPlayerSmallCardTexture( idx ) );
	}

	/// <summary>
	/// Retire works only during the player's attack, where it asks for confirmation, or during a
	/// tutorial dialog, where it acts at once. Other states ignore the button.
	/// </summary>
	private void OnRetireButton() {
		if( this.m_State == STATE.PLAYER_ATTACK ){
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			m_State = STATE.RETIRE_INIT;
		}else if( this.m_State == STATE.TUTORIAL ){
			m_State = STATE.RETIRE_PROC_INIT;
		}
	}

	/// <summary>
	/// Returns the active manager cast to RaceManager. The as cast yields null if another kind of
	/// manager is current.
	/// </summary>
	private RaceManager GetRaceManager() {
		var manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
		return manager;
	}

	/// <summary>
	/// Picks the BGM by priority. A rank worse than the clear rank plays BGM08. Otherwise, a
	/// present and unbeaten boss plays BGM05 in normal or tutorial races and BGM09 in others.
	/// Otherwise the race's own BGM plays. With ClearRank 3, rank 4 gets BGM08 even during a boss.
	/// </summary>
	public void PlayRaceStateBgm() {
		if( this.GetRaceManager().PlayerRanking > this.GetRaceManager().ClearRank ){
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm( SoundDefine.SOUND_ID.BGM08, false );
		}else if( this.GetRaceManager().BossData.g_IsExist == true && this.GetRaceManager().BossData.g_IsKnockOut == false ){
			if( RaceSelectRaceListBasePhase.currentRaceType == MstRace.RACE_TYPE.NOMAL || RaceSelectRaceListBasePhase.currentRaceType == MstRace.RACE_TYPE.TUTORIAL ){
				SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm( SoundDefine.SOUND_ID.BGM05, false );
			}else{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm( SoundDefine.SOUND_ID.BGM09, false );
			}
		}else{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm( (SoundDefine.SOUND_ID)this.GetRaceManager().RaceBgmId, false );
		}
	}

	/// <summary>
	/// Sums the fixed 5 by 5 grid of battle bonus points across all stages and battles.
	/// </summary>
	private int GetBattleBonusPoint() {
		int bbp = 0;
		for( int st = 0; st < 5; st++ ){
			for( int bt = 0; bt < 5; bt++ ){
				bbp += this.GetRaceManager().ResultData.g_GetBattleBonusPoint[st, bt];
			}
		}
		return bbp;
	}

	/// <summary>
	/// Builds the race result in DataFrameCtrl. It clears the reward lists and copies the 5 by 5
	/// bonus and ranking grids. It then totals money and exp from the race's base plus each stage,
	/// and lists every boss with an id above 0.
	/// </summary>
	private void CreateResultData(){
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceKnockDownBossIdList().Clear();
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceRewardIdList().Clear();
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRareRewardIdList().Clear();
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRewardIdList().Clear();
		for( int st = 0; st < 5; st++ ){
			for( int bt = 0; bt < 5; bt++ ){
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceBattleBonusPt( st, bt, this.GetRaceManager().ResultData.g_GetBattleBonusPoint[st, bt] );
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceResultRanking( st, bt, this.GetRaceManager().ResultData.g_ResultRanking[st, bt] );
			}
		}
		MstRace mstRace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData( this.GetRaceManager().RaceId );
		int getMoney = mstRace.money_rand;
		int getExp = mstRace.exp_rand;
		for( int st = 0; st < this.GetRaceManager().StageNumMax; st++ ){
			getExp += this.GetRaceManager().ResultData.g_GetExp[st];
			getMoney += this.GetRaceManager().ResultData.g_GetMoney[st];
			if( this.GetRaceManager().ResultData.g_KnockDownBossId[st] > 0 ){
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceKnockDownBossIdList().Add( this.GetRaceManager().ResultData.g_KnockDownBossId[st] );
			}
		}
		// ボーナス補正
		float bbpCorrectRate = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceBattleBonusCorrectValueAll.getCorrectValue( this.GetBattleBonusPoint() )/10000f;
		// テーブル補正
		getMoney = this.GetRaceManager().PlayerData.GetMoneyCorected( getMoney );
		getExp = this.GetRaceManager().PlayerData.GetExpCorrected( getExp );
		// ベース+ボーナス補正
		int getBonusMoney = (int)(getMoney*bbpCorrectRate)-getMoney;
		// The rate is the correction value for the total bonus points divided by 10000, so 12000
		// gives 1.2. After the player corrections, money of 500 gives a bonus of
		// (int)(500*1.2)-500 = 100, and 600 is stored. A rate below 1 gives a negative bonus.
		int getBonusExp = (int)(getExp*bbpCorrectRate)-getExp;

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceGetMoney( getMoney+getBonusMoney );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceGetExp( getExp+getBonusExp );

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceGetBonusMoney( getBonusMoney );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceGetBonusExp( getBonusExp );

		// Reward ids are copied from the player data's lists.
		foreach( int rewardId in this.GetRaceManager().PlayerData.g_GetRewardList ){
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceRewardIdList().Add( rewardId );
		}
		foreach( int cardId in this.GetRaceManager().PlayerData.g_GetBossRareRewardList ){
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRareRewardIdList().Add( cardId );
		}
		foreach( int cardId in this.GetRaceManager().PlayerData.g_GetBossRewardList ){
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRewardIdList().Add( cardId );
		}

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceEventOvertakeNum( this.GetRaceManager().EventTotalOvertakeNum );
	}

	/// <summary>
	/// Applies the sky and the three ground layers named by StageMapData, taking the textures from
	/// the stage cache filled in startPhase.
	/// </summary>
	private void ChangeBackGroundTexture(){
		RaceStage stage = this.StageObj.GetComponent<RaceStage>();
		stage.SetSkyTexture( this.TextureCache.GetStageTexture( this.GetRaceManager().StageMapData.g_SkyFileName ) );
		stage.SetBackGroundTexture( this.TextureCache.GetStageTexture( this.GetRaceManager().StageMapData.g_BackGroundFileName ) );
		stage.SetMiddleGroundTexture( this.TextureCache.GetStageTexture( this.GetRaceManager().StageMapData.g_MiddleGroundFileName ) );
		stage.SetNearGroundTexture( this.TextureCache.GetStageTexture( this.GetRaceManager().StageMapData.g_NearGroundFileName ) );
	}

	/// <summary>
	/// Opens a frame window as the waiting dialog and asks the server to check the chosen product.
	/// requestShopPurchaseCheck handles the answer.
	/// </summary>
	private void RequestShopPurchaseCheck( ){
		this.m_DialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( FrameWindow.PREFAB_PATH );
		FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog( this.m_DialogId ).GetComponent<FrameWindow>();
		dialog.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.CAPTION );
		dialog.body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal( DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.BODY );
		SingletonMonoBehaviour<NetworkCtrl>.Instance.shop_purchase_check( new RequestBase.requestDelegat( requestShopPurchaseCheck ), this.m_PurchaseGoods.mShopGoods.mProductID );
	}

	private void StartPurchase( ){
		SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startPurchase( this.m_PurchaseGoods.mShopGoods.mProductID );
	}

	/// <summary>
	/// レース結果リクエスト.
	/// </summary>
	private void RequestRaceResult() {
		// Builds per-stage bonus sums for stages 0 to StageNum-1. StageNum has already passed the
		// last stage, so 3 stages give 3 entries. The money, exp and reward lists sent are the
		// ones CreateResultData stored just before.
		List<int> getBbpList = new List<int>();
		for( int i = 0; i < GetRaceManager().StageNum; i++ ){
			int getBattleBonusPt = 0;
			for( int j = 0; j < 5; j++ ){
				getBattleBonusPt += this.GetRaceManager().ResultData.g_GetBattleBonusPoint[i, j];
			}
			getBbpList.Add( getBattleBonusPt );
		}
		SingletonMonoBehaviour<NetworkCtrl>.Instance.race_result( new RequestBase.requestDelegat( requestRaceResultSuccess ), this.GetRaceManager().RaceId, GetBattleBonusPoint(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetExp, SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceGetMoney, SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceRewardIdList().ToArray(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRareRewardIdList().ToArray(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceBossRewardIdList().ToArray(), getBbpList.ToArray(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceKnockDownBossIdList().ToArray(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter.user_id, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.current_deck_idx, SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceEventOvertakeNum );
	}


/*==========================================================*/
/* コールバック												*/
/*==========================================================*/
	private void requestAssetBundleSuccessLoadTexture( AssetData asset_data ){
		// Unsubscribes itself, then files the texture by the batch's LoadType: boss and stage
		// textures by asset name, others without a name. Finally it unloads the bundle.
		asset_data.callbackSuccess -= new AssetData.requestDelegat( requestAssetBundleSuccessLoadTexture );
		switch( this.TextureCache.LoadType ){
		case RaceTextureCache.LOAD_TYPE.BOSS:
			this.TextureCache.SetBossTexture( asset_data.fileName, asset_data.mainAssetObject as Texture );
			break;
		case RaceTextureCache.LOAD_TYPE.STAGE:
			this.TextureCache.SetStageTexture( asset_data.fileName, asset_data.mainAssetObject as Texture );
			break;
		default:
			this.TextureCache.SetTexture( asset_data.mainAssetObject as Texture );
			break;
		}
		SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( asset_data.fileName );
	}

	/// <summary>
	/// Refreshes the player and both new-card lists from the response, parsing each card id with
	/// int.Parse. Event races also store the score. The result flow then moves to
	/// RESULT_CONNECT_END.
	/// </summary>
	private void requestRaceResultSuccess( RequestBase nobj ) {
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceNewCardIdList().Clear();
		RequestAPItoMSGP res = (RequestAPItoMSGP)nobj;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update( res.response["player"]as IDictionary );
		IList raceCardList = res.response["new_card_list"]as IList;
		foreach( object obj in raceCardList ){
			int cardId = int.Parse( obj.ToString() );
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.addNewCardIdList( cardId );
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.addRaceNewCardIdList( cardId );
		}
		if( this.GetRaceManager().IsPlayEventRace == true ){
			int getScore = int.Parse( res.response["get_score"].ToString() );
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.setRaceEventScore( getScore );
		}
		m_State = STATE.RESULT_CONNECT_END;
	}

	/// <summary>
	/// Updates the player from the response and starts the retry.
	/// </summary>
	private void requestRaceContinueSuccess( RequestBase nobj ) {
		RequestAPItoMSGP res = (RequestAPItoMSGP)nobj;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update( res.response["player"]as IDictionary );
		m_State = STATE.RETRY_INIT;
	}

	/// <summary>
	/// An err_code of 0 means the check passed: the store purchase starts and the flow waits in
	/// CONTINUE_PURCHASE_WAIT with the frame window still open. Otherwise the error texts are kept
	/// and the frame window is closed, and CONTINUE_PURCHASE_CHECK_FAILED_INIT shows them.
	/// </summary>
	private void requestShopPurchaseCheck( RequestBase nobj ){
		if( nobj.head.err_code == 0 ){
			this.StartPurchase();
			this.m_State = STATE.CONTINUE_PURCHASE_WAIT;
			return;
		}
		this.m_DialogTitleText = nobj.head.err_title;
		this.m_DialogBodyText = nobj.head.err_msg;
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( this.m_DialogId );
		this.m_State = STATE.CONTINUE_PURCHASE_CHECK_FAILED_INIT;
	}

	/// <summary>
	/// 商品購入通知リクエスト完了時のコールバック
	/// </summary>
	private void requestGoodsBuySuccess( RequestBase nobj ) {
		// Updates the player and the card cap, then starts consuming the product.
		// CONTINUE_CONSUME_WAIT watches the result.
		RequestAPItoMSGP res = (RequestAPItoMSGP)nobj;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update( res.response["player"] as IDictionary );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCarNumMax( int.Parse( res.response["card_num_max"].ToString() ) );
		SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startConsume( m_PurchaseGoods.mShopGoods.mProductID );
		m_State = STATE.CONTINUE_CONSUME_WAIT;
	}
}
