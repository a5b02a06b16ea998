/*
 * Passes straight through: init finishes at once, and starting the phase marks its entry animation
 * done and asks the current manager to change to the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CruisingKng.Game;

public class SplashPhase : BasePhase {
	public const string PHASE_NAME = "SplashPhase";
	
	// ==============================
	// 公開関数
	// ==============================
	
	/// <summary>
	/// フェーズの初期化.
	/// </summary>
	public override IEnumerator initPhase(){
		
		
		isFinishInit = true;
		
		yield break;
	}
	
	/// <summary>
	/// フェーズの開始.
	/// </summary>
	public override IEnumerator startPhase(){

		isFinishEntryAnime = true;
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene(TitleManager.SCENE_NAME);
		yield break;
	}
	
	/// <summary>
	/// フェーズの終了.
	/// </summary>
	public override IEnumerator exitPhase(){
		
		isFinishEntryAnime = true;
		
		yield break;
	}
}
