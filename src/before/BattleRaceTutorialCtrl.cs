/*
 * Maps the step counter held by TutorialCtrl onto the race screen. Race code asks it, step by
 * step, whether to override a value or show an explanation, and for the value to use. EndProc
 * moves RacePhase to the state each step leads to and advances the counter. EndProc is the only
 * method here that writes the counter. Most values come in pairs: an Is method that checks the
 * tutorial is running and the step matches, then a Get method that returns the value for that
 * step. One tutorial dialog at a time is tracked through a stored handle, which
 * CreateTutorialDialog must set before the other dialog methods have a dialog to act on.
 */
using UnityEngine;

public class BattleRaceTutorialCtrl : MonoBehaviour {

	#region local

	/// <summary>
	/// Holds the handle returned by TutorialCtrl.createDialog, and every later lookup, play-out and
	/// release goes through it. It stays -1 until CreateTutorialDialog runs, and ReleaseDialog does
	/// not reset it, so later queries keep using the last handle.
	/// </summary>
	private int m_TutorialDialogId = -1;

	#endregion

	#region local method

	/// <summary>
	/// The as cast yields null when the active manager is not a RaceManager, so IsPlayTutorial, and
	/// every gate that calls it, expects to run inside a race.
	/// </summary>
	private RaceManager GetRaceManager()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	/// <summary>
	/// Finds the phase object by name on each call rather than caching it, so each call reaches the
	/// RacePhase of the manager that is current at that moment.
	/// </summary>
	private RacePhase GetRacePhase()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

	#endregion

	#region public method

	public bool IsPlayTutorial(){
		return GetRaceManager().IsPlayTutorial;
	}

	/// <summary>
	/// Only step 64 adds an effect; at any other step the call does nothing. EndProc's default case
	/// takes 64 to 65, and at 65 DeleteTutorialEffect removes the card shown here.
	/// </summary>
	public void CreateTutorialEffect(){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 64:
			GetRacePhase().BattleUIEffect.CreateBattleStartCard();
			break;
		}
	}

	public void DeleteTutorialEffect(){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 65:
			GetRacePhase().BattleUIEffect.ClearTutorialEffect();
			break;
		}
	}

	/// <summary>
	/// Creates the dialog for the current step and stores its handle. It then points the dialog's
	/// button callback at the RacePhase object under the name OnPushTutorialDialog before playing
	/// it in. The window is cast to the class that matches dialogType and used without a null
	/// check, so the type TutorialCtrl reports must agree with the window it created. For any other
	/// dialog type no callback is set.
	/// </summary>
	public void CreateTutorialDialog(){
		m_TutorialDialogId = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
		var dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog(m_TutorialDialogId) as TutorialWindow;
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.dialogType){
		case TutorialCtrl.DIALOG_TYPE.NEXT:
			var nextDialog = dialog as NextTutorialWindow;
			nextDialog.target = GetRacePhase().gameObject;
			nextDialog.functionName = "OnPushTutorialDialog";
			break;
		case TutorialCtrl.DIALOG_TYPE.OK:
		case TutorialCtrl.DIALOG_TYPE.OK_L:
			var okDialog = dialog as OkTutorialDialog;
			okDialog.target = GetRacePhase().gameObject;
			okDialog.functionName = "OnPushTutorialDialog";
			break;
		}		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(m_TutorialDialogId, false);
	}

	/// <summary>
	/// Only starts the play-out; freeing the dialog is left to ReleaseDialog once it has finished.
	/// </summary>
	private void ExitTutorialDialog(){
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(m_TutorialDialogId);
	}

	/// <summary>
	/// With no dialog under the stored handle this answers false; otherwise it reports the dialog's
	/// isPlay flag.
	/// </summary>
	public bool IsPlayAnimeDialog(){
		var targetDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog(m_TutorialDialogId);
		if (targetDialog == null) {return false;}
		return targetDialog.isPlay;
	}

	/// <summary>
	/// A true result means nothing is left to release. With no dialog it reports true at once. A
	/// dialog with a collider is freed once that collider is disabled; one without a collider is
	/// freed once it is neither in nor playing. Any other state returns false and leaves the dialog
	/// in place.
	/// </summary>
	public bool ReleaseDialog(){
		var targetDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog(m_TutorialDialogId);
		if (targetDialog == null) {return true;}
		if (targetDialog.collider != null) {
			if (!targetDialog.collider.enabled) {
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(m_TutorialDialogId);
				return true;}
		}
		else {
			if (!targetDialog.isIn && !targetDialog.isPlay) {
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(m_TutorialDialogId);
				return true;}
		}
		return false;
	}

	public void ProcDialog(){
		ExitTutorialDialog();
	}

	/// <summary>
	/// Ends the current step. It switches RacePhase to the state that step leads to, runs any
	/// step-specific effect, and advances tutorialIdx. flag is never cleared, so the closing addIdx
	/// runs for every step, and steps that also call addIdx inside their case advance by two. At 35
	/// the state becomes BATTLE_START_EFFECT_END, the inner call gives 36 and the final call 37, so
	/// 36 is passed over. At 11 only the final call runs, giving 12.
	/// </summary>
	public void EndProc(){
		bool flag = true;
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 10:
			GetRacePhase().ChangeState(RacePhase.STATE.STAGE_START_EFFECT_END);
			break;
		case 11:
		case 21:
		case 35:
		case 46:
		case 66:
		case 71:
		case 77:
		case 84:
			// In this group 35, 46, 71, 77 and 84 advance by two, while 11, 21 and 66 advance by
			// one.
			GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_START_EFFECT_END);
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 35 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 46 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 71 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 77 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 84)
				{SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();}
			break;
		case 12:
		case 22:
			GetRacePhase().ChangeState(RacePhase.STATE.ENEMY_ATTACK_START_EFFECT);
			break;
		case 13:
			// The racer's tutorial overtake is restarted after the phase has entered ENEMY_ATTACK.
			GetRacePhase().ChangeState(RacePhase.STATE.ENEMY_ATTACK);
			GetRacePhase().BattleRacer.RestartTutorialOvertakeEnemy();
			break;
		case 15:
			// With the inner and the final addIdx, step 15 moves straight to 17.
			GetRacePhase().ChangeState(RacePhase.STATE.ENEMY_ATTACK_END);
			SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
			break;
		case 17:
		case 18:
		case 19:
		case 23:
		case 25:
		case 26:
		case 27:
		case 29:
		case 37:
		case 40:
		case 41:
		case 42:
		case 44:
		case 48:
		case 49:
		case 50:
		case 51:
		case 52:
		case 67:
		case 68:
		case 69:
		case 73:
		case 74:
		case 75:
		case 79:
		case 80:
		case 81:
		case 87:
		case 88:
		case 89:
			// Step 29 moves to 31 and plays a sound effect, and step 42 moves to 44. Every other
			// step in this group advances by one.
			GetRacePhase().ChangeState(RacePhase.STATE.PLAYER_ATTACK);
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 29){
				SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_12_2);}
			else if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 42)
				{SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();}
			break;
		case 20:
		case 31:
		case 45:
		case 53:
		case 70:
		case 76:
		case 82:
		case 91:
			// Steps 31, 53, 82 and 91 advance by two, landing on 33, 55, 84 and 93. The rest of
			// this group advance by one.
			GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_RESULT_END);
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 31 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 53 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 82 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 91)
				{SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();}	
			break;
		case 28:
			// At step 28 the phase returns to TUTORIAL_INIT and the gauge charge overlay plays.
			// IsPlayGuageChargeSe answers false at this same step.
			GetRacePhase().ChangeState(RacePhase.STATE.TUTORIAL_INIT);
			GetRacePhase().BattleUIEffect.PlayTutorialRacerGuageChargeEffectWhiteOverlay();
			GetRacePhase().BattleUIEffect.UpRacerRunGuage();
			break;
		case 90:
			// The button animation starts before the state change here. The step then becomes 91,
			// which the BATTLE_RESULT_END group takes on to 93.
			GetRacePhase().BattleUIEffect.PlayTutorialBattleResultNextButtonEnterAnime();
			GetRacePhase().ChangeState(RacePhase.STATE.TUTORIAL_INIT);
			break;
		case 33:
		case 55:
		case 93:
			// Only 33 skips a step, moving to 35, where IsOperateInitPlayerRank and
			// IsExplainBattleStart both answer true.
			GetRacePhase().ChangeState(RacePhase.STATE.STAGE_RESULT_END);
			if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 33)
				{SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();}	
			break;
		case 86:
			// Step 86 is also where GetOperateEnterBossFlag and IsExplainEnterBoss answer true.
			GetRacePhase().ChangeState(RacePhase.STATE.BOSS_ENTER);
			GetRacePhase().BattleUIEffect.PlayTutorialBossEnterEffectExitAnime();
			break;
		default:
			// Any step not listed, such as 64, returns to TUTORIAL_INIT and advances by one.
			GetRacePhase().ChangeState(RacePhase.STATE.TUTORIAL_INIT);
			break;
		}
		if(flag){SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();}
	}

	/// <summary>
	/// Gate for GetOperatePlayerRank. It is false outside the tutorial and otherwise true only at
	/// the four steps that have a rank in that switch.
	/// </summary>
	public bool IsOperateInitPlayerRank(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 9 || // 始まり直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 35 || // 星3開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 64 || // 星2開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 84; // 星1開始直後
	}

	/// <summary>
	/// Has no tutorial check of its own, so it relies on IsOperateInitPlayerRank having passed.
	/// Step 35 gives 30, step 84 gives 10, and any unlisted step gives 1.
	/// </summary>
	public int GetOperatePlayerRank(){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 9:
			return 10;
		case 35:
			return 30;
		case 64:
			return 30;
		case 84:
			return 10;
		default:
			return 1;
		}
	}

	/// <summary>
	/// True at every step while the tutorial plays; the step number is not consulted.
	/// </summary>
	public bool IsOperateEnemyAttackStrength(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	/// <summary>
	/// Gate for GetOperateEnemyAttackNum; its eight steps are the same as that switch's cases.
	/// </summary>
	public bool IsOperateEnemyAttackNum(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 13 || // 1回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 37 || // 2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 23 || // 追い抜くチュートリアル前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 73 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 79 || // 追い抜くチュートリアル前と見せかけて2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 48 || // 4回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 86 || // 強敵前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 67; // 大技前
	}

	/// <summary>
	/// Step 73 returns 15 and step 67 returns 30. Steps 13 and 37 give 20, 48 and 86 give 10, and
	/// unlisted steps give 1.
	/// </summary>
	public int GetOperateEnemyAttackNum(){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 13:
		case 37:
			return 20;
		case 23:
		case 73:
		case 79:
			return 15;
		case 48:
		case 86:
			return 10;
		case 67:
			return 30;
		default:
			return 1;
		}
	}

	/// <summary>
	/// At a listed step the result is false for the slot or slots named and true for any other idx.
	/// At unlisted steps every idx gives false. At step 19, for instance, idx 2 and 3 give false
	/// and idx 0 gives true. No tutorial check is made here.
	/// </summary>
	public bool GetOperateSelectRacerFlag(int idx){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 18:// エース1人目
		case 68:// エース1人目+11
		case 41:// エース1人目+23
			return (idx != 2);
		case 19:// サポート1人目
		case 69:// サポート1人目+11
		case 42:// サポート1人目+23
			return (idx != 2 && idx != 3);
		case 24:// ステータス確認1人目
		case 25:// ステータス確認1人目
		case 26:// ステータス確認1人目
		case 49:// ステータス確認1人目+11
			return (idx != 4);
		case 27:// サポート2人目
		case 75:// サポート2人目+11
		case 50:// サポート2人目+23
			return (idx != 4 && idx != 5);
		case 74:// 重ね掛けの説明表示
		case 38:// ステータス確認2人目
		case 39:// ステータス確認2人目
			return (idx != 5);
		case 80:// エース2人目
		case 88:// エース2人目+11
			return (idx != 0);
		case 81:// サポート3人目
		case 89:// サポート3人目+11
			return (idx != 0 && idx != 1);
		default:
			return false;
		}
	}

	/// <summary>
	/// Outside the tutorial this is true; inside it, it is false only at step 28, the step where
	/// EndProc plays the gauge charge overlay.
	/// </summary>
	public bool IsPlayGuageChargeSe(){
		if(!IsPlayTutorial()){return true;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx != 28;
	}

	/// <summary>
	/// Gate for GetOperateOvertakePlayerAttackNum, covering the same ten steps as that switch.
	/// </summary>
	public bool IsOperateOvertakePlayerAttackNum(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 20 || // セカンド
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 23 || // 1回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 31 || // セカンド2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 44 || // 追い抜くチュートリアル後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 45 || // セカンド3回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 53 || // フォース
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 70 || // セカンド+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 76 || // フォース+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 82 || // ラスト直前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 90; // セカンド+15階
	}

	/// <summary>
	/// Steps 20, 31 and 90 give 10, the other listed steps give 15, and any other step gives 1.
	/// </summary>
	public int GetOperateOvertakePlayerAttackNum(){
		switch(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx){
		case 20:
			return 10;
		case 23:
			return 15;
		case 31:
			return 10;
		case 44:
		case 45:
			return 15;
		case 53:
			return 15;
		case 70:
			return 15;
		case 76:
			return 15;
		case 82:
			return 15;
		case 90:
			return 10;
		default:
			return 1;
		}
	}

	/// <summary>
	/// True throughout the tutorial; the step test is made by GetOperateEnterBossFlag.
	/// </summary>
	public bool IsOperateEnterBoss(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	public bool GetOperateEnterBossFlag(){
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 86; // 強敵前
	}

	public bool IsOperateExerciseAssistSkill(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	/// <summary>
	/// Only slot 2 at step 37 answers true; every other slot and step gives false.
	/// </summary>
	public bool GetOperateExerciseAssistSkillFlag(int idx){
		if(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 37){// 2回目
			return idx == 2;}
		return false;
	}

	public bool IsOperateTalkPlayer(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	public bool GetOperateTalkPlayer(){
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 51;// エース選んで助力ボタンを押したら
	}

	/// <summary>
	/// The normal-card and rare-card gates are true at every step while the tutorial plays.
	/// </summary>
	public bool IsOperateJudgeGetNormalCard(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	public bool IsOperateJudgeGetRareCard(){
		if(!IsPlayTutorial()){return false;}
		return true;
	}

	/// <summary>
	/// Returns true without looking at the step or the tutorial state.
	/// </summary>
	public bool GetOperateJudgeGetRareCard(){
		return true;
	}

	public bool IsExplainStageStart(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 9;// 始まって最初
	}

	public bool IsExplainBattleStart(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 11 ||// 始まって最初の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 21 || // 追い抜くチュートリアル前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 35 || // 星3開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 46 || // 追い抜くチュートリアル後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 64 || // 星2開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 71 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 77 || // 追い抜くチュートリアル前と見せかけて2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 84; // 星1開始直後
	}

	/// <summary>
	/// Unlike IsExplainBattleStart this has no tutorial check, and it covers only four of that
	/// method's steps.
	/// </summary>
	public bool IsExplainBattleStartLevelUI(){
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 11 ||// 始まって最初の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 64 || // 星2開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 71 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 77; // 追い抜くチュートリアル前と見せかけて2回目
	}

	/// <summary>
	/// Uses the same steps as IsExplainBattleStart, except that 66 takes the place of 64. Steps 64
	/// and 66 sit on either side of 65, where DeleteTutorialEffect clears the card created at 64.
	/// </summary>
	public bool IsEndExplainBattleStart(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 11 ||// 始まって最初の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 21 || // 追い抜くチュートリアル前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 35 || // 星3開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 46 || // 追い抜くチュートリアル後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 66 || // 追い抜くチュートリアル後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 71 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 77 || // 追い抜くチュートリアル前と見せかけて2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 84; // 星1開始直後
	}
	
	public bool IsExplainRacerHelmet(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 13;
	}
	
	public bool IsExplainEnemyAttack(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 12 || // 敵の攻撃始まり1回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 22; // 敵の攻撃始まり2回目
	}
	
	public bool IsExplainEnemyAttackEnd(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 14;// 敵の攻撃終了1回目
	}
	
	public bool IsExplainEnterBoss(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 86;// 強敵到来
	}
	
	public bool IsOperateAssistSelectNum(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 17 || // エースを選択する説明
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 23 || // 追い抜くチュートリアル前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 37 || // 強敵2回目の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 48 || // 強敵3回目の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 73 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 79 || // 追い抜くチュートリアル前と見せかけて2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 87 || // シールドクラッシュ発動後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 67; // 大技前
	}
	
	/// <summary>
	/// Covers the same eight steps as IsOperateAssistSelectNum, listed in a different order.
	/// </summary>
	public bool IsExplainAssistSelectNum(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 17 || // エースを選択する説明
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 23 || // 追い抜くチュートリアル前
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 37 || // 強敵2回目の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 48 || // 強敵3回目の戦闘
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 67 || // 大技前 
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 73 || // 追い抜くチュートリアル前と見せかけて
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 79 || // 追い抜くチュートリアル前と見せかけて2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 87; // シールドクラッシュ発動後
	}
	
	/// <summary>
	/// Steps 24 and 38 open the status explanation. IsEndExplainStatusInfoTouch and
	/// IsEndExplainStatusInfo cover the later steps 25/40 and 26/41.
	/// </summary>
	public bool IsExplainStatusInfo(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 24 || 
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 38;
	}

	/// <summary>
	/// Outside the tutorial touching is allowed. Inside it, touching is refused while the tutorial
	/// dialog is playing. Otherwise the expression is true at every step except 38 and 39, because
	/// 25 also passes the second clause. So steps 25 and 10 give true and step 39 gives false.
	/// </summary>
	public bool IsPermitCharaParameterInfoTouch(){
		if(!IsPlayTutorial()){return true;}
		var targetDialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog(m_TutorialDialogId);
		if (targetDialog != null && targetDialog.isPlay) {return false;}
		return 	SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 25 ||
				(SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx != 38 &&
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx != 39);
	}
	
	public bool IsEndExplainStatusInfoTouch(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 25 || 
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 40;
	}
	
	public bool IsEndExplainStatusInfo(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 26 || 
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 41;
	}
	
	public bool IsExplainStaminaGuage(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 28;
	}
	
	public bool IsExplainAceSelect(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 18 || // エース1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 26 || // ステータス確認1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 41 || // エース1人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 49 || // ステータス確認1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 68 || // エース1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 74 || // 重ね掛けの説明表示
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 80 || // エース2人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 88; // エース2人目+11
	}
	
	/// <summary>
	/// Ends at exactly the same steps on which IsExplainAceSelect starts.
	/// </summary>
	public bool IsEndExplainAceSelect(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 18 || // エース1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 26 || // ステータス確認1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 41 || // エース1人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 49 || // ステータス確認1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 68 || // エース1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 74 || // 重ね掛けの説明表示
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 80 || // エース2人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 88; // エース2人目+11
	}
	
	public bool IsExplainAssistSelect(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 19 || // サポート1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 27 || // サポート2人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 42 || // サポート1人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 50 || // サポート2人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 69 || // サポート1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 75 || // サポート2人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 81 || // サポート3人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 89; // サポート3人目+11
	}
	
	/// <summary>
	/// Ends at exactly the same steps on which IsExplainAssistSelect starts.
	/// </summary>
	public bool IsEndExplainAssistSelect(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 19 || // サポート1人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 27 || // サポート2人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 42 || // サポート1人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 50 || // サポート2人目+23
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 69 || // サポート1人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 75 || // サポート2人目+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 81 || // サポート3人目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 89; // サポート3人目+11
	}
	
	public bool IsExplainPlayerTalk(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 51;
	}
	
	/// <summary>
	/// Has no tutorial check, unlike IsExplainPlayerTalkAfter, which tests the same step 52.
	/// </summary>
	public bool IsEndExplainPlayerTalk(){
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 52;
	}
	
	public bool IsExplainPlayerTalkAfter(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 52;
	}
	
	public bool IsExplainAceOvertake(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 44;// エースに追い抜かれた後の説明
	}
	
	/// <summary>
	/// Matches the BATTLE_RESULT_END group in EndProc, except that 90 stands in for 91. EndProc
	/// takes 90 to 91 and then 91 to 93.
	/// </summary>
	public bool IsExplainBattleResult(){
		if(!IsPlayTutorial()){return false;}		
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 20 || // セカンドと戦闘した後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 31 || // セカンドの2回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 45 || // セカンドの3回目
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 53 || // フォースと戦闘した後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 70 || // セカンドの+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 82 || // フォースの+11
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 76 || // +15階
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 90; // +15階のセカンド前
	}
	
	/// <summary>
	/// Uses the same three steps as the STAGE_RESULT_END group in EndProc.
	/// </summary>
	public bool IsExplainStageResultClear(){
		if(!IsPlayTutorial()){return false;}
		return SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 33 || // 200開始直後
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 55 || // 200達成済み
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 93; // 300達成で+15階に行く直前
	}

	#endregion
}
