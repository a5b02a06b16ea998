using UnityEngine;
using System.Collections;


/// <summary>
///  フェーズ基底クラス
/// </summary>
public class BasePhase : MonoBehaviour {

	public bool isFinishInit {
		get; protected set;
	}
	public bool isFinishEntryAnime {
		get; protected set;
	}
	public bool isFinishExitAnime {
		get; protected set;
	}
	
	public bool isBackPhase{
		get;set;
	}
	
    /// <summary>
    /// 初期化
    /// </summary>
	private void Awake () {
		// All flags start false, so the manager waits for init and for the entry animation.
		this.isFinishInit = false;
		this.isFinishEntryAnime = false;
		this.isFinishExitAnime = false;
		this.isBackPhase = false;
	}

	#region Anime
	
    /// <summary>
    /// とにかく初期化する
    /// </summary>
	/// <returns>The phase.</returns>
	public virtual IEnumerator initPhase()
	{
		// Overrides must set this true at some point, or changePhaseProc waits forever.
		this.isFinishInit = true;
		yield break;
	}
	
    /// <summary>
    /// 演出開始
    /// </summary>
	/// <returns>The phase.</returns>
	public virtual IEnumerator startPhase()
	{
		// Overrides must set this true at some point; changePhaseProc keeps input blocked until
		// then.
		this.isFinishEntryAnime = true;
		yield break;
	}

    /// <summary>
    /// 演出終了
    /// </summary>
	/// <returns>The phase.</returns>
	public virtual IEnumerator exitPhase()
	{
		// The manager waits for the exitPhase coroutine to end, not for this flag.
		this.isFinishExitAnime = true;
		yield break;
	}
	
    #endregion

	#region function

    /// <summary>
    /// 反応するオブジェクトを取得する
    /// </summary>
	/// <param name="obj">Object.</param>
	public virtual void receiver(GameObject obj){
	}

	#endregion

}
