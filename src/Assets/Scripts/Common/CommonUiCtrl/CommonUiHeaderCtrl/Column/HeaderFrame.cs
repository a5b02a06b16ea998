/*
 * Header window with a caption label and a back button. Awake finds the child named bt_com_back,
 * and the back-button properties read and write the CtrlObject on it. init sets the caption,
 * points the button at receiver with EVENT_BT_BACK as its string value, then hides the button for
 * captions that take no back button. Subclasses run base.Awake and base.init before their own
 * setup.
 */
using UnityEngine;

public class HeaderFrame : BaseHeaderWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderFrame";

	public const string EVENT_BT_BACK = "HeaderFrame_EventButtonBack";

	private GameObject mBackButtonObject;

	/// <summary>
	/// Each access fetches CtrlObject from the back button again, so these properties work only
	/// after Awake has set mBackButtonObject.
	/// </summary>
	public string backButtonFunctionName {
		get {
			return mBackButtonObject.GetComponent<CtrlObject>().functionName;
		}
		set {
			mBackButtonObject.GetComponent<CtrlObject>().functionName = value;
		}
	}
	
	public string backButtonStrValue {
		get {
			return mBackButtonObject.GetComponent<CtrlObject>().strVal;
		}
		set {
			mBackButtonObject.GetComponent<CtrlObject>().strVal = value;
		}
	}
	
	public int backButtonIntValue {
		get {
			return mBackButtonObject.GetComponent<CtrlObject>().intVal;
		}
		set {
			mBackButtonObject.GetComponent<CtrlObject>().intVal = value;
		}
	}

	protected override void Awake() {
		
		base.Awake();
		
		// 共通UIヘッダボタン
		mBackButtonObject			= Util.findChildRecursion( transform, "bt_com_back" );
		
	}

	public virtual void init(CommonUiHeaderCtrl.CAPTION_TYPE caption_type)
	{
		this.setLabelCaption(caption_type);
		
		// 共通UIヘッダボタン
		setEnableBtBack(true);
		backButtonFunctionName	= "receiver";
		backButtonStrValue		= EVENT_BT_BACK;

		// The button is enabled first so that a reused window which hid it earlier shows it again.
		// Only the seven captions below hide it.
		switch(caption_type){
		case CommonUiHeaderCtrl.CAPTION_TYPE.RACE_RESULT:
		case CommonUiHeaderCtrl.CAPTION_TYPE.RACE_RESULT_FRIEND:
		case CommonUiHeaderCtrl.CAPTION_TYPE.CARD_MENU:
		case CommonUiHeaderCtrl.CAPTION_TYPE.INPUT_PLAYER_NAME:
		case CommonUiHeaderCtrl.CAPTION_TYPE.RACE_START:
		case CommonUiHeaderCtrl.CAPTION_TYPE.FRIEND_MENU:
		case CommonUiHeaderCtrl.CAPTION_TYPE.SHOP_MENU_MAIN:
			setEnableBtBack(false);
			break;
		}

	}

	/// <summary>
	/// 戻るボタンの有効無効.
	/// </summary>
	public void setEnableBtBack(bool is_enable)
	{
		NGUITools.SetActive(this.mBackButtonObject, is_enable);
	}

	/// <summary>
	/// キャプションのタイプ.
	/// </summary>
	public void setLabelCaption(CommonUiHeaderCtrl.CAPTION_TYPE caption_type)
	{
		// Looks the caption text up in CommonUiHeaderCtrl.CAPTION_NAME. NONE and RACE_RESULT map
		// to an empty string.
		this.setLabelCaption(CommonUiHeaderCtrl.CAPTION_NAME[caption_type]);
	}
	
	/// <summary>
	/// キャプションの文字列指定.
	/// </summary>
	public void setLabelCaption(string text)
	{
		widgetCtrl.setLabel("label_caption", text);
	}
	
}
