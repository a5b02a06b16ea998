/*
 * Name-entry dialog. Awake looks up the name input and the error label by child name and clears
 * the error text before the base dialog setup runs. Update then drives the OK button from the
 * current text.
 */
using UnityEngine;

public class InputPlayerNameDialog : DialogWindow
{
	public const string PREFAB_PATH	= "Prefabs/Tutorial/Dialog/InputPlayerNameDialog";
	//------------------------------------------------------------
	private UIInput	mPlayerName;
	private UILabel	mLabelErrorText;

	public string playerName {
		get{ return mPlayerName.text; }
		set{ mPlayerName.text = value; }
	}
	public string error_text {
		get{ return mLabelErrorText.text; }
		set{ mLabelErrorText.text = value; }
	}


	protected override void Awake()
	{
		mPlayerName     = Util.findChildRecursion( gameObject.transform, "InputPlayerName" ).GetComponent<UIInput>();
		mLabelErrorText = Util.findChildRecursion( gameObject.transform, "label_error_text" ).GetComponent<UILabel>();
		//-----------------------------

		error_text = string.Empty;

		base.Awake();
	}
	private void Update()
	{
		// Example: with maxChars 10, an empty name or an 11-character name disables OK, while 1 to
		// 10 characters enable it.
		bool lIsCheckError = string.IsNullOrEmpty( playerName ) || (playerName.Length > mPlayerName.maxChars);
		//-------------------------------
		setEnableOkBt( !lIsCheckError );
	}
}
