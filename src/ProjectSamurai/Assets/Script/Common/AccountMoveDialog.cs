/*
 * A dialog whose userId and password are read straight from the TakeoverCodeInputPanelCtrl found
 * under a child named TakeoverCodeInputPanel during Awake; init simply forwards to that panel's
 * init.
 */
using UnityEngine;

public class AccountMoveDialog : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Title/Dialog/AccountMoveDialog";
	
	TakeoverCodeInputPanelCtrl mAccountMovePanel;

	public string userId
	{
		get
		{
			return mAccountMovePanel.getUserId();
		}
	}

	public string password
	{
		get
		{
			return mAccountMovePanel.getPassword();	
		}
	}

	protected override void Awake()
	{
		base.Awake();

		mAccountMovePanel = Util.findChildRecursion(gameObject.transform, "TakeoverCodeInputPanel").GetComponent<TakeoverCodeInputPanelCtrl>();
	}

	public void init()
	{
		mAccountMovePanel.init();
    }
}
