/*
 * Base tutorial window. Awake finds the "window" child and places it at the CENTER slot.
 * setPositionType moves the window to the entry of positionTransforms indexed by the enum value.
 * attachArrow and detachArrow keep at most one arrow, parented under the first BaseUiTween in the
 * hierarchy. receiver sends a control's event to the active manager's current phase, using the
 * control's functionName as the message name.
 */
using UnityEngine;

public class TutorialWindow : FrameWindow
{
    public const string PREFAB_PATH = "Prefabs/Tutorial/Dialog/TutorialWindow";
    public const string NOT_TAP_PREFAB_PATH = "Prefabs/Tutorial/Dialog/NotTapTutorialWindow";
    private const string ARROW_PREFAB_PATH = "Prefabs/Tutorial/Arrow";
    //=============================
    public Transform[] positionTransforms;
    protected GameObject mWinwowObj;
    private TutorialCtrl.DIALOG_POSITION mPositionType;
    private GameObject mArrowObj;
    //=============================
    protected override void Awake() {
        mWinwowObj = Util.findChildRecursion(gameObject.transform, "window");
        mArrowObj = null;
        setPositionType(TutorialCtrl.DIALOG_POSITION.CENTER);
        //----
        base.Awake();
    }
    public void setPositionType(TutorialCtrl.DIALOG_POSITION position_type) {
        mPositionType = position_type;
        // positionTransforms needs one entry per DIALOG_POSITION value, in enum order. A shorter
        // array throws here, and this already happens in Awake.
        var lPos = positionTransforms[(int)mPositionType].localPosition;
        mWinwowObj.transform.localPosition = lPos;
    }
    public void attachArrow(string arrow_suffix) {
        detachArrow();
        // The suffix "none" only removes the current arrow. Any other suffix loads
        // Prefabs/Tutorial/Arrow/Arrow_<suffix> from Resources.
        if ("none".CompareTo(arrow_suffix) == 0) {
            return;
        }
        string lPath = string.Format("{0}/Arrow_{1}", ARROW_PREFAB_PATH, arrow_suffix);
        var lPrefab = Resources.Load(lPath) as GameObject;
        attachArrow(lPrefab);
    }
    public void attachArrow(GameObject prefab) {
        detachArrow();
        var lTween = transform.GetComponentInChildren<BaseUiTween>();
        mArrowObj = NGUITools.AddChild(lTween.gameObject, prefab);
        mArrowObj.name = prefab.name;
        mArrowObj.transform.localRotation = prefab.transform.localRotation;
        mArrowObj.transform.localPosition = prefab.transform.localPosition;
    }
    public void detachArrow() {
        if (mArrowObj) {
            NGUITools.Destroy(mArrowObj);
            mArrowObj = null;
        }
    }
    private void receiver(GameObject obj) {
        var lCtrl = obj.GetComponent<CtrlObject>();
        BaseManager lManager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
        lManager.currentPhase.SendMessage(lCtrl.functionName, obj);
    }
}
