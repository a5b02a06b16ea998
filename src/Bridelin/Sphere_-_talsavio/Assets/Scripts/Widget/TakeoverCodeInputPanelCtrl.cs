/*
 * Collects a user id and password for the takeover code. init clears both inputs and disables OK.
 * Update then enables OK each frame only while both fields are filled and the password has reached
 * the input's maxChars.
 */
using UnityEngine;

/// <summary>
/// 引継ぎコード入力パネルコントローラ
/// </summary>
public class TakeoverCodeInputPanelCtrl : WidgetCollectionCtrl
{
	public const string EVENT_BT_OK     = "TakeoverCodeInputPanelCtrl_EventButtonOk";

	/// <summary>
	/// プレハブファイルのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/TakeoverCodeInputPanel";

	private GameObject mButtonObjectOk;
	private UIInput mInputPassword;
	private UIInput mInputUserId;

	/// <summary>
	/// コンポーネント"Awake"
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		mInputPassword = Util.findChildRecursion( transform, "input_password" ).GetComponent<UIInput>();
		mInputUserId = Util.findChildRecursion( transform, "input_user_id" ).GetComponent<UIInput>();

		mButtonObjectOk = Util.findChildRecursion( transform, "bt_ok" );
		mButtonObjectOk.GetComponent<CtrlObject>().intVal = 0;
		mButtonObjectOk.GetComponent<CtrlObject>().strVal = EVENT_BT_OK;
	}

	/// <summary>
	/// ウィジットの初期化
	/// </summary>
	public void init()
	{
		mInputPassword.text = string.Empty;
		mInputUserId.text = string.Empty;
		mButtonObjectOk.GetComponent<UIButton_EX>().isEnabled = false;
	}

	void Update()
	{
		string user_id = getUserId();
		string password = getPassword();
		// With maxChars 8, a 7-character password keeps OK disabled and an 8-character one enables
		// it; a maxChars of 0 reduces the rule to non-empty.
		bool disable = string.IsNullOrEmpty( user_id ) || string.IsNullOrEmpty( password ) || password.Length < mInputPassword.maxChars;
		mButtonObjectOk.GetComponent<UIButton_EX>().isEnabled = !disable;
	}

	public string getPassword()
	{
		return mInputPassword.text;
	}

	public string getUserId()
	{
		return mInputUserId.text;
	}
}
