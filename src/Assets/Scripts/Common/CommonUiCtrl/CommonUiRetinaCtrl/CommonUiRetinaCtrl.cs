/*
 * Singleton with the same attach and isFinishInit lifecycle as the header controller. attach loads
 * its prefab under a target only when no instance exists, Awake clears isFinishInit, and Start
 * sets it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 共通UI(Retina退避エリアの制御を担当).
/// </summary>
public class CommonUiRetinaCtrl : SingletonMonoBehaviour<CommonUiRetinaCtrl>
{
	public static string PREFAB_PATH = "Prefabs/Common/CommonUiRetina";

	/// <summary>
	/// アニメ中かどうか.
	/// </summary>
	public bool isPlay
	{
		get
		{
			// There are no tweens, so this never reports an animation in progress.
			return false;
		}
	}
	/// <summary>
	/// 初期化が終了したかどうか.
	/// </summary>
	public bool isFinishInit {
		get;
		private set;
	}
	/// <summary>
	/// 表示されているかどうか.
	/// </summary>
	public bool isVisible {
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();
		if(!CheckInstance()){
			return;
		}

		this.isFinishInit = false;
	}

	IEnumerator Start()
	{
		this.isFinishInit = true;

		yield break;
	}

	public static void attach(GameObject target)
	{
		if (SingletonMonoBehaviour<CommonUiRetinaCtrl>.Instance != null)
		{
			return;
		}

		string path = PREFAB_PATH;
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject obj = NGUITools.AddChild(target, prefab);
		obj.name = prefab.name;
	}

	/// <summary>
	/// No-op, like playOut, so calling either has no effect.
	/// </summary>
	public void playIn()
	{
	}

	public void playOut()
	{
	}
}
