/*
 * Wraps a dialog whose child UIInput named InputInviteText is looked up once in Awake; the
 * inviteText property then reads and writes that input's text directly.
 */
using UnityEngine;

/// <summary>
/// 自由入力コードを表示するダイアログ
/// </summary>
public class InputInviteTextDialog : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Home/Dialog/InputInviteTextDialog";

	private UIInput mInviteText;

	public string inviteText
	{
		get { return mInviteText.text; }
		set { mInviteText.text = value; }
	}

	protected override void Awake()
	{
		mInviteText = Util.findChildRecursion( gameObject.transform, "InputInviteText" ).GetComponent<UIInput>();
		base.Awake();
	}

}
