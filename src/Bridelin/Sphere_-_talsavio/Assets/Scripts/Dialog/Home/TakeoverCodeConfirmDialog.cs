/*
 * Shows a user id and password in two input fields and keeps them fixed: init stores both values
 * and fills the fields, and submitting either field writes the stored value back, undoing any
 * edit. Awake must run before init, because init writes to the inputs that Awake looks up.
 */
using UnityEngine;

/// <summary>
/// 引継ぎコードがセーブされているか確認ダイアログ
/// </summary>
public class TakeoverCodeConfirmDialog : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Home/Dialog/TakeoverCodeConfirmDialog";

	const string LABEL_NAME_INPUT    = "label_user_id";
	const string LABEL_NAME_PASSWORD = "label_password";

	public const string DLG_BT_UPDATE     = "dlg_bt_update";

	UIInput mInputUserId;
	UIInput mInputPassword;

	string mUserId;
	string mPassword;

	protected override void Awake()
	{
		base.Awake();
		mInputUserId = Util.findChildRecursion( transform, "input_user_id" ).GetComponent<UIInput>();
		mInputUserId.onSubmit = OnSubmitUserId;
		mInputPassword = Util.findChildRecursion( transform, "input_password" ).GetComponent<UIInput>();
		mInputPassword.onSubmit = OnSubmitPassword;
	}

	public void init( string user_id, string password )
	{
		mUserId = user_id;
		mPassword = password;
		mInputUserId.text = mUserId;
		mInputPassword.text = mPassword;
	}

	/// <summary>
	/// ダイアログ上のボタンタイプ設定
	/// </summary>
	public void setCtrlTypeBtUpdate( int int_val, string str_val )
	{
		// Writes both values onto the CtrlObject of the dlg_bt_update child, where an event
		// handler can read them back.
		GameObject obj = Util.findChildRecursion( transform, DLG_BT_UPDATE );
		CtrlObject ctrlObj = obj.GetComponent<CtrlObject>();
		ctrlObj.intVal = int_val;
		ctrlObj.strVal = str_val;
	}

	private void OnSubmitUserId( string str_value )
	{
		mInputUserId.text = mUserId;
	}

	private void OnSubmitPassword( string str_value )
	{
		mInputPassword.text = mPassword;
	}
}
