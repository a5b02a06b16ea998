/*
 * Shows a large card image and exposes the CtrlObject values of its expand button as properties,
 * so that a parent panel can decide which event the button raises.
 */
using UnityEngine;

public class CardDetailPanelItemCtrl : WidgetCollectionCtrl
{
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/CardDetailPanelItem";
    

    /// <summary>
    /// These properties read and write the CtrlObject on the expand button, so they work only after
    /// Awake has found that button.
    /// </summary>
    public string changeButtonFunctionName {
        get {
            return mExpandBtObject.GetComponent<CtrlObject>().functionName;
        }
        set {
            mExpandBtObject.GetComponent<CtrlObject>().functionName = value;
        }
    }
    public string changeButtonStrValue {
        get {
            return mExpandBtObject.GetComponent<CtrlObject>().strVal;
        }
        set {
            mExpandBtObject.GetComponent<CtrlObject>().strVal = value;
        }
    }
    public int changeButtonIntValue {
        get {
            return mExpandBtObject.GetComponent<CtrlObject>().intVal;
        }
        set {
            mExpandBtObject.GetComponent<CtrlObject>().intVal = value;
        }
    }


    private GameObject mExpandBtObject;




    protected override void Awake()
    {
        base.Awake();

        mExpandBtObject = Util.findChildRecursion(this.transform, "bt_expand");
    }
    
    public void init(int card_item_id)
    {
        MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(card_item_id);

        GameObject sprite = getSprite("sprite_card").gameObject;
        // Loads the large card image at M_SIZE, whereas BaseCardCtrl loads the small image.
        AssetImage.attachAndLoad(sprite, mst_item.filename_card_l, AssetImage.LOAD_ANIME_SIZE.M_SIZE);
    }

    public void setEnableExpandBt(bool is_enable)
    {
        NGUITools.SetActive(mExpandBtObject, is_enable);
    }

}
