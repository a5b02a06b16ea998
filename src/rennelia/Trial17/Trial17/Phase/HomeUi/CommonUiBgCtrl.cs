/*
 * Singleton holding the shared background under the common UI root. attach loads the prefab from
 * Resources only when no instance exists yet. Awake finds the "UiFade (Alpha)" child, and
 * setBackground replaces everything under it with the prefab for the chosen type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonUiBgCtrl : SingletonMonoBehaviour<CommonUiBgCtrl> {

	public static string PREFAB_PATH = "Prefabs/Common/CommonUiBg";
	
	/* 背景 */
	public enum BG_TYPE{
		BG_ALL,
		BG_TITLE,
	};
	/// <summary>
	/// setBackground indexes this table directly, so every BG_TYPE needs an entry here or it throws
	/// KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary < BG_TYPE ,string > BG_NAME = new Dictionary<BG_TYPE ,  string>(){
		{BG_TYPE.BG_ALL,"BgAll"},
		{BG_TYPE.BG_TITLE,"BgTitle"},
	};

	private List < BaseUiTween > mUiTweenList = new List<BaseUiTween>();
	private GameObject mUiRoot;
	public bool isFinishInit { get; private set; }
	public bool isVisible { get; private set; }
	/// <summary>
	/// True while any listed tween plays; an empty list gives false.
	/// </summary>
	public bool isPlay {
		get {
			return ( this.mUiTweenList.FindIndex(x=>x.isPlay) >= 0 );
		}
	}
	
	protected override void Awake () {
		
		base.Awake();
		if(!CheckInstance())return;
		 
		isFinishInit = false;

		this.mUiRoot = Util.findChildRecursion( this.gameObject.transform, "UiFade (Alpha)");
	}
	/// <summary>
	/// isFinishInit turns true only at Start, and BaseManager.Start polls it.
	/// </summary>
	private IEnumerator Start () {
		isFinishInit = true;
		yield break;
	}
	
	public static void attach ( GameObject target) {
		if ( SingletonMonoBehaviour<CommonUiBgCtrl>.Instance != null){
			return;
		}
		
		string path = PREFAB_PATH;
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject gObj = NGUITools.AddChild(target, prefab);
		gObj.name = prefab.name;
	}
	
	public void playIn () {
		return;
	}
	
	public void playOut () {
		return;
	}

	public void setBackground ( BG_TYPE type ){
		// Existing children are destroyed first so backgrounds do not stack under the root.
		foreach( Transform t in this.mUiRoot.transform){
			NGUITools.Destroy(t.gameObject);
		}

		string path = "Prefabs/Common/Bg/" + BG_NAME[type];
		GameObject prefab = Resources.Load(path,typeof(GameObject)) as GameObject;
		GameObject gObj = NGUITools.AddChild( this.mUiRoot,prefab);
		gObj.name = prefab.name;
	}
}
