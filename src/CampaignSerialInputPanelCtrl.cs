/*
 * A serial-code input panel. Awake hooks the submit event and finds the input and send button.
 * init clears the warning label, tags the send button with EVENT_BT_SEND and enables it only when
 * text is present. getInputSerial returns the raw text, and each submit checks the button state
 * again.
 */
using UnityEngine;

public class CampaignSerialInputPanelCtrl : WidgetCollectionCtrl
{
	public const string EVENT_BT_SEND = "CampaignSerialInputPanelCtrl_EventButtonSend";

	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/CampaignSerialInputPanel";

	private UIInput mInput;
	public GameObject btObjectSend;

	protected override void Awake()
	{
		base.Awake();
		
		UIEventListener listener = UIEventListener.Get( this.gameObject );
		listener.onSubmit += OnSubmitOrg;

		mInput = this.gameObject.GetComponentInChildren<UIInput>();
		btObjectSend = Util.findChildRecursion( this.transform, "bt_send" );
	}

	public void init ()
	{
		setLabel( "label_warning_msg", string.Empty );
		Util.setCtrlObjectParam( btObjectSend, 0, EVENT_BT_SEND );
		btObjectSend.GetComponent<UIButton_EX>().isEnabled = (mInput.text.Length > 0);
	}

	public string getInputSerial()
	{
		return mInput.text;
	}

	//==入力時にtextboxの状態をみて、Buttonの状態を変化
	void OnSubmitOrg ( GameObject obj ) {
		btObjectSend.GetComponent<UIButton_EX>().isEnabled = (mInput.text.Length > 0);
	}										
}
