/*
 * Runs one battle round of a race as two state machines that the caller polls. UpdateEnemyAttack
 * runs the rival side's overtaking. UpdatePlayerAttack runs the player's whole attack: choosing
 * the assist count, picking the ace and assist racers, reordering the lineup, talk and skill
 * effects, overtaking and the overtake battle, then the card reward and the goal line. Each call
 * advances at most one state and returns true only on the call that ends the sequence, which also
 * resets that machine to INIT. Some states wait for SelectRacer, EndAssistNumSelect or the
 * End*Effect methods to set the fields they poll. Both machines share m_Timer and m_OverTakeNum,
 * and they reach all race data through GetRaceManager and GetRacePhase on every call.
 */
using UnityEngine;

//--------------------------------------------------------------
/// <summary>
/// 対戦状態管理
/// </summary>
//--------------------------------------------------------------
public class BattleManager : MonoBehaviour {
	//**************************************************
	// 定数・列挙型
	//**************************************************

	// 敵の攻撃状態
	public enum ENEMY_ATTACK_STATE : int {
		/// <summary>
		/// The enemy sequence runs INIT, OVER_TAKE_INIT, OVER_TAKE, OVER_TAKE_END, END, and END
		/// returns to INIT while reporting completion.
		/// </summary>
		INIT = 0,						// 初期化処理
		OVER_TAKE_INIT ,				// 追い抜き初期化
		OVER_TAKE ,						// 追い抜き

		OVER_TAKE_END,					// 追い抜き終了処理
		END ,							// 終了処理
	} ;

	// プレイヤーの攻撃状態
	public enum PLAYER_ATTACK_STATE : int {
		/// <summary>
		/// States are set only by assignments in UpdatePlayerAttack and SelectRacer and are only
		/// compared for equality, so their declared order does not drive the flow. Within each
		/// INIT/ongoing/END group, INIT does one-time setup, the middle state waits frame by frame,
		/// and END hands off to the next group.
		/// </summary>
		INIT = 0,							// 初期化処理

		ASSIST_NUM_SELECT_INIT ,
		ASSIST_NUM_SELECT ,					// 協力目標本数のチュートリアル説明状態
		ASSIST_NUM_SELECT_END ,

		STATUS_INFO_INIT ,					// ドラッグチュートリアル状態
		STATUS_INFO ,						// ドラッグチュートリアル状態
		STATUS_INFO_END,					// ドラッグチュートリアル状態

		ACE_SELECT_INIT ,					// アースレーサー選択開始
		ACE_SELECT ,						// アースレーサー選択

		ACE_SELECT_END , 					// アースレーサー選択終了

		ACE_LINE_INIT ,						// 列順序変更開始
		ACE_LINE ,							// 列順序変更

		ACE_LINE_END , 							// 列順序変更終了

		ASSIST_SELECT_INIT ,				// 応援レーサー選択開始
		ASSIST_SELECT ,						// 応援レーサー選択

		ASSIST_SELECT_END , 				// 応援レーサー選択終了

		ASSIST_LINE_INIT ,						// レーサー順序変更開始
		ASSIST_LINE ,							// レーサー順序変更

		ASSIST_LINE_END , 							// レーサー順序変更終了

		LINE_INIT ,							// 整列開始
		LINE ,								// 整列

		LINE_END ,							// 整列終了

		TALK_CHECK ,						// スメラク状態チェック

		TALK_INIT ,							// スメラク初期化
		TALK ,								// スメラク
		TALK_END ,							// スメラク終了

		TALK_EFFECT_INIT ,					// スメラク演出初期化
		TALK_EFFECT ,						// スメラク演出
		TALK_EFFECT_END ,					// スメラク演出終了

		SKILL_CHECK ,						// 応援スキル状態チェック
		SKILL_INIT ,						// 応援スキル初期化
		SKILL ,								// 応援スキル
		SKILL_END ,							// 応援スキル終了

		SKILL_EFFECT_INIT ,					// 応援スキル演出初期化
		SKILL_EFFECT ,						// 応援スキル演出
		SKILL_EFFECT_END ,					// 応援スキル演出終了

		ATK_START_EFFECT_INIT ,				// 攻撃開始演出初期化
		ATK_START_EFFECT ,					// 攻撃開始演出
		ATK_START_EFFECT_END ,				// 攻撃開始演出終了

		OVER_TAKE_EFFECT_INIT ,				// 追い抜き演出初期化

		OVER_TAKE_INIT ,					// 追い抜き初期化
		OVER_TAKE ,							// 追い抜き

		OVER_TAKE_BATTLE_INIT ,				// 追い抜きバトル初期化
		OVER_TAKE_BATTLE_WAIT ,				// 追い抜きバトル準備待ち
		OVER_TAKE_BATTLE ,					// 追い抜きバトル

		BOSS_OVER_TAKE_BATTLE_INIT ,		// ボス追い抜きバトル初期化
		BOSS_OVER_TAKE_BATTLE_WAIT ,		// ボス追い抜きバトル準備待ち

		OVER_TAKE_END ,						// 追い抜き終了

		OVER_TAKE_BATTLE_END ,				// 追い抜きバトル終了

		SELECT_RESET_INIT ,					// 順位リセット開始
		SELECT_RESET ,						// 順位リセット
		SELECT_RESET_END ,					// 順位リセット終了

		GET_CARD_INIT ,						// カードゲット初期化
		GET_CARD ,							// カードゲット
		GET_CARD_END ,						// カードゲット終了

		ATTACK_END_INIT ,					// 攻撃完了初期化
		ATTACK_END ,						// 攻撃完了

		GOAL_INIT , 						// 終了初期化
		GOAL ,
		GOAL_END ,

		END ,								// 終了
	} ;

	//**************************************************
	// 変数
	//**************************************************

	// ステートマシン
	ENEMY_ATTACK_STATE m_EnemyAttackState ;
	/// <summary>
	/// SelectRacer also reads and advances this state, so a selection tap only has an effect while
	/// it is ACE_SELECT or ASSIST_SELECT.
	/// </summary>
	PLAYER_ATTACK_STATE m_PlayerAttackState ;

	/// <summary>
	/// Both machines write this count. The enemy side limits it to the places below the player, and
	/// the player side limits it to the places above.
	/// </summary>
	int m_OverTakeNum ;							// 追い抜き人数
	/// <summary>
	/// A countdown in seconds, reduced by Time.deltaTime in the waiting states. Whichever state set
	/// it last owns the value.
	/// </summary>
	float m_Timer ;								// タイマー
	int m_Counter ;								// カウンター

	//-------------------------------------
	/// プレイ用フラグ
	//-------------------------------------
	bool m_IsWinOvertakeBattlePlayer ;		// 追い抜きバトルの勝利判定
	/// <summary>
	/// Reset to false at Start and whenever an overtake battle begins. For a boss battle it takes
	/// the knockout result.
	/// </summary>
	bool m_IsWinPlayer ;					// 勝利判定

	/// <summary>
	/// Set in TALK_CHECK when a talk is pending and cleared once the talk actually starts.
	/// </summary>
	bool m_IsTalk ;
	/// <summary>
	/// The character at the front of the lineup when TALK_CHECK fires. The talk, skill, gauge and
	/// damage steps all use it.
	/// </summary>
	int m_RunPlayerIdx ;
	bool m_IsEndAssistNumSelect ;			// 応援目標本数の選択が完了したか
	bool m_IsEndSkillEffect ;				// 応援スキルの演出が完了したか
	bool m_IsEndGetCardEffect ;				// カードゲットの演出が完了したか
	bool m_IsEndAttackStartEffect ;			// 攻撃開始演出が完了したか
	bool m_IsStartOvertakeBattle ;			// 追い抜きバトルに参加するかどうか
	/// <summary>
	/// The ranking captured in INIT. GOAL_INIT subtracts the final ranking from it to count the
	/// places gained.
	/// </summary>
	int m_PlayerAttackStartRanking ;		// レーサーの攻撃状態の開始時のランキング
	/// <summary>
	/// Zero-based index of the current attack turn. A racer whose g_ActionTurn equals it is the one
	/// acting now.
	/// </summary>
	int m_PlayerTurnNum ;

	//**************************************************
	// 関数
	//**************************************************

	//--------------------------------------------------------------
	/// <summary>
	/// Start this instance.
	/// </summary>
	//--------------------------------------------------------------
	void Start () {
		// Unity calls Start once before the first frame, so both machines sit at INIT before any
		// update call.
		m_EnemyAttackState = ENEMY_ATTACK_STATE.INIT ;
		m_PlayerAttackState = PLAYER_ATTACK_STATE.INIT ;
		
		m_IsWinPlayer = false ;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 敵の攻撃状態の更新
	/// </summary>
	/// <returns><c>true</c>, if enemy attack was updated, <c>false</c> otherwise.</returns>
	//--------------------------------------------------------------
	public bool UpdateEnemyAttack(){
		//---------------------------------------------------
		// 状態に分けて処理
		//---------------------------------------------------
		switch( m_EnemyAttackState ){
		//-------------------------------------
		// 初期化処理
		//-------------------------------------
		case ENEMY_ATTACK_STATE.INIT :
			// Clearing the count and the boss flag keeps values from the previous round out of the
			// ranking math in the next state.
			m_OverTakeNum = 0 ;
			GetRacePhase().IsEnterBoss = false ;
			m_EnemyAttackState = ENEMY_ATTACK_STATE.OVER_TAKE_INIT ;
			break ;
			
		//-------------------------------------
		// 追い抜き初期化
		//-------------------------------------
		case ENEMY_ATTACK_STATE.OVER_TAKE_INIT :
			// 追い抜く
			m_OverTakeNum = GetRacePhase().BattleRace.GetOvertakeEnemyAttackNum();
			// Only HEAVY enemy strength passes the ace-overtake flag to CreateOvertakeEnemy.
			bool _IsOverTakeAceRacer = (GetRacePhase().BattleRace.EnemyAttackStrength == BattleRaceCtrl.ENEMY_ATTACK_STRENGTH.HEAVY);

			// 最下位を超えたら、最下位まで追い抜かれる
			int _OverTakePlayerRanking = GetRaceManager().PlayerRanking + m_OverTakeNum;
			// This limits how far the player can be pushed down. Example: ranking 8, count 4 and
			// maximum 10 give 12, which is over the limit, so the count becomes 10 − 8 = 2 and the
			// player ends exactly last. IsEnterBoss is then judged from this post-overtake
			// ranking, before the enemies are created, because CreateOvertakeEnemy takes it as an
			// argument.
			if (_OverTakePlayerRanking > GetRaceManager().RankingNumMax)
			{
				m_OverTakeNum = GetRaceManager().RankingNumMax - GetRaceManager().PlayerRanking;
			}

			// ボスに突入するか
			GetRacePhase().IsEnterBoss = GetRacePhase().BattleRace.IsEnterBoss(GetRaceManager().PlayerRanking + m_OverTakeNum);

			// 敵の分信
			GetRacePhase().BattleRacer.CreateOvertakeEnemy( m_OverTakeNum, _IsOverTakeAceRacer, GetRacePhase().IsEnterBoss) ;
			
			// The enemies now exist with the limited count, and the next state animates them
			// passing.
			m_EnemyAttackState = ENEMY_ATTACK_STATE.OVER_TAKE ;
			break ;
			
		//-------------------------------------
		// 追い抜き
		//-------------------------------------
		case ENEMY_ATTACK_STATE.OVER_TAKE :
			bool _IsOverTake = false ;
			// While the helmet tutorial is explaining, the tutorial update runs instead and
			// _IsOverTake stays false. The machine therefore holds in OVER_TAKE until that
			// explanation ends.
			if( !GetRacePhase().RaceTutorialCtrl.IsExplainRacerHelmet() ){
				_IsOverTake = GetRacePhase().BattleRacer.UpdateOvertakeEnemy();
			}
			else{
				GetRacePhase().BattleRacer.UpdateTutorialOvertakeEnemy();
			}
			// Once the pass finishes, the enemy's remaining skill turns go down, a sound plays and
			// a one-second delay starts before the enemies are removed.
			if( _IsOverTake ){
				// 攻撃スキル減らす
				GetRaceManager().EnemyData.ReduceRemainBattleSkill() ;

				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_10 ) ;

				m_EnemyAttackState = ENEMY_ATTACK_STATE.OVER_TAKE_END ;
				m_Timer = 1.0f ;
			}
			break ;
			
		//-------------------------------------
		// 追い抜き終了処理
		//-------------------------------------
		case ENEMY_ATTACK_STATE.OVER_TAKE_END :
			// Counts down the 1.0 s set above, so the passing enemies stay on screen until it
			// reaches zero.
			m_Timer -= Time.deltaTime ;
			if( m_Timer <= 0.0f ){
				// レーサーを消す
				GetRacePhase().BattleRacer.ClearEnemy() ;

				m_EnemyAttackState = ENEMY_ATTACK_STATE.END ;
			}
			break ;
			
		//-------------------------------------
		// 終了処理
		//-------------------------------------
		case ENEMY_ATTACK_STATE.END :
			// Resetting to INIT before returning true lets the next call start a fresh enemy
			// attack.
			m_EnemyAttackState = ENEMY_ATTACK_STATE.INIT ;
			return true ;
		}
		
		// false means the sequence is still running and the caller should keep calling.
		return false ;
	}
	
	//--------------------------------------------------------------
	/// <summary>
	/// Updates the player attack.
	/// </summary>
	/// <returns><c>true</c>, if player attack was updated, <c>false</c> otherwise.</returns>
	//--------------------------------------------------------------
	public bool UpdatePlayerAttack( ){	
		//---------------------------------------------------
		// 状態に分けて処理
		//---------------------------------------------------
		switch( m_PlayerAttackState ){
		//-------------------------------------
		// 初期化処理
		//-------------------------------------
		case PLAYER_ATTACK_STATE.INIT :
			// Per-round reset. It clears the overtake counts and the turn counter, records the
			// starting ranking, and clears the ace and assist choices in the status panel.
			m_OverTakeNum= 0 ;
			GetRaceManager().EventOvertakeNum = 0 ;
			m_PlayerAttackStartRanking = GetRaceManager().PlayerRanking ;
			m_PlayerTurnNum = 0 ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT_INIT ;
			
			GetRacePhase().PlayerStatusInfo.ResetAce();
			GetRacePhase().PlayerStatusInfo.ResetAssist();
			break ;

		//-------------------------------------
		// 協力目標選択開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT_INIT :
			// Zeroes the assist count and shows the selection effect. ASSIST_NUM_SELECT then waits
			// until EndAssistNumSelect sets m_IsEndAssistNumSelect.
			m_IsEndAssistNumSelect = false ;
			GetRaceManager().PlayerData.g_AssistRacerNum = 0 ;
			GetRacePhase().BattleUIEffect.CreateAssistNumSelectEffect() ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT ;

			// チュートリアル
			if( GetRacePhase().RaceTutorialCtrl.IsExplainAssistSelectNum() ){
				// The tutorial starts after the next state is already set, so whenever this
				// machine is polled again it resumes in ASSIST_NUM_SELECT, still waiting for the
				// flag.
				GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
			}
			break ;

		//-------------------------------------
		// 協力目標人数選択中
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT :
			if( m_IsEndAssistNumSelect ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT_END ;
			}
			break ;

		//-------------------------------------
		// 協力目標選択終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_NUM_SELECT_END :
			// The drag tutorial states are inserted only when the tutorial wants to explain the
			// status info. Otherwise flow goes straight to ace selection.
			if( GetRacePhase().RaceTutorialCtrl.IsExplainStatusInfo() ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.STATUS_INFO_INIT ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_SELECT_INIT ;
			}
			break ;



		//-------------------------------------
		// ドラッグチュートリアル初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.STATUS_INFO_INIT :
			// タップ許可するレーサーを設定
			for( int i = 0 ; i < 6 ; ++i ){
				// Each of the six lineup slots takes its select guard setting from the tutorial's
				// per-racer flag, which limits which racers respond to taps.
				GetRacePhase().PlayerStatusInfo.SetActiveRacerSelectGuard( 
						i, GetRacePhase().RaceTutorialCtrl.GetOperateSelectRacerFlag(i) 
				) ;
			}

			// 他の操作をできなくする
			GetRacePhase().PlayerStatusInfo.SetEnableRacerDrag( false ) ;
			// Drag is disabled here and re-enabled only in STATUS_INFO_END, so that state must run
			// to turn it back on.
			GetRacePhase().PlayerStatusInfo.SetActiveTouchGuard( false ) ;

			GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.STATUS_INFO ;
			break ;

		//-------------------------------------
		// ドラッグチュートリアル
		//-------------------------------------
		case PLAYER_ATTACK_STATE.STATUS_INFO :
			// Moving on needs both the tutorial's end and the parameter info UI to be closed.
			if( GetRacePhase().RaceTutorialCtrl.IsEndExplainStatusInfo() && !GetRacePhase().PlayerStatusInfo.IsActiveCharaParameterInfoUI() ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.STATUS_INFO_END ;
			}
			break ;

		//-------------------------------------
		// ドラッグチュートリアル終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.STATUS_INFO_END :
			GetRacePhase().PlayerStatusInfo.SetEnableRacerDrag( true ) ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_SELECT_INIT ;
			break ;


		//-------------------------------------
		// アースレーサー【セレクション開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_SELECT_INIT :
			// 発動中の応援スキルスキルがあったら、応援キャラSE
			for( int i = 0 ; i < 6 ; ++i ){
				// Plays the sound once if any of the six racers has an assist skill ready. The
				// break stops checking after the first one found.
				if( GetRaceManager().PlayerData.g_CharaData[i].g_IsCanExerciseAssistSkill ){
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_13 ) ;// 【ホ長押し】
					break ;
				}
			}

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_SELECT ;
			GetRacePhase().BattleUIEffect.CreateAceRacerSelectEffect();

			// チュートリアル
			if( GetRacePhase().RaceTutorialCtrl.IsExplainAceSelect() ){
				// タップ許可するレーサーを設定
				for( int i = 0 ; i < 6 ; ++i ){
					GetRacePhase().PlayerStatusInfo.SetActiveRacerSelectGuard( 
							i, GetRacePhase().RaceTutorialCtrl.GetOperateSelectRacerFlag(i) 
					) ;
				}
				GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
			}
			else{
				// Outside the tutorial, all selection guards are cleared so any racer can be
				// picked.
				GetRacePhase().PlayerStatusInfo.ClearRacerSelectGuard() ;
			}
			break ;
			
		//-------------------------------------
		// アースレーサー【セレクション】
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_SELECT :
			// Does nothing on purpose; only SelectRacer moves this state on, to ACE_SELECT_END.
			break ;
			
		//-------------------------------------
		// アースレーサー【セレクション】終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_SELECT_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_LINE_INIT ;
			break ;
			
		//-------------------------------------
		// レーサー順序変更開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_LINE_INIT :
			// アースレーサーを最後列に移動
			int _AceSeq = 0 ;
			// Finds the ace's position in the lineup. If the ace index is not found, _AceSeq stays
			// 0.
			for( int i = 0 ; i < 6 ; ++i ){
				if( GetRaceManager().PlayerData.g_AceRacerIdx == GetRaceManager().PlayerData.g_AlignmentSeq[i] ){
					_AceSeq = i ;
					break ;
				}
			}

			// アースレーサーが最後列でなければ
			bool _IsAceLIneMove = (_AceSeq != (6-1)) ;
			// Moves the ace to the last slot by shifting the racers behind it forward one place.
			// Example: lineup [3,0,5,1,2,4] with ace 0 at position 1 becomes [3,5,1,2,4,0].
			// ACE_LINE then animates the change; if the ace is already last, the animation is
			// skipped.
			if( _IsAceLIneMove ){
				for( int i = _AceSeq ; i < (6-1) ; ++i ){
					GetRaceManager().PlayerData.g_AlignmentSeq[i] = GetRaceManager().PlayerData.g_AlignmentSeq[i+1] ;
				}
				GetRaceManager().PlayerData.g_AlignmentSeq[(6-1)] = GetRaceManager().PlayerData.g_AceRacerIdx ;

				m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_LINE ;
			}
			else{
				// 終了処理へ
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_LINE_END ;
			}
			break ;
			
		//-------------------------------------
		// レーサー順序変更
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_LINE :
			// Polled until BattleRacer reports that the ace's interchange movement has finished.
			if( GetRacePhase().BattleRacer.UpdateInterchangePlayer(GetRaceManager().PlayerData.g_AceRacerIdx) ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_LINE_END ;
			}
			break ;
			
		//-------------------------------------
		// レーサー順序変更終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_LINE_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_SELECT_INIT ;
			break ;
			
		//-------------------------------------
		// 応援レーサー【セレクション開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_SELECT_INIT :
			// Hides the boss window and switches off the retire button guard while an assist racer
			// is chosen. ASSIST_SELECT_END turns the guard back on, and OVER_TAKE_EFFECT_INIT
			// shows the boss window again.
			if( GetRaceManager().BossData.g_IsExist ){
				GetRacePhase().RaceInfo.SetActiveBossWindow( false ) ;
			}
			GetRacePhase().RaceInfo.SetActiveRetireButtonGuard( false ) ;

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_SELECT ;
			GetRacePhase().PlayerStatusInfo.ResetAssist();
			// The selection effect is given the one-based turn number.
			GetRacePhase().BattleUIEffect.CreateAssistRacerSelectEffect( m_PlayerTurnNum+1 ) ;

			// チュートリアル
			if( GetRacePhase().RaceTutorialCtrl.IsExplainAssistSelect() ){
				// タップ許可するレーサーを設定
				for( int i = 0 ; i < 6 ; ++i ){
					GetRacePhase().PlayerStatusInfo.SetActiveRacerSelectGuard( 
							i, GetRacePhase().RaceTutorialCtrl.GetOperateSelectRacerFlag(i) 
					) ;
				}
				GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
			}
			else{
				GetRacePhase().PlayerStatusInfo.ClearRacerSelectGuard() ;
			}
			break ;
			
		//-------------------------------------
		// 応援レーサー【セレクション】
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_SELECT :
			// Waits for SelectRacer, which stores m_PlayerTurnNum as the chosen racer's
			// g_ActionTurn and moves to ASSIST_SELECT_END.
			break ;
			
		//-------------------------------------
		// 応援レーサー【セレクション】終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_SELECT_END :
			GetRacePhase().RaceInfo.SetActiveRetireButtonGuard( true ) ;

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_LINE_INIT ;
			break ;
			
		//-------------------------------------
		// レーサー順序変更開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_LINE_INIT :
			// これから攻撃するレーサーを先頭に。
			int _SeqIdx = 0 ;
			// Finds the character whose g_ActionTurn matches this turn. With no break, the last
			// match wins, and 0 is used if none matches. On the ace's turn this finds the ace,
			// because SelectRacer gave the ace g_AssistRacerNum.
			for( int i = 0 ; i < 6 ; ++i ){
				if( GetRaceManager().PlayerData.g_CharaData[i].g_ActionTurn == m_PlayerTurnNum ){
					_SeqIdx = i ;
				}
			}

			int _TurnAttackRacerSeq = 0 ;
			// Then finds where that character stands in the lineup.
			for( int i = 0 ; i < 6 ; ++i ){
				if( _SeqIdx == GetRaceManager().PlayerData.g_AlignmentSeq[i] ){
					_TurnAttackRacerSeq = i ;
					break ;
				}
			}

			bool _IsMoveAssistRacer = (_TurnAttackRacerSeq != 0) ;
			// Shifts the racers ahead of it back one place and puts it in front. Example:
			// [3,5,1,2,4,0] with character 1 at position 2 becomes [1,3,5,2,4,0]. ASSIST_LINE
			// animates the change only when the racer actually moved.
			if( _IsMoveAssistRacer ){
				// レーサーリストの並びを変更
				for( int i = _TurnAttackRacerSeq ; i > 0 ; --i ){
					GetRaceManager().PlayerData.g_AlignmentSeq[i] = GetRaceManager().PlayerData.g_AlignmentSeq[i-1] ;
				}
				GetRaceManager().PlayerData.g_AlignmentSeq[0] = _SeqIdx ;

				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_LINE ;
			}
			else{
				// 終了処理へ
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_LINE_END ;
			}
			break ;
			
		//-------------------------------------
		// レーサー順序変更
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_LINE :
			// 応援レーサーを差し替え
			if( GetRacePhase().BattleRacer.UpdateInterchangePlayer(GetRaceManager().PlayerData.g_AlignmentSeq[0]) ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_LINE_END ;
			}
			break ;
			
		//-------------------------------------
		// レーサー順序変更終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_LINE_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.LINE_INIT ;
			break ;
			
		//-------------------------------------
		// 整列開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.LINE_INIT :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.LINE ;
			break ;
			
		//-------------------------------------
		// 整列
		//-------------------------------------
		case PLAYER_ATTACK_STATE.LINE :
			// Polled until BattleRacer reports that the lineup movement is done.
			if( GetRacePhase().BattleRacer.UpdateLinePlayer() ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.LINE_END ;
			}
			break ;
			
		//-------------------------------------
		// 整列終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.LINE_END :
			// Zooms the camera to a point offset from the leader's local position by 25 on x and
			// 10 on y, passing 1.25 and 0.2 to SetZoom. TALK_CHECK then waits 0.3 s.
			Vector2 _CameraPos = Vector2.zero ;
			_CameraPos.x = GetRacePhase().BattleRacer.PlayerRacerLeader.transform.localPosition.x + 25.0f ;
			_CameraPos.y = GetRacePhase().BattleRacer.PlayerRacerLeader.transform.localPosition.y + 10.0f ;
			GetRacePhase().SetZoom( _CameraPos, 1.25f, 0.2f ) ;

			m_Timer = 0.3f ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK_CHECK ;
			break ;
			
		//-------------------------------------
		// スメラク状態チェック
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_CHECK :
			// After the 0.3 s delay, records whether a talk is pending and which racer runs this
			// turn. The runner is the front of the lineup that the ASSIST_LINE states just
			// arranged.
			m_Timer -= Time.deltaTime ;
			if( m_Timer <= 0.0f ){
				// スメラク状態
				m_IsTalk = GetRacePhase().BattleRace.IsTalkPlayer() ;
				m_RunPlayerIdx = GetRaceManager().PlayerData.g_AlignmentSeq[0] ;

				m_PlayerAttackState = m_IsTalk ? PLAYER_ATTACK_STATE.TALK_INIT : PLAYER_ATTACK_STATE.SKILL_CHECK ;
			}
			break ;

		//-------------------------------------
		// 仲良しレーサー初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_INIT :
			// 仲良しレーサーが攻撃するレーサーだったら
			if( GetRacePhase().PlayerTalk.UpRacerIdx == m_RunPlayerIdx || GetRacePhase().PlayerTalk.DownRacerIdx == m_RunPlayerIdx  ){
				// A talk starts only when the runner is one of the two talking partners. Otherwise
				// flow goes to SKILL_CHECK without a talk.
				GetRacePhase().PlayerTalk.StartTalk();
				m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK ;
				m_IsTalk = false ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_CHECK ;
			}
			break ;

		//-------------------------------------
		// 仲良しレーサー
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK :
			// Waits for the talk presentation to report that it has ended.
			if( GetRacePhase().PlayerTalk.IsEnd() ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK_END ;
			}
			break ;

		//-------------------------------------
		// 仲良しレーサー終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK_EFFECT_INIT ;
			break ;

		//-------------------------------------
		// 仲良し演出初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_EFFECT_INIT :
			// Each partner's attack value is read before and after g_IsTalk is set, so the
			// status-up effect shows exactly the change that flag causes. If the flag were set
			// before the first read, both reads would match. TALK_EFFECT then waits 2 s.
			float _BeforeUpRacerData = GetRaceManager().PlayerData.GetAttackCollectionValue( GetRacePhase().PlayerTalk.UpRacerIdx, true ) ;
			float _BeforeDownRacerData = GetRaceManager().PlayerData.GetAttackCollectionValue( GetRacePhase().PlayerTalk.DownRacerIdx, true ) ;

			GetRaceManager().PlayerData.g_CharaData[GetRacePhase().PlayerTalk.UpRacerIdx].g_IsTalk = true ;
			GetRaceManager().PlayerData.g_CharaData[GetRacePhase().PlayerTalk.DownRacerIdx].g_IsTalk = true ;

			float _AfterUpRacerData = GetRaceManager().PlayerData.GetAttackCollectionValue( GetRacePhase().PlayerTalk.UpRacerIdx, true ) ;
			float _AfterDownRacerData = GetRaceManager().PlayerData.GetAttackCollectionValue( GetRacePhase().PlayerTalk.DownRacerIdx, true ) ;
						
			GetRacePhase().BattleUIEffect.CreateStatusUpEffect( GetRacePhase().BattleRacer.GetPlayerObjFromCharaId(GetRacePhase().PlayerTalk.UpRacerIdx), _AfterUpRacerData, _BeforeUpRacerData ) ;
			GetRacePhase().BattleUIEffect.CreateStatusUpEffect( GetRacePhase().BattleRacer.GetPlayerObjFromCharaId(GetRacePhase().PlayerTalk.DownRacerIdx), _AfterDownRacerData, _BeforeDownRacerData ) ;

			m_Timer = 2.0f ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK_EFFECT ;

			break ;

		//-------------------------------------
		// 応援スキル状態チェック
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SKILL_CHECK :
			// 攻撃するプレイヤーのフラグで演出状態に移行するかチェック
			if( GetRaceManager().PlayerData.g_CharaData[m_RunPlayerIdx].g_IsCanExerciseAssistSkill ){
				// Only a runner whose assist skill is ready goes through the skill states.
				// Otherwise flow goes straight to the attack-start effect.
				m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_INIT ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ATK_START_EFFECT_INIT ;
			}
			break ;

		//-------------------------------------
		// 応援スキル初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SKILL_INIT :
			// The flag is cleared before the effect is shown, and SKILL waits until EndSkillEffect
			// sets it.
			m_IsEndSkillEffect = false ;
			GetRacePhase().BattleUIEffect.CreateSkillEffect( m_RunPlayerIdx ) ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL ;
			break ;

		//-------------------------------------
		// 応援スキル発動
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SKILL :
			if( m_IsEndSkillEffect ){
				// スキル回数を減らす
				GetRaceManager().PlayerData.g_CharaData[m_RunPlayerIdx].g_IsCanExerciseAssistSkill = false ;

				// The runner's ready flag was cleared just above, so a later SKILL_CHECK for the
				// same racer skips the skill.
				m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_END ;
			}
			break ;

		//-------------------------------------
		// 応援スキル終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SKILL_END :
			GetRacePhase().BattleUIEffect.CreateSkillDescriptEffect( m_RunPlayerIdx ) ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_EFFECT_INIT ;
			break ;

		//-------------------------------------
		// 応援スキル演出初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SKILL_EFFECT_INIT :
			// 演出使用前の値を記憶
			for( int i = 0 ; i < 6 ; ++i ){
				// Saves every racer's attack value into g_AtkCollentionValue before the skill
				// applies, so the loop below can compare before and after.
				GetRaceManager().PlayerData.g_CharaData[i].g_AtkCollentionValue = GetRaceManager().PlayerData.GetAttackCollectionValue(i, true) ;
			}
		
			// スキル演出
			GetRacePhase().BattleRace.ExerciseAssistSkillEffect( m_RunPlayerIdx ) ;

			// 演出使用前後で値が変わったのを演出表示
			for( int i = 0 ; i < 6 ; ++i ){
				// 変わったか
				float _Before = GetRaceManager().PlayerData.g_CharaData[i].g_AtkCollentionValue ;
				float _After = GetRaceManager().PlayerData.GetAttackCollectionValue(i, true) ;
				// Only increases get a status-up effect; unchanged or lower values show nothing.
				// Example: 120 before and 150 after shows the effect, while 150 and 150 shows
				// none.
				if( _After > _Before ){
					// 演出
					GetRacePhase().BattleUIEffect.CreateStatusUpEffect( GetRacePhase().BattleRacer.GetPlayerObjFromCharaId(i), _After, _Before ) ;
				}
			}

			m_Timer = 2.0f ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_EFFECT ;
			break ;
			
		//-------------------------------------
		// 応援演出中
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_EFFECT :
		// Talk and skill effects share this 2 s countdown and split by the current state when it
		// runs out. After a talk, the player-talk tutorial may start.
		case PLAYER_ATTACK_STATE.SKILL_EFFECT :
			// 応援演出終了タイマー
			m_Timer -= Time.deltaTime ;
			if( m_Timer <= 0.0f ){
				if( m_PlayerAttackState == PLAYER_ATTACK_STATE.TALK_EFFECT ){
					m_PlayerAttackState = PLAYER_ATTACK_STATE.TALK_EFFECT_END ;

					// チュートリアル
					if( GetRacePhase().RaceTutorialCtrl.IsExplainPlayerTalkAfter() ){
						GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
					}
				}
				else{
					m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_EFFECT_END ;
				}
			}
			break ;

		//-------------------------------------
		// 応援演出終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.TALK_EFFECT_END :
		case PLAYER_ATTACK_STATE.SKILL_EFFECT_END :
			// After a talk, flow returns to SKILL_CHECK so the same runner's skill can still fire.
			// After a skill, it moves on to the attack-start effect. One turn can therefore show a
			// talk and then a skill.
			if( m_PlayerAttackState == PLAYER_ATTACK_STATE.TALK_EFFECT_END ){
				GetRacePhase().BattleUIEffect.ExitCriticalAttackEffect() ;

				m_PlayerAttackState = PLAYER_ATTACK_STATE.SKILL_CHECK ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ATK_START_EFFECT_INIT ;
			}
			break ;

		//-------------------------------------
		// 攻撃開始演出初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ATK_START_EFFECT_INIT :
			// Reset before the gauge appears. ATK_START_EFFECT waits until EndAttackStartEffect
			// sets it.
			m_IsEndAttackStartEffect = false ;

			// 攻撃開始演出
			GetRacePhase().BattleUIEffect.CreateRacerRunGuage();

			// 走力値（仮）
			float _CharaGuageValue = GetRaceManager().PlayerData.GetAttackCollectionValue(m_RunPlayerIdx,true) ;
			// レーサースタミナ0で走力低下
			if( GetRaceManager().PlayerData.g_CharaData[m_RunPlayerIdx].g_Stamina <= 0 ){
				// Zero or negative stamina cuts the gauge value to a tenth; for example, 80
				// becomes 8.
				_CharaGuageValue *= 0.1f ;
			}

			// The ace always gets its charge effect and the gauge rise. An assist racer gets them
			// only outside the stamina-gauge tutorial, which uses its own charge effect and skips
			// the rise.
			GetRacePhase().BattleUIEffect.SetRacerRunGuageNum( _CharaGuageValue );

			// アースレーサー
			if( m_RunPlayerIdx == GetRaceManager().PlayerData.g_AceRacerIdx ){
				// ゲージ充電
				GetRacePhase().BattleUIEffect.CreateAceRacerGuageChargeEffect( m_RunPlayerIdx ) ;

				// ゲージ伸び
				GetRacePhase().BattleUIEffect.UpRacerRunGuage() ;
			}
			else{
				// チュートリアル
				if( !GetRacePhase().RaceTutorialCtrl.IsExplainStaminaGuage() ){
					// ゲージ充電
					GetRacePhase().BattleUIEffect.CreateAssistRacerGuageChargeEffect( m_RunPlayerIdx ) ;

					// ゲージ伸び
					GetRacePhase().BattleUIEffect.UpRacerRunGuage() ;
				}
				else{
					// ゲージ充電
					GetRacePhase().BattleUIEffect.CreateTutorialAssistRacerGuageChargeEffect( m_RunPlayerIdx ) ;
				}

			}

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ATK_START_EFFECT ;
			break ;
			
		//-------------------------------------
		// 攻撃開始演出
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ATK_START_EFFECT :
			// When the start effect ends, the skill description and the racer set panel are
			// dismissed before overtaking.
			if( m_IsEndAttackStartEffect ){
				// 右側フェードアウト
				GetRacePhase().BattleUIEffect.ExitSkillDescriptEffect() ;

				GetRacePhase().PlayerStatusInfo.ExitRacerSetPanel() ;

				m_PlayerAttackState = PLAYER_ATTACK_STATE.ATK_START_EFFECT_END ;
			}
			break ;
			
		//-------------------------------------
		// 攻撃開始演出終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ATK_START_EFFECT_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_EFFECT_INIT ;
			break ;
			
		//-------------------------------------
		// 追い抜き演出初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_EFFECT_INIT :
			// 風消す
			GetRacePhase().BattleRacer.ExitEnemyWonderer() ;

			// スピードアップ
			GetRacePhase().RacingStage.GetComponent<RaceStageSpeed>().LevelUpRunSpeed( 1 );
			// Run speed goes up one level here and again when the overtake is set up, so each
			// attack turn raises it twice.
			GetRacePhase().BattleEffectManager.EnableDashLoopEffect( true );

			// A 0.25 s delay, counted down in OVER_TAKE_INIT, before the overtake is set up.
			m_Timer = 0.25f ;

			if( GetRaceManager().BossData.g_IsExist ){
				GetRacePhase().RaceInfo.SetActiveBossWindow( true ) ;
			}


			m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_INIT ;
			break ;
			
		//-------------------------------------
		// 追い抜き初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_INIT :
			// Cleared every frame while waiting and set only after the delay, so it always
			// reflects the current turn.
			m_IsStartOvertakeBattle = false ;

			m_Timer -= Time.deltaTime ;
			if( m_Timer <= 0.0f ){
				// 追い抜きランキング表示
				if( !GetRaceManager().IsPlayEventRace ){
					GetRacePhase().BattleUIEffect.EnterOvertakeRaceRankingEffect(true) ;
				}
				else{
					GetRacePhase().BattleUIEffect.EnterEventOvertakeRaceRankingEffect() ;
				}

				// 攻撃するレーサーのインデックス
				int _AttackRacerIdx = 0 ;
				// The attacking character is the first whose g_ActionTurn equals this turn.
				for( int i = 0 ; i < 6 ; ++i ){
					if( GetRaceManager().PlayerData.g_CharaData[i].g_ActionTurn == m_PlayerTurnNum ){
						_AttackRacerIdx = i ;
						break ;
					}
				}

				// 何人追い抜くか
				m_OverTakeNum = GetRacePhase().BattleRace.GetOvertakePlayerAttackNum(_AttackRacerIdx) ;

				// 1位をオーバーしたら、1位まで追い抜く
				int _RemainRanking = GetRaceManager().PlayerRanking - m_OverTakeNum ;
				// Limits the count so the player cannot pass beyond first place.
				if( _RemainRanking <= 0 ){
					// -1の1は自分
					m_OverTakeNum = GetRaceManager().PlayerRanking - 1 ;
				}

				// 何人追い抜くか
				_RemainRanking = GetRaceManager().PlayerRanking - m_OverTakeNum ;
				// A battle starts when the player is not already first and would finish 2nd or
				// 1st. Example: ranking 4 with count 5 gives −1, so the count becomes 3; 1
				// remains, so the battle starts as a win and the count drops to 2, leaving the
				// final pass to the battle. Ranking 5 with count 3 leaves 2: the battle starts as
				// a loss and the count stays 3.
				if( GetRaceManager().PlayerRanking >= 2 && _RemainRanking <= 2 ){
					m_IsStartOvertakeBattle = true ;

					// 勝敗判定
					if( _RemainRanking <= 1 ){
						m_IsWinOvertakeBattlePlayer = true ;

						// 勝利時は隣のプレイヤーに追い抜いたら勝てない
						m_OverTakeNum-- ;
					}
					else{
						m_IsWinOvertakeBattlePlayer = false ;
					}
				}

				// 敵を作る
				GetRacePhase().BattleRacer.CreatePassEnemy( m_OverTakeNum ) ;

				// ダッシュエフェクト
				GameObject _ExploLeader = GetRacePhase().BattleRacer.PlayerRacerLeader;
				// The dash effect and one sound play only when the attacker's racer type has
				// affinity in this battle; otherwise a different sound plays.
				if (GetRacePhase().BattleRace.GetBattleTypeAffinity(GetRaceManager().PlayerData.g_CharaData[_AttackRacerIdx].g_RacerType))
				{
					_ExploLeader.GetComponent<PlayerRacer>().SetDashEffect(GetRaceManager().PlayerData.g_CharaData[_AttackRacerIdx].g_RacerType);
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_19 ) ;// 【応援アクション中】
				}
				else
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_49 ) ;// 【空打ち】
				}
				GetRacePhase().RacingStage.GetComponent<RaceStageSpeed>().LevelUpRunSpeed(1);

				// 追い抜かれるキャラ状態
				GetRacePhase().BeginOvertakeEnemy( _AttackRacerIdx ) ;
				
				// 走力ゲージ減衰
				GetRacePhase().BattleUIEffect.DownRacerRunGuage();

				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE ;
			}
			break ;

		//-------------------------------------
		// 追い抜き
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE :
			// Polled until the passing animation finishes.
			if( GetRacePhase().BattleRacer.UpdateOvertakePlayer() ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_INIT ;
			}
			break ;

		//-------------------------------------
		// 追い抜きバトル初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_INIT :
			GetRacePhase().BattleUIEffect.ClearRaceRunGuage() ;

			// 追い抜きバトル開始時のみ
			if( m_IsStartOvertakeBattle ){
				// Start of an overtake battle. When boss data exists, the boss branch takes over;
				// otherwise a normal battle opponent is created and its preparation is awaited.
				m_IsWinPlayer = false ;

				GetRacePhase().BattleRacer.ClearEnemy();

				// ボスに追いついたら
				if( GetRaceManager().BossData.g_IsExist ){
					m_PlayerAttackState = PLAYER_ATTACK_STATE.BOSS_OVER_TAKE_BATTLE_INIT ;
				}
				else{
					// 追い抜きバトルレーサー作成
					GetRacePhase().BattleRacer.CreateOvertakeBattleEnemy();

					m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_WAIT ;
				}
			}
			else{
				// With no battle the turn simply ends. The ace-overtake tutorial starts only on
				// the final turn.
				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_END ;

				// チュートリアル
				if( GetRacePhase().RaceTutorialCtrl.IsExplainAceOvertake() && (m_PlayerTurnNum+1) == GetRaceManager().PlayerData.GetActionNum() ){
					GetRacePhase().ChangeState( RacePhase.STATE.TUTORIAL_INIT ) ;
				}
			}
			break ;

		//-------------------------------------
		// 追い抜きバトル準備待ち
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_WAIT :
			// Once preparation is done, the animation plays with the outcome decided in
			// OVER_TAKE_INIT and a flag for whether this is the final turn.
			if( GetRacePhase().BattleRacer.UpdateOvertakeBattlePrepare( false ) ){
				GetRacePhase().BattleRacer.PlayOvertakeBattleAnime(
					m_IsWinOvertakeBattlePlayer,
					((m_PlayerTurnNum+1) == GetRaceManager().PlayerData.GetActionNum())
				) ;
				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE ;
			}
			break ;

		//-------------------------------------
		// 追い抜きバトル
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE :
			if( GetRacePhase().BattleRacer.UpdateOvertakeBattle() ){
				// プレイヤーの勝利か、最後のプレイヤーの攻撃が終わったら
				if( m_IsWinOvertakeBattlePlayer || (m_PlayerTurnNum+1) == GetRaceManager().PlayerData.GetActionNum() ){
					m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_END ;
				}
				else{
					// 再開
					m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_END ;
				}
			}
			break ;

		//-------------------------------------
		// ボス追い抜きバトル初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.BOSS_OVER_TAKE_BATTLE_INIT :
			GetRacePhase().RaceInfo.SetActiveBossWindow( false ) ;

			m_IsStartOvertakeBattle = true ;

			// プレイヤーの勝ち負け
			int _AttackSeqIdx = 0 ;
			for( int i = 0 ; i < 6 ; ++i ){
				if( GetRaceManager().PlayerData.g_CharaData[i].g_ActionTurn == m_PlayerTurnNum ){
					_AttackSeqIdx = i ;
					break ;
				}
			} 
			// The boss outcome comes from JudgeKnockOutBoss for the first racer acting this turn,
			// replacing the result set in OVER_TAKE_INIT.
			m_IsWinOvertakeBattlePlayer = GetRacePhase().BattleRace.JudgeKnockOutBoss( _AttackSeqIdx ) ;

			if( m_IsStartOvertakeBattle ){
				// The player's win flag follows the boss result.
				m_IsWinPlayer = m_IsWinOvertakeBattlePlayer ;

				// ボスバトルレーサー作成
				GetRacePhase().BattleRacer.CreateOvertakeBossBattleEnemy() ;
			
				m_PlayerAttackState = PLAYER_ATTACK_STATE.BOSS_OVER_TAKE_BATTLE_WAIT ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_END ;
			}
			break ;

		//-------------------------------------
		// ボス追い抜きバトル準備待ち
		//-------------------------------------
		case PLAYER_ATTACK_STATE.BOSS_OVER_TAKE_BATTLE_WAIT :
			if( GetRacePhase().BattleRacer.UpdateOvertakeBattlePrepare( true ) ){
				// The knockout result is handed to the race phase just before the boss animation.
				// Boss and normal battles then share the OVER_TAKE_BATTLE state.
				GetRacePhase().IsKnockOutBoss = m_IsWinOvertakeBattlePlayer ;
				GetRacePhase().BattleRacer.PlayOvertakeBossBattleAnime(
					m_IsWinOvertakeBattlePlayer,
					((m_PlayerTurnNum+1) == GetRaceManager().PlayerData.GetActionNum())
				) ;
				m_PlayerAttackState = PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE ;
			}
			break ;

		//-------------------------------------
		// 追い抜き終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_END :
			// Clears the enemies and running effects, then applies damage to the runner.
			GetRacePhase().BattleRacer.ClearEnemy() ;

			// 走行エフェクト停止
			GetRacePhase().BattleEffectManager.Clear() ;

			// 攻撃したレーサーのインデックス
			int _EndAttackRacerIdx = 0 ;
			// This turn's attacker is found before m_PlayerTurnNum is incremented, so
			// EndOvertakeEnemy gets the racer who just attacked.
			for( int i = 0 ; i < 6 ; ++i ){
				if( GetRaceManager().PlayerData.g_CharaData[i].g_ActionTurn == m_PlayerTurnNum ){
					_EndAttackRacerIdx = i ;
					break ;
				}
			}

			// Damage is applied once per turn on either end path, here or in OVER_TAKE_BATTLE_END.
			GetRaceManager().PlayerData.Damage( m_RunPlayerIdx ) ;

			// Another turn follows only if more action turns remain and the player is not yet
			// first. The 0.75 s timer set here is used by SELECT_RESET. Otherwise the attack ends
			// with the card check.
			if( (m_PlayerTurnNum+1) < GetRaceManager().PlayerData.GetActionNum() &&
				GetRaceManager().PlayerRanking > 1 ){
				// 次のプレイヤーへ
				++m_PlayerTurnNum ;
				GetRacePhase().BattleUIEffect.AllClear() ;
				m_Timer = 0.75f ;

				// 先頭プレイヤー戻す
				GetRacePhase().BattleRacer.AwayPlayerLeader();

				// アゲインSE
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_20 ) ;// 【次の応援プレイヤー切り替わり】

				// 追い抜きランキング表示終了
				if( !GetRaceManager().IsPlayEventRace ){
					GetRacePhase().BattleUIEffect.ExitOvertakeRaceRankingEffect(true);
				}
				else{
					GetRacePhase().BattleUIEffect.ExitEventOvertakeRaceRanking() ;
				}

				// 追い抜かれる敵状態
				GetRacePhase().EndOvertakeEnemy( _EndAttackRacerIdx ) ;

				m_PlayerAttackState = PLAYER_ATTACK_STATE.SELECT_RESET_INIT ;
			}
			else{
				// 応援終了
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_08 ) ;// 【探し案内応援攻撃アクション終了】
				// On this path only the event ranking display is closed.
				if( GetRaceManager().IsPlayEventRace ){
					GetRacePhase().BattleUIEffect.ExitEventOvertakeRaceRanking() ;
				}

				m_PlayerAttackState = PLAYER_ATTACK_STATE.GET_CARD_INIT ;
			}
			break ;

		//-------------------------------------
		// 追い抜きバトル終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.OVER_TAKE_BATTLE_END :
			// The battle end path damages the runner and then skips the card check.
			GetRaceManager().PlayerData.Damage( m_RunPlayerIdx ) ;
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ATTACK_END_INIT ;
			break ;

		//-------------------------------------
		// 順位リセット開始
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SELECT_RESET_INIT :
			// リストのデータを書き換え
			int _SelRunnerIdx = GetRaceManager().PlayerData.g_AlignmentSeq[0] ;
			// Rotates the lineup so the racer who just ran moves to last. Example: [1,3,5,2,4,0]
			// becomes [3,5,2,4,0,1].
			for( int i = 0 ; i < (6-1) ; ++i ){
				GetRaceManager().PlayerData.g_AlignmentSeq[i] = GetRaceManager().PlayerData.g_AlignmentSeq[i+1] ;
			}
			GetRaceManager().PlayerData.g_AlignmentSeq[6-1] = _SelRunnerIdx ;
			
			m_PlayerAttackState = PLAYER_ATTACK_STATE.SELECT_RESET ;
			break ;

		//-------------------------------------
		// 順位リセット
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SELECT_RESET :
			// Waits out the 0.75 s set in OVER_TAKE_END, then polls the idle reset animation.
			m_Timer -= Time.deltaTime ;
			if( m_Timer <= 0.0f ){
				if( GetRacePhase().BattleRacer.UpdateResetSelectIdlePlayer() ){
					m_PlayerAttackState = PLAYER_ATTACK_STATE.SELECT_RESET_END ;
				}
			}
			break ;

		//-------------------------------------
		// 順位リセット終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.SELECT_RESET_END :
			// Turns 0 to g_AssistRacerNum − 1 are assist turns chosen in ASSIST_SELECT. When the
			// turn reaches g_AssistRacerNum, which is the ace's g_ActionTurn, selection is skipped
			// and ASSIST_SELECT_END goes straight to lining up the ace. Example: with 2 assists,
			// turns 0 and 1 are assists and the ace runs on turn 2.
			if( m_PlayerTurnNum >= GetRaceManager().PlayerData.g_AssistRacerNum ){
				// 応援終了
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_SELECT_END ;
			}
			else{
				// 再選択開始
				m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_SELECT_INIT ;
			}
			break ;

		//-------------------------------------
		// カードゲット初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GET_CARD_INIT :
			// When JudgeGetNormalCard succeeds, a light effect appears at the leader and GET_CARD
			// waits for EndGetCardEffect. Otherwise flow goes straight to GET_CARD_END.
			bool _IsGetCard = GetRacePhase().BattleRace.JudgeGetNormalCard() ;
			if( _IsGetCard ){
				m_IsEndGetCardEffect = false ;
				m_PlayerAttackState = PLAYER_ATTACK_STATE.GET_CARD ;

				// カードゲットエフェクト
				Vector3 _LeaderPosition = GetRacePhase().BattleRacer.PlayerRacerLeader.transform.localPosition ;
				GetRacePhase().BattleUIEffect.CreateGetCardLightEffect( _LeaderPosition ) ;
			}
			else{
				m_PlayerAttackState = PLAYER_ATTACK_STATE.GET_CARD_END ;
			}
			break ;

		//-------------------------------------
		// カードゲット
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GET_CARD :
			if( m_IsEndGetCardEffect ){
				m_PlayerAttackState = PLAYER_ATTACK_STATE.GET_CARD_END;
			}
			break ;

		//-------------------------------------
		// カードゲット終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GET_CARD_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.ATTACK_END_INIT ;
			break ;


		//-------------------------------------
		// 攻撃完了初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ATTACK_END_INIT :
			// スメラク解除
			GetRaceManager().PlayerData.ResetTalkStatus() ;

			// スキルが使用状態であれば残り持続ターンを減らす
			GetRaceManager().PlayerData.ReduceRemainBattleSkill() ;
			// Both end paths pass through here, so talk status is reset and both player and boss
			// skill durations go down once per attack.
			GetRaceManager().BossData.ReduceRemainBattleSkill() ;

			// 走行エフェクト停止
			GetRacePhase().BattleEffectManager.Clear() ;

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ATTACK_END ;
			break ;

		//-------------------------------------
		// 攻撃完了 
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ATTACK_END :
			// ボスウィンドウ隠す
			if( GetRaceManager().BossData.g_IsExist ){
				GetRacePhase().RaceInfo.SetActiveBossWindow( false ) ;
			}

			m_PlayerAttackState = PLAYER_ATTACK_STATE.GOAL_INIT ;
			break ;

		//-------------------------------------
		// ゴール初期化
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GOAL_INIT :
			// イベントマラソンの追い抜き成功数
			GetRaceManager().EventTotalOvertakeNum += (m_PlayerAttackStartRanking) - GetRaceManager().PlayerRanking ;

			// The total above adds the places gained during this attack. Example: starting ranking
			// 7 and final ranking 3 add 4; losing places adds a negative amount. All racers then
			// return to NORMAL.
			GetRacePhase().BattleRacer.SetAllRacerState( RacerBase.STATE.NORMAL ) ;

			// 終盤でゴール状態に
			if( GetRaceManager().BattleNum == GetRaceManager().BattleNumMax - 1 ){
				// When BattleNum equals BattleNumMax − 1 the stage sets the goal; otherwise it
				// sets only the goal line.
				GetRacePhase().StageObj.GetComponent<RaceStage>().SetGoal();
			}
			else{
				GetRacePhase().StageObj.GetComponent<RaceStage>().SetGoalLine();
			}
			m_PlayerAttackState = PLAYER_ATTACK_STATE.GOAL ;
			break ;

		//-------------------------------------
		// ゴール
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GOAL :
			if( GetRacePhase().BattleRacer.UpdateOvertakeGoalPlayer() ){
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_21 ) ;// 【ゴール通過】
				// Stops the stage once the leader has passed.
				GetRacePhase().RacingStage.GetComponent<RaceStageSpeed>().SetRunSpeed(0);
				m_PlayerAttackState = PLAYER_ATTACK_STATE.GOAL_END ;
			}
			break;

		//-------------------------------------
		// ゴール終了
		//-------------------------------------
		case PLAYER_ATTACK_STATE.GOAL_END :
			m_PlayerAttackState = PLAYER_ATTACK_STATE.END ;
			break;

		//-------------------------------------
		// 終了処理
		//-------------------------------------
		case PLAYER_ATTACK_STATE.END :
			// Clears the UI and effects, resets to INIT and returns true, so the next call starts
			// a new attack.
			GetRacePhase().BattleUIEffect.AllClear() ;
			GetRacePhase().BattleEffectManager.Clear() ;

			m_PlayerAttackState = PLAYER_ATTACK_STATE.INIT ;
			return true ;
		}

		// false while the attack is still in progress.
		return false ;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// Selects the racer.
	/// </summary>
	/// <param name="idx">選択されたレーサーのインデックス</param>
	//--------------------------------------------------------------
	public void SelectRacer( int idx ){
		// The tap is routed by the current state, and any state other than the two selection
		// states ignores it.
		switch( m_PlayerAttackState ){
		//-------------------------------------
		// アースレーサー【セレクション】
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ACE_SELECT :
			GetRacePhase().PlayerStatusInfo.SelectAce( idx, GetRacePhase().TextureCache.GetPlayerSmallCardTexture(idx) );

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ACE_SELECT_END ;

			// The ace's g_ActionTurn is set to g_AssistRacerNum, so the ace acts after all the
			// assist turns.
			GetRaceManager().PlayerData.g_CharaData[idx].g_ActionTurn = GetRaceManager().PlayerData.g_AssistRacerNum ;
			GetRaceManager().PlayerData.g_AceRacerIdx = idx ;

			if( GetRacePhase().RaceTutorialCtrl.IsEndExplainAceSelect() ){
				GetRacePhase().RaceTutorialCtrl.ProcDialog();
			}
			break ;

		//-------------------------------------
		// 応援レーサー【セレクション】
		//-------------------------------------
		case PLAYER_ATTACK_STATE.ASSIST_SELECT :
			GetRacePhase().PlayerStatusInfo.SelectAssist( idx, GetRacePhase().TextureCache.GetPlayerSmallCardTexture(idx) );

			m_PlayerAttackState = PLAYER_ATTACK_STATE.ASSIST_SELECT_END ;
			
			// The chosen assist racer acts on the current turn.
			GetRaceManager().PlayerData.g_CharaData[idx].g_ActionTurn = m_PlayerTurnNum;
			
			if( GetRacePhase().RaceTutorialCtrl.IsEndExplainAssistSelect() ){
				GetRacePhase().RaceTutorialCtrl.ProcDialog();
			}
			break ;
		}
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 協力目標本数の選択終了
	/// </summary>
	//--------------------------------------------------------------
	public void EndAssistNumSelect( int num ){
		// Stores the chosen count and raises the flag that ASSIST_NUM_SELECT polls.
		GetRaceManager().PlayerData.g_AssistRacerNum = num ;

		m_IsEndAssistNumSelect = true ;

		// チュートリアル
		if( GetRacePhase().RaceTutorialCtrl.IsExplainAssistSelectNum() ){
			GetRacePhase().RaceTutorialCtrl.ProcDialog();
		}
	}

	//--------------------------------------------------------------
	/// <summary>
	/// カードゲット演出終了
	/// </summary>
	//--------------------------------------------------------------
	public void EndGetCardEffect(){
		// Lets GET_CARD advance on its next poll.
		m_IsEndGetCardEffect = true ;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// スキル演出終了
	/// </summary>
	//--------------------------------------------------------------
	public void EndSkillEffect(){
		// Lets SKILL advance on its next poll, which also clears the runner's skill-ready flag.
		m_IsEndSkillEffect = true ;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// 攻撃開始演出終了
	/// </summary>
	//--------------------------------------------------------------
	public void EndAttackStartEffect(){
		// Lets ATK_START_EFFECT advance on its next poll.
		m_IsEndAttackStartEffect = true ;
	}

	//--------------------------------------------------------------
	/// <summary>
	/// ボスメッセージ表示終了
	/// </summary>
	//--------------------------------------------------------------
	public void EndBossMessageWindow(){
	}
	

	//**************************************************
	// プライベート関数
	//**************************************************

	//--------------------------------------------------------------
	/// <summary>
	/// レースマネージャーを取得し、返す
	/// </summary>
	/// <returns>レースマネージャー</returns>
	//--------------------------------------------------------------
	RaceManager GetRaceManager(){
		// The as cast yields null when the current manager is not a RaceManager, and the states
		// dereference the result without checking.
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager ;
	}
	//--------------------------------------------------------------
	/// <summary>
	/// レースフェースを取得し、返す
	/// </summary>
	/// <returns>レースフェース</returns>
	//--------------------------------------------------------------
	RacePhase GetRacePhase(){
		// Looks up the phase object by name and fetches its component on every call.
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>() ;
	}
}
