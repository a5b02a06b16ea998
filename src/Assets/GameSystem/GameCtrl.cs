/*
 * Keeps one persistent controller that survives scene loads, owns the per-scene manager component
 * and routes network error dialogs. Awake spawns the system controller prefabs and Start attaches
 * the first manager; changeScene then loads a level asynchronously and swaps the manager to
 * "<level>Manager". registErrorDialog opens a dialog and stores its index in
 * networkErrorDialogIdx, which receiver later uses to animate it out and release it once the
 * player presses a button. The Escape key opens a native quit confirmation, and
 * OnNativeDialogSubmit quits the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCtrl : SingletonMonoBehaviour<GameCtrl> {
	private const string UI_ROOT_2D_NAME = "UI Root (2D)";
	public const string RECIVER_NAME = "receiver";
	/// <summary>
	/// Prefab names under Resources/Prefabs/System/Ctrl; each is spawned as a child in Awake, so it
	/// persists with this object.
	/// </summary>
	public List<string> systemCtrlList = new List<string>();
	private string m_loadedLevelName;
	public string currentLevelName = string.Empty;
	/// <summary>
	/// Only the most recently registered error dialog is tracked; registering another overwrites
	/// this index.
	/// </summary>
	private int networkErrorDialogIdx;
	public BaseManager currentManager { get; private set; }
	private GameObject errorDialog;
	
	// Use this for first processing
	protected override void Awake() {
		base.Awake();
		// 2重Instance排除
		if (!CheckInstance()) {
			return;
		}
		// 削除されない
		gameObject.name = "GameCtrl";
		DontDestroyOnLoad(gameObject);
		
		destroyManager();

		foreach (string ctrl_name in systemCtrlList) {
			// Each listed name must match a prefab at this path, since obj is dereferenced without
			// a check.
			GameObject obj = Resources.Load("Prefabs/System/Ctrl/" + ctrl_name) as GameObject;
			GameObject c = NGUITools.AddChild(gameObject, obj);
			c.name = obj.name;
		}

		// ゲームのフレームレートを30fps固定にします
		Application.targetFrameRate = 30;
	}
	
	IEnumerator Start () {
		m_loadedLevelName = Application.loadedLevelName;
		string loadLevelName = m_loadedLevelName;
		currentLevelName = loadLevelName;
		// Attaches the manager for the scene that was already open at startup, because
		// changeSceneProc only runs for later loads.
		createManager();
		
		yield break;
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			NativeUtility.Instance.showSelectDialog(gameObject.name,
			                                        "弱虫ペダル EXCITING ATTACK",
			                                        "本当に終了しますか？",
			                                        "OK", "キャンセル");
		}
	}

	void OnNativeDialogSubmit() {
		Application.Quit();
	}

	void OnNativeDialogCancel() {
	}

	void OnDestroy () {
		destroyManager();
	}

	/// <summary>
	/// Builds the manager type name from the loaded level, so a level named "Home" gets the
	/// component "HomeManager". If no manager exists yet, the shared UI root is found or created
	/// and marked persistent. Otherwise the old manager's UI objects are cleaned up before it is
	/// destroyed.
	/// </summary>
	private void createManager() {
		string levelName = Application.loadedLevelName;
		string managerName = string.Format("{0}Manager", levelName);
		
		if (currentManager == null)
		{
			GameObject uiRootObj = GameObject.Find(UI_ROOT_2D_NAME);
			if (uiRootObj == null) {
				GameObject uiRootPrefabObj = Resources.Load("Prefabs/Common/UI Root (2D)", typeof(GameObject)) as GameObject;
				uiRootObj = GameObject.Instantiate (uiRootPrefabObj) as GameObject;
				uiRootObj.name = uiRootPrefabObj.name;
			}
			// UI Rootがシーンを跨いで削除されない
			DontDestroyOnLoad(uiRootObj);
		} else {
			currentManager.cleanUiRootGameObject();
		}
		
		destroyManager ();

		try {
			// The as-cast leaves currentManager null when the added component is not a
			// BaseManager.
			currentManager = gameObject.AddComponent(managerName) as BaseManager;
		} finally {
		}
	}

	private void destroyManager() {
		// levelに対応したManagerがいる場合は削除
		if (currentManager != null) {
			Destroy (currentManager);
			currentManager = null;
		}
	}

	private void sendMessageManager(string functionName, GameObject obj) {
		if( currentManager != null ){
			// The message goes to the manager's GameObject, which is this object because managers
			// are added here.
			currentManager.gameObject.SendMessage(functionName, obj);
		}
	}

	//外部から届くメッセージ
	public IEnumerator receiver(GameObject obj) {
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		switch (ctrl.name) {
		case "dlg_bt_net_error_ok":
			switch ((NetworkCtrl.ERROR_LEVEL)ctrl.intVal) {
			case NetworkCtrl.ERROR_LEVEL.RETURN_HOME:
				currentManager.changeScene(HomeManager.SCENE_NAME, "HomePhase");
				break;
			case NetworkCtrl.ERROR_LEVEL.RETRY:
				NetworkCtrl.Instance.retryErrorRequest();
				break;
			case NetworkCtrl.ERROR_LEVEL.FATAL:
			case NetworkCtrl.ERROR_LEVEL.MAINTE:
			case NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION:
				NetworkCtrl.Instance.sessionReset();
				// Only the version mismatch case also opens the store page before returning to the
				// splash scene.
				if ((NetworkCtrl.ERROR_LEVEL)ctrl.intVal == NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION) {
					Application.OpenURL(Config.MarketUrl);
				}
				currentManager.changeScene(SplashManager.SCENE_NAME);
				break;
            case NetworkCtrl.ERROR_LEVEL.UNRECOVARY:
            case NetworkCtrl.ERROR_LEVEL.UNRECOVARY_FATAL:
				NetworkCtrl.Instance.sessionReset();
				currentManager.changeScene(SplashManager.SCENE_NAME);
				break;
			}
			CommonUiDialogCtrl.Instance.playOutDialog(networkErrorDialogIdx);
			while( CommonUiDialogCtrl.Instance.isPlayDialog(networkErrorDialogIdx) )
			{
				yield return null;
			}
			CommonUiDialogCtrl.Instance.releaseDialog(networkErrorDialogIdx);

            break;
		case "dlg_bt_net_error_yes":
			switch ((NetworkCtrl.ERROR_LEVEL)ctrl.intVal) {
			case NetworkCtrl.ERROR_LEVEL.PASS:
				if (!string.IsNullOrEmpty(ctrl.strVal)) {
					// On "yes" at PASS level, strVal holds the retry function name set through
					// setRetryFunction, and it is sent to the current phase object.
					currentManager.currentPhase.gameObject.SendMessage(ctrl.strVal);
				}
				break;
			}
			CommonUiDialogCtrl.Instance.playOutDialog(networkErrorDialogIdx);
			while( CommonUiDialogCtrl.Instance.isPlayDialog(networkErrorDialogIdx) )
			{
				yield return null;
			}
			CommonUiDialogCtrl.Instance.releaseDialog(networkErrorDialogIdx);
			break;
		case "dlg_bt_net_error_no":
			switch ((NetworkCtrl.ERROR_LEVEL)ctrl.intVal) {
			case NetworkCtrl.ERROR_LEVEL.PASS:
				break;
			}
			CommonUiDialogCtrl.Instance.playOutDialog(networkErrorDialogIdx);
			while( CommonUiDialogCtrl.Instance.isPlayDialog(networkErrorDialogIdx) )
			{
				yield return null;
			}
			CommonUiDialogCtrl.Instance.releaseDialog(networkErrorDialogIdx);
			break;
		default:
			// Non-dialog controls are told apart by strVal; both web actions hide the web view,
			// and restart also goes back to the splash scene.
			switch (ctrl.strVal) {
			case "web_close":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				WebViewCtrl.Instance.setVisibilityWebView(false);
				break;
			case "web_restart":
				WebViewCtrl.Instance.setVisibilityWebView(false);
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				currentManager.changeScene(SplashManager.SCENE_NAME);
				break;
			}
			break;
		}
		
		yield break;
	}
	
	public bool changeScene(string scene_name) {
		return changeScene(scene_name, string.Empty);
	}

	/// <summary>
	/// Returns false only for a null or empty scene name; otherwise the load runs as a coroutine
	/// and true only means it was started.
	/// </summary>
	public bool changeScene(string scene_name, string phase_name) {
		if(string.IsNullOrEmpty(scene_name)) {
			return false;
		}
		StartCoroutine( changeSceneProc(scene_name, phase_name) );
		return true;
	}

	private IEnumerator changeSceneProc(string scene_name, string phase_name) {
		// If a fade is running, waits until it is fully closed so the scene swap happens off
		// screen, then frees unused assets.
		if (FadeEffectCtrl.Instance.isFading) {
			while( FadeEffectCtrl.Instance.isFading && FadeEffectCtrl.Instance.isClose == false ){
				yield return null;
			}
			Resources.UnloadUnusedAssets();
			Util.GC();
		}
		
		// 古いシーンのUiRootを削除
		currentManager.cleanUiRootGameObject();
		
		// シーン(scene_name)のAsyncを取得
		string local_scene_name = scene_name;
		AsyncOperation sync = Application.LoadLevelAsync(local_scene_name);
		// シーンの読み込みが終わるまで
		while (!sync.isDone) {
			yield return null;
		}

		m_loadedLevelName = Application.loadedLevelName;
		// Manager削除
		if( m_loadedLevelName.Equals(currentLevelName) ){
			// 削除してしまったので、ここよりロード完了とする
			currentLevelName = string.Empty;
			// 古いMAnagerを削除
			destroyManager ();
		}

		//読み込み直後はゲームオブジェクトがすべて初期化されていないため、次のループまで待機する
		yield return new WaitForEndOfFrame();
		
		// 新しいManagerを作成
		string loadLevelName = m_loadedLevelName;
		// Moving from "Home" to "Battle" also passes here; createManager then cleans up and
		// destroys HomeManager and adds BattleManager.
		if( !currentLevelName.Equals(loadLevelName) ) {
			createManager();
			currentLevelName = loadLevelName;
		}
		
		if(!string.IsNullOrEmpty(phase_name)) {
			// Applied after creation so the new manager can start at the requested phase instead
			// of its default.
			currentManager.forceInitPhaseName = phase_name;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Convenience overload that takes the code, title and message from the response header.
	/// </summary>
	public void registErrorDialog(Head request_head, NetworkCtrl.ERROR_LEVEL level, string retry_function = null)
	{
		Head.ERROR_CODE error_code = request_head.err_code;
		string title =				request_head.err_title;
		string body =				request_head.err_msg;
		
		registErrorDialog(error_code, title, body, level, retry_function);
	}
	
	public void registErrorDialog(Head.ERROR_CODE error_code, string title, string body, NetworkCtrl.ERROR_LEVEL level, string retry_function)
	{
		// The level selects the prefab and button label: PASS uses the yes/no prefab with an
		// optional retry function, and every other handled level uses the OK prefab labeled Retry,
		// To top, To home or OK. A level not listed opens nothing and leaves the stored index
		// unchanged.
		switch (level) {
		case NetworkCtrl.ERROR_LEVEL.PASS:
			networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.YES_NO_DIALOG_PREFAB_PATH);
			CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
			NetworkErrorDialog yesNoDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
			yesNoDialog.init(NetworkErrorDialog.DIALOG_TYTPE.YESNO, level, title, body);
			if (!string.IsNullOrEmpty(retry_function)) {
				yesNoDialog.setRetryFunction(retry_function);
			}
			break;
		case NetworkCtrl.ERROR_LEVEL.RETRY:
			networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH);
			CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
			NetworkErrorDialog retryDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
			retryDialog.init(NetworkErrorDialog.DIALOG_TYTPE.OK, level, title, body);
			retryDialog.setButtonText(NetworkErrorDialog.BUTTON_TYPE.OK, "リトライ");
			break;
        case NetworkCtrl.ERROR_LEVEL.UNRECOVARY:
        case NetworkCtrl.ERROR_LEVEL.UNRECOVARY_FATAL:
            networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH);
            CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
            NetworkErrorDialog unrecovaryDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
            unrecovaryDialog.init(NetworkErrorDialog.DIALOG_TYTPE.OK, level, title, body);
            unrecovaryDialog.setButtonText(NetworkErrorDialog.BUTTON_TYPE.OK, "トップへ");
            break;
		case NetworkCtrl.ERROR_LEVEL.RETURN_HOME:
			networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH);
			CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
			NetworkErrorDialog returnHomeDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
			returnHomeDialog.init(NetworkErrorDialog.DIALOG_TYTPE.OK, level, title, body);
			returnHomeDialog.setButtonText(NetworkErrorDialog.BUTTON_TYPE.OK, "ホームへ");
			break;
		case NetworkCtrl.ERROR_LEVEL.DIFF_APP_VERSION:
			networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH);
			CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
			NetworkErrorDialog diffAppVersionDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
			diffAppVersionDialog.init(NetworkErrorDialog.DIALOG_TYTPE.OK, level, title, body);
			diffAppVersionDialog.setButtonText(NetworkErrorDialog.BUTTON_TYPE.OK, "OK");
			break;
		case NetworkCtrl.ERROR_LEVEL.FATAL:
		case NetworkCtrl.ERROR_LEVEL.MAINTE:
			networkErrorDialogIdx = CommonUiDialogCtrl.Instance.registDialog(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH);
			CommonUiDialogCtrl.Instance.playInDialog(networkErrorDialogIdx, false);
			NetworkErrorDialog fatalDialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
			fatalDialog.init(NetworkErrorDialog.DIALOG_TYTPE.OK, level, title, body);
			fatalDialog.setButtonText(NetworkErrorDialog.BUTTON_TYPE.OK, "トップへ");
			break;
		}
	}
	
	public bool isShowErrorDialog()
	{
		// The dialog's collider being enabled counts as shown; returns false when nothing is
		// registered at the stored index.
		NetworkErrorDialog errorDialogObj = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(networkErrorDialogIdx);
		if (errorDialogObj != null) {
			return errorDialogObj.gameObject.collider.enabled;
		}
		return false;
	}
}
