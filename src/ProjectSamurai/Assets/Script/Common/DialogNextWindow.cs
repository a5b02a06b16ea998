/*
 * A dialog that is moved to one of several preset spots and forwards clicks to the running game
 * phase. Awake finds the child named window, whose CtrlObject backs the target and functionName
 * properties, and places the dialog at the centre preset.
 */
using UnityEngine;

public class DialogNextWindow : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/DialogNextWindow";

	public Transform[] positionTransforms;

	private GameObject mWinwowObj;

	private TutorialCtrl.DIALOG_POSITION mPositionType;


	public GameObject target
	{
		get{ CtrlObject ctrlObject = mWinwowObj.GetComponent<CtrlObject>();  return ctrlObject.target;}
		set{ CtrlObject ctrlObject = mWinwowObj.GetComponent<CtrlObject>();  ctrlObject.target = value;}
	}

	public string functionName
	{
		get{ CtrlObject ctrlObject = mWinwowObj.GetComponent<CtrlObject>();  return ctrlObject.functionName;}
		set{ CtrlObject ctrlObject = mWinwowObj.GetComponent<CtrlObject>();  ctrlObject.functionName = value;}
	}

	protected override void Awake()
	{
		mWinwowObj = Util.findChildRecursion(gameObject.transform, "window");

		setPositionType(TutorialCtrl.DIALOG_POSITION.CENTER);


		base.Awake();
	}

	public void setPositionType(TutorialCtrl.DIALOG_POSITION position_type )
	{
		mPositionType = position_type;

		// The enum value indexes positionTransforms, so the array must be ordered like
		// TutorialCtrl.DIALOG_POSITION and hold at least that many entries.
		Vector3 pos = positionTransforms[(int)mPositionType].localPosition;
		
		gameObject.transform.localPosition = pos;
	}

	private void receiver(GameObject obj)
	{
		CtrlObject ctrlObject = obj.GetComponent<CtrlObject>();

		BaseManager currentManager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// Calls the method named by the clicked object's functionName on the current phase,
		// passing the object; by default, Unity's SendMessage logs an error when no such method
		// exists.
		currentManager.currentPhase.SendMessage(ctrlObject.functionName, obj);
	}
}
