/*
 * Tutorial dialog with an OK button. Awake finds the "dlg_bt_ok" child before the base
 * TutorialWindow setup, and target and functionName read and write the CtrlObject on that button.
 * The three prefab paths all use this one component.
 */
using UnityEngine;

public class OkTutorialDialog : TutorialWindow
{
    public const string PREFAB_PATH = "Prefabs/Tutorial/Dialog/OkTutorialDialog";
    public const string L_PREFAB_PATH = "Prefabs/Tutorial/Dialog/OkTutorialLDialog";
    public const string REVIEW_PREFAB_PATH = "Prefabs/Tutorial/Dialog/ReviewTutorialDialog";
    //=============================
    private GameObject mDlgBtOkObj;
    //=============================
    public GameObject target {
        get {
            var lBtnNext = mDlgBtOkObj.GetComponent<CtrlObject>();
            return lBtnNext.target;
        }
        set {
            var lBtnNext = mDlgBtOkObj.GetComponent<CtrlObject>();
            lBtnNext.target = value;
        }
    }
    public string functionName {
        get {
            var lBtnNext = mDlgBtOkObj.GetComponent<CtrlObject>();
            return lBtnNext.functionName;
        }
        set {
            var lBtnNext = mDlgBtOkObj.GetComponent<CtrlObject>();
            lBtnNext.functionName = value;
        }
    }
    /// <summary>
    /// The lookup has to happen here because the properties call GetComponent on mDlgBtOkObj, which
    /// would throw if it were still null.
    /// </summary>
    protected override void Awake() {
        mDlgBtOkObj = Util.findChildRecursion(transform, "dlg_bt_ok");
        //----
        base.Awake();
    }
}
