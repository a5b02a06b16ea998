/*
 * Network error dialog whose button and buttonLabel arrays are assigned in the Inspector. init
 * writes the error level into every button's CtrlObject intVal, sets caption and body, clears the
 * retry function name in strVal, and sets the default button texts for the chosen type.
 * setRetryFunction can be called after init to give every button a retry function name.
 */
using UnityEngine;
using System;

public class NetworkErrorDialog : DialogWindow 
{
	static public string YES_NO_DIALOG_PREFAB_PATH = "Prefabs/Common/Dialog/NetworkErrorYesNoDialog";
	static public string OK_DIALOG_PREFAB_PATH = "Prefabs/Common/Dialog/NetworkErrorOkDialog";

	public enum DIALOG_TYTPE
	{
		YESNO,
		OK,
	}

	public enum BUTTON_TYPE
	{
		YES,
		NO,
		OK,
	}

	private const string OK_DEFAULT_TEXT = "はい"; //通信エラーの「はい」ボタン用テキスト

	private const string YES_DEFAULT_TEXT = "はい";
	private const string NO_DEFAULT_TEXT = "いいえ";

	public GameObject[] button;
	public GameObject[] buttonLabel;

	//-----------------------------------------------------
	// protected
	//-----------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	//-----------------------------------------------------
	// public
	//-----------------------------------------------------
	public void init( DIALOG_TYTPE type, NetworkCtrl.ERROR_LEVEL errorLevel, string caption, string body )
	{
		this.setErrorLevel(errorLevel);
		this.caption = caption;
		this.body = body;
		// Clears strVal on every button; a retry name must be set after init, or init will
		// overwrite it.
		this.setRetryFunction(string.Empty);
		switch(type) {
		case DIALOG_TYTPE.OK:
			setButtonText(BUTTON_TYPE.OK, OK_DEFAULT_TEXT);
			break;
		case DIALOG_TYTPE.YESNO:
			setButtonText(BUTTON_TYPE.YES, YES_DEFAULT_TEXT);
			setButtonText(BUTTON_TYPE.NO, NO_DEFAULT_TEXT);
			break;
		}
	}
	public void setErrorLevel(NetworkCtrl.ERROR_LEVEL errorLevel)
	{
		foreach (GameObject button in this.button)
		{
			button.GetComponent<CtrlObject>().intVal = (int)errorLevel;
		}
	}
	public void setRetryFunction(string functionName)
	{
		foreach (GameObject button in this.button)
		{
			button.GetComponent<CtrlObject>().strVal = functionName;
		}
	}
	public void setButtonText(BUTTON_TYPE type, string text)
	{
		string objectName = string.Empty;
		switch (type)
		{
		case BUTTON_TYPE.YES:
			objectName = "label_yes";
			break;
		case BUTTON_TYPE.NO:
			objectName = "label_no";
			break;
		case BUTTON_TYPE.OK:
			objectName = "label_ok";
			break;
		}

		// Only the first label with a matching name changes; if no label matches, nothing is
		// changed.
		foreach (GameObject label in buttonLabel)
		{
			if (string.Equals(label.name, objectName))
			{
				label.GetComponent<UILabel>().text = text;
				break;
			}
		}
	}
}
