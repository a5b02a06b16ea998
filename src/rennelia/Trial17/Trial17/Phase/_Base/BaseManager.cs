/*
 * Runs a scene's phases, which are UI screens kept as children of the game UI root. Awake finds
 * the 2D, common and game roots by name, gathers and hides the child phases, then attaches the
 * shared retina, background, header, footer and dialog singletons. changePhaseProc moves between
 * phases: it blocks touches, exits the current phase, waits for the fade, then swaps the active
 * object, loading a prefab when needed. It then runs the new phase's init and entry steps before
 * touches work again. A stack of phase names backs backPhase, and changeSceneProc hands scene
 * changes to GameCtrl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseManager : MonoBehaviour {

	/* フェーズプレハブ格納パス */
	public virtual string PREFAB_PATH{
		// createPhaseObj loads "{PREFAB_PATH}/{phase name}", so "HomePhase" becomes
		// "Prefabs/HomePhase".
		get{
			return "Prefabs";
		}
	}
	/* UI ROOT 2D 名称  */
	public virtual string UI_ROOT_2D_OBUJECT_NAME{
		get{
			return "UI Root (2D)";
		}
	}
	/* UI ROOT 共有部 名称 */
	public virtual string UI_ROOT_COMMON_OBUJECT_NAME{
		get{
			return "UI Root (Common)";
		}
	}
	/* UI ROOT ゲーム部 名称 */
	public virtual string UI_ROOT_GAME_OBUJECT_NAME{
		get{
			return "UI Root (Game)";
		}
	}
	
	/* 現在のフェーズ */
	public BasePhase currentPhase{
		get {
			// Null until a phase name is set; otherwise the name is resolved to its object on
			// every access.
			if(string.IsNullOrEmpty(mCurrentPhaseName))return null;
			return this.getPhaseObj(mCurrentPhaseName).GetComponent<BasePhase>();
		}
	}
	/* フェーズオブジェクトリスト */
	public List<GameObject> phaseObjList{
		get{
			return this.mPhaseObjList;
		}
	}
	
	/* UI ROOT 2D */
	public GameObject uiRoot2DObject{
		get {
			return this.mUiRoot2DObject;
		}
	}
	/* UI ROOT 共通FOLDER */
	public GameObject uiRootCommonObject{
		get {
			return this.mUiRootCommonObject;
		}
	}
	/* UI ROOT ゲームFOLDER */
	public GameObject uiRootGameObject{
		get {
			return this.mUiRootGameObject;
		}
	}
	
	/// <summary>
	/// Cache of phase objects, whether found in the scene or created from prefabs, looked up by
	/// GameObject name.
	/// </summary>
	private List<GameObject> mPhaseObjList;
	private string mCurrentPhaseName = string.Empty;

    public  string forceInitPhaseName = string.Empty;

    /* 遷移フェーズログ */
    private List<string> mChangePhaseLog;
	/// <summary>
	/// The phase left by the latest transition, read by isOldPhase.
	/// </summary>
	private string mOldPhaseName = string.Empty;
	
	public bool isSceneChanging = false;
	/// <summary>
	/// True for the whole of changePhaseProc; a call made while it is set is dropped, not queued.
	/// </summary>
	public bool isPhaseChanging = false;

	private GameObject mUiRoot2DObject;
	private GameObject mUiRootCommonObject;
	private GameObject mUiRootGameObject;
	
	/// <summary>
	/// Full-screen collider under the game root that swallows touches during a phase change.
	/// </summary>
	private GameObject mDontTouchCollider = null;
    protected virtual void Awake ()
    {
        this.mPhaseObjList = new List<GameObject>();
        this.mChangePhaseLog = new List<string>();
		
	/**********************************************************
		 * UI生成
		 */
        this.mUiRoot2DObject = GameObject.Find(this.UI_ROOT_2D_OBUJECT_NAME);
        // GameObject.Find returns null when the 2D root is missing, so it must exist at Awake.
        this.mUiRootCommonObject = Util.findChildRecursion (this.uiRoot2DObject.transform, this.UI_ROOT_COMMON_OBUJECT_NAME);
        this.mUiRootGameObject = Util.findChildRecursion (this.uiRoot2DObject.transform, this.UI_ROOT_GAME_OBUJECT_NAME);
		// Only direct children that carry a BasePhase are registered; deeper phases are added
		// later by getPhaseObj.
		foreach(Transform child in this.uiRootGameObject.transform){
			if(child.GetComponent<BasePhase>()){
				this.mPhaseObjList.Add(child.gameObject);
			}
		}

		inactiveAllPhaseUI();
        
		// Attached before the SetActive calls below, which read each singleton's Instance.
		CommonUiRetinaCtrl.attach(this.uiRootCommonObject);
		CommonUiBgCtrl.attach(this.uiRootCommonObject);
		CommonUiHeaderCtrl.attach(this.uiRootCommonObject);
		CommonUiFooterCtrl.attach(this.uiRootCommonObject);
		CommonUiDialogCtrl.attach(this.uiRootCommonObject);

		SingletonMonoBehaviour<CommonUiRetinaCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.gameObject.SetActive(true);
	}
	protected virtual IEnumerator Start ()
	{
        while ( ! SingletonMonoBehaviour<CommonUiRetinaCtrl>.Instance.isFinishInit 	&& 
		        ! SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.isFinishInit 		&& 
		        ! SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isFinishInit 	&&  
		        ! SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isFinishInit 	&&  
		        ! SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isFinishInit 	)
		{
			yield return null;
		}
		yield break;
	}
	
	protected virtual void OnDestroy(){
		// Clears the lists only; the phase objects themselves are not destroyed here.
		if(mPhaseObjList != null)mPhaseObjList.Clear();
		if(mChangePhaseLog != null)mChangePhaseLog.Clear();
	}

	/// <summary>
	/// Sets the starting phase with no exit, fade, init or entry steps, unlike changePhaseProc.
	/// </summary>
	public void initPhase(string phase_name)
	{
		GameObject phase_obj = getPhaseObj(phase_name);
		if(phase_obj == null){
			phase_obj = createPhaseObj(phase_name);	
		}
		mCurrentPhaseName = phase_name;
		if(phase_obj)NGUITools.SetActive(phase_obj, true);
	}
	
	/* 
	 * オブジェクトからフェーズ遷移
	 * CtrlObject ctrl = obj.GetComponent<CtrlObject>();
	 * changePhase(ctrl.strVal);
	 *
	 */
	public virtual void changePhase(GameObject obj)
	{
		// The target phase name comes from the object's CtrlObject.strVal.
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		changePhase(ctrl.strVal);
	}
	public virtual void changePhase ( string phase_name ){
		StartCoroutine( changePhaseProc( phase_name,false ) );
	}
	
	/// <summary>
	/// is_back_phase is true when called from backPhase; the phase being left is then not pushed,
	/// so going back does not add it to the history again.
	/// </summary>
	public IEnumerator changePhaseProc( string phase_name,bool is_back_phase )
	{
		
		if( this.isPhaseChanging)yield break;
		this.isPhaseChanging = true;
		
		// Touches are blocked first so no input reaches either phase mid-transition; only the end
		// of this coroutine enables them again.
		touchDisable();
		/* 現在のフェーズは終了させる */
		if( this.currentPhase != null ){
			/* 現在のフェーズをバックフェーズログに入れる */
			if(is_back_phase == false)pushBackPhase(mCurrentPhaseName);
			this.mOldPhaseName = mCurrentPhaseName;
			yield return StartCoroutine(this.currentPhase.exitPhase());
		}
		/* フェードが回りきるまで待つ */
		while(( SingletonMonoBehaviour < FadeEffectCtrl >.Instance.isFading ) && ( SingletonMonoBehaviour < FadeEffectCtrl >.Instance.isClose == false )){
			yield return null;
		}
		
		/* 現在のフェーズオブジェクトを非表示 */
		GameObject phase_obj = null;
		// Changing to the current phase skips the swap and only runs any pending init and the
		// entry step.
		if(mCurrentPhaseName.Equals(phase_name) == false){
			phase_obj = getPhaseObj(mCurrentPhaseName);
			if(phase_obj)NGUITools.SetActive(phase_obj, false);
			
			/* オブジェクト読み込み　＆　表示　&　フェーズイニシャライズ */
			mCurrentPhaseName = phase_name;
			phase_obj = getPhaseObj(phase_name);
			if(phase_obj == null){
				phase_obj = createPhaseObj(phase_name);	
			}
			if(phase_obj){
				NGUITools.SetActive(phase_obj, true);
				
				// currentPhase now resolves to the new object, because mCurrentPhaseName was
				// updated above.
				this.currentPhase.isBackPhase = is_back_phase;
			}
		}
		
		/* フェーズ最終初期化処理 */
		if( ! this.currentPhase.isFinishInit ){
			// Init runs once per phase object, since isFinishInit is set false only in
			// BasePhase.Awake.
			StartCoroutine( this.currentPhase.initPhase());
		}
		
		/* 初期化待ち */
		while( ! this.currentPhase.isFinishInit ){
			yield return null;
		}
		
		/* 演出開始 */
		StartCoroutine( this.currentPhase.startPhase() );
		
		/* 演出終了待ち */
		while(this.currentPhase.isFinishEntryAnime == false ){
			// Touches stay blocked until the entry animation reports it has finished.
			yield return null;
		}
		
		
		touchEnable();
		
		
		this.isPhaseChanging = false;
		yield break;
	}


	
	/* フェーズログリセット */
	public void resetChangePhaseLog(){
		// With an empty log, backPhase returns to the home scene.
		mChangePhaseLog.Clear();
	}
	/// <summary>
	/// After moving from "Home" to "Shop", isOldPhase("Home") is true.
	/// </summary>
	public bool isOldPhase( string phase_name ){
		return mOldPhaseName.Equals(phase_name);
	}
	
	/* 
	 * 履歴から１つ前のフェーズを戻る
	 * 履歴がなかったら、scne home / phase home に戻る
	 */
	public virtual void backPhase ()
	{

		// The phase pushed last wins: with history [Home, Shop], going back goes to Shop and
		// leaves [Home].
		string bk_phase = popBackPhase();
		if(string.IsNullOrEmpty(bk_phase)){
			Debug.LogWarning("back phase is empty.");
			// With no history, leaves for HomeManager's scene at its "HomePhase".
			changeScene(HomeManager.SCENE_NAME,"HomePhase");
		} else {
			StartCoroutine( changePhaseProc(bk_phase,true) );
		}
	}
	
	/* バックフェーズ履歴にフェーズ名をいれる */
	private void pushBackPhase( string phase_name)
	{
		mChangePhaseLog.Add(phase_name);
	}
	/* 履歴から最後に入っているフェーズ名を取り除く */
	private string popBackPhase()
	{
		// An empty history gives null, which backPhase treats as returning home.
		if(mChangePhaseLog.Count < 1)return null;
		string ret_phase_name = mChangePhaseLog[mChangePhaseLog.Count - 1];
		mChangePhaseLog.RemoveAt(mChangePhaseLog.Count - 1);
		return ret_phase_name;
	}

	public void changeScene ( string scene_name)
	{
		this.changeScene(scene_name,string.Empty);
	}
	public void changeScene ( string scene_name,string phase_name)
	{
		StartCoroutine( changeSceneProc(scene_name,phase_name) );
	}
	private IEnumerator changeSceneProc(string scene_name,string phase_name){
		// A second scene change while one is in progress returns at once.
		if( this.isSceneChanging)yield break;
		this.isSceneChanging = true;

		/* 現在のフェーズは終了させる */
		if( this.currentPhase != null ){
			// The current phase finishes its exit before GameCtrl is asked to switch scenes.
			yield return StartCoroutine(this.currentPhase.exitPhase());
		}
		
		/* シーン遷移 */
		SingletonMonoBehaviour < GameCtrl >.Instance.changeScene(scene_name,phase_name);
		
		this.isSceneChanging = true;
		yield break;
	}
	
	public void cleanUiRootGameObject(){
		if( mUiRootGameObject == null )return;
		
		// Every child of the game root is destroyed, including phase objects still held in
		// phaseObjList.
		for (int i = mUiRootGameObject.transform.childCount - 1; i >= 0; i--)
		{
			GameObject obj = mUiRootGameObject.transform.GetChild(i).gameObject;
			NGUITools.Destroy(obj);
		}
	}
	
	/* フェーズオブジェクトすべて非表示 */
	public void inactiveAllPhaseUI(){
		foreach( GameObject phase_obj in this.phaseObjList){
			NGUITools.SetActive(phase_obj, false);
		}
	}






	/* フェーズオブジェクト取得 */
	public GameObject getPhaseObj( string phase_name){
		// Searches the cache by name, then the whole game root tree, caching any hit; returns null
		// if neither finds it.
		GameObject obj = this.phaseObjList.Find(x => x.name.Equals(phase_name));
		if(!obj){
			obj = Util.findChildRecursion(this.uiRootGameObject.transform ,phase_name);
			if(obj){
				this.phaseObjList.Add(obj);
			}
		}
		
		return obj;
	}
	
	private GameObject createPhaseObj(string phase_name){
		
		
		string path = string.Format("{0}/{1}", this.PREFAB_PATH, phase_name);
		Object asset = Resources.Load(path, typeof(GameObject));
		GameObject obj = NGUITools.AddChild(this.uiRootGameObject, asset as GameObject);
		obj.name = phase_name;
		
		// Cached so later lookups find it without searching the tree.
		this.phaseObjList.Add(obj);
		
		return obj;
	}

	public void touchEnable(){
		if(mDontTouchCollider){
			NGUITools.Destroy(mDontTouchCollider);
			mDontTouchCollider = null;
		}
	}
	public void touchDisable(){
	
		// The collider object is created once and reused; touchEnable destroys it.
		if(mDontTouchCollider == null){
			mDontTouchCollider = NGUITools.AddChild(uiRootGameObject);
			mDontTouchCollider.name = "__DontTouchCollider__";
		}

		// Sized to the full screen as reported by AspectUtility.
		Util.AddBoxCollider(mDontTouchCollider, AspectUtility.screenWidth, AspectUtility.screenHeight, -450);
	}
	
}
