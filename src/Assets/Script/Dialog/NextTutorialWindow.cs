/*
 * Tutorial window whose next control is set up from outside. target and functionName read and
 * write the CtrlObject on the window object that the base Awake finds, so they work only after
 * that Awake has run.
 */
using UnityEngine;

public class NextTutorialWindow : TutorialWindow
{
    public const string PREFAB_PATH = "Prefabs/Tutorial/Dialog/NextTutorialWindow";
    //------------------------------------------------------------
    public GameObject target {
        get {
            var lBtnNext = mWinwowObj.GetComponent<CtrlObject>();
            return lBtnNext.target;
        }
        set {
            var lBtnNext = mWinwowObj.GetComponent<CtrlObject>();
            lBtnNext.target = value;
        }
    }
    public string functionName {
        get {
            var lBtnNext = mWinwowObj.GetComponent<CtrlObject>();
            return lBtnNext.functionName;
        }
        set {
            var lBtnNext = mWinwowObj.GetComponent<CtrlObject>();
            lBtnNext.functionName = value;
        }
    }
}
