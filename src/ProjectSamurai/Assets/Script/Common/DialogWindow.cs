/*
 * Adds yes, no and OK buttons to a framed window. Awake caches the three button objects by their
 * child names. Each public setter goes through getBtObj to change that button's label text, the
 * int and string values on its CtrlObject, or whether it is enabled.
 */
using UnityEngine;

public class DialogWindow : FrameWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/DialogWindow";

	public const string DLG_BT_YES = "dlg_bt_yes";

	public const string DLG_BT_NO = "dlg_bt_no";

	public const string DLG_BT_OK = "dlg_bt_ok";

	protected GameObject mDlgBtYesObj; 
	
	protected GameObject mDlgBtNoObj; 
	
	protected GameObject mDlgBtOkObj;

	protected override void Awake()
	{
		mDlgBtYesObj = Util.findChildRecursion(gameObject.transform, DLG_BT_YES);
		
		mDlgBtNoObj = Util.findChildRecursion(gameObject.transform, DLG_BT_NO);
		
		mDlgBtOkObj = Util.findChildRecursion(gameObject.transform, DLG_BT_OK);

		base.Awake();
	}	
	
	public void setLabelYesBt(string label_text)
	{
		setLabelBt(BUTTON_TYPE.YES, label_text);
	}
	
	public void setLabelNoBt(string label_text)
	{
		setLabelBt(BUTTON_TYPE.NO, label_text);
	}
	
	public void setLabelOkBt(string label_text)
	{
		setLabelBt(BUTTON_TYPE.OK, label_text);
	}

	public void setCtrlTypeYesBt(int int_val, string str_val)
	{
		setCtrlTypeBt( BUTTON_TYPE.YES, int_val, str_val );
	}		
	
	public void setCtrlTypeNoBt(int int_val, string str_val)
	{
		setCtrlTypeBt( BUTTON_TYPE.NO, int_val, str_val );
	}				

	public void setCtrlTypeOkBt(int int_val, string str_val)
	{
		setCtrlTypeBt( BUTTON_TYPE.OK, int_val, str_val );
	}				
	
	public void setEnableYesBt(bool is_enable)
	{
		setEnableBt(BUTTON_TYPE.YES, is_enable);
	}
	
	public void setEnableNoBt(bool is_enable)
	{
		setEnableBt(BUTTON_TYPE.NO, is_enable);
	}

	public void setEnableOkBt(bool is_enable)
	{
		setEnableBt(BUTTON_TYPE.OK, is_enable);
	}	

	private void setCtrlTypeBt( BUTTON_TYPE button_type, int int_val, string str_val )
	{
		CtrlObject ctrlObject = getBtObj(button_type).GetComponent<CtrlObject>();
		
		ctrlObject.intVal = int_val;
		ctrlObject.strVal = str_val;
	}

	/// <summary>
	/// A button may carry UIButton, UIButton_EX or both; each one present gets the same enabled
	/// state, and a missing one is skipped.
	/// </summary>
	private void setEnableBt(BUTTON_TYPE button_type, bool is_enable)
	{
		UIButton button = getBtObj(button_type).GetComponent<UIButton>();

		if (button)
		{			
			button.isEnabled = is_enable;
		}

		UIButton_EX button_ex = getBtObj(button_type).GetComponent<UIButton_EX>();

		if (button_ex)
		{			
			button_ex.isEnabled = is_enable;
		}
	}

	/// <summary>
	/// Only the first UILabel found under the button is changed, so a button with several labels
	/// keeps the others as they are.
	/// </summary>
	private void setLabelBt(BUTTON_TYPE button_type, string label_text)
	{
		UILabel buttonLabel = getBtObj(button_type).GetComponentInChildren<UILabel>();

		buttonLabel.text = label_text;
	}

	/// <summary>
	/// Maps the private enum to the cached object; the switch covers all three values, and anything
	/// else returns null.
	/// </summary>
	private GameObject getBtObj(BUTTON_TYPE button_type)
	{
		GameObject result = null;
		
		switch (button_type)
		{
		case BUTTON_TYPE.YES:
			result = mDlgBtYesObj;
			break;
		case BUTTON_TYPE.NO:
			result = mDlgBtNoObj;
			break;
		case BUTTON_TYPE.OK:
			result = mDlgBtOkObj;
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Used only inside this class to pick which cached button the shared helpers act on.
	/// </summary>
	private enum BUTTON_TYPE : int
	{
		YES,
		NO,
		OK
	}
}
