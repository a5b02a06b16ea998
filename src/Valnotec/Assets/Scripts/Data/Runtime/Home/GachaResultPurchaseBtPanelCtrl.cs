/*
 * Fills the single and multi play buttons shown on a gacha result from entries 0 and 1 of the
 * gacha list, so both entries must exist. Each button's name and price labels are set through its
 * own WidgetCollectionCtrl, while the friend-point counter and the FriendPoint parts belong to
 * this panel.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果選択ボタンパネルコントロール.
/// </summary>
public class GachaResultPurchaseBtPanelCtrl: WidgetCollectionCtrl
{
    //-- Constant definition --
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/GachaResultPurchaseBtPanel";

    //-- Properties --
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init(GachaGroupItem gacha_group_item)
    {
        Gacha onceGacha     = gacha_group_item.gachaList[0];
        Gacha multiGacha    = gacha_group_item.gachaList[1];
        
        onceGacha.dump(true);
        
        // Only the first gacha's type is checked. It decides both whether the buttons are gated by
        // points and whether the FriendPoint parts are shown.
        bool isFriendPoint  = onceGacha.gacha_type == Gacha.GACHA_TYPE.FRIEND_POINT;
        
        GameObject onceButton           = Util.findChildRecursion(transform, "bt_gacha_once");
        WidgetCollectionCtrl onceWidgetCtrl   = onceButton.GetComponent<WidgetCollectionCtrl>();
        onceWidgetCtrl.setLabel ("label_bt_name", onceGacha.button_name);
        onceWidgetCtrl.setLabel ("label_bt_price", string.Format("{0}{1}", onceGacha.play_cost, onceGacha.cost_unit));
        
        GameObject multiButton          = Util.findChildRecursion(transform, "bt_gacha_multi");
        WidgetCollectionCtrl multiWidgetCtrl   = multiButton.GetComponent<WidgetCollectionCtrl>();
        multiWidgetCtrl.setLabel ("label_bt_name", multiGacha.button_name);
        multiWidgetCtrl.setLabel ("label_bt_price",string.Format("{0}{1}", multiGacha.play_cost, multiGacha.cost_unit));
        
        if( isFriendPoint )
        {
            int friend_pt   = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;
            // Enabled when the player has at least the play cost: with 100 points, a cost of 100
            // enables it. For other gacha types isEnabled is not touched here.
            Util.findChildRecursion(transform, "bt_gacha_once").GetComponent<UIButton_EX>().isEnabled = friend_pt >= onceGacha.play_cost;
            Util.findChildRecursion(transform, "bt_gacha_multi").GetComponent<UIButton_EX>().isEnabled = friend_pt >= multiGacha.play_cost;
        }
        setLabel("label_frend_pt", SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point);
        
        GameObject friend_pt_parts = Util.findChildRecursion(transform, "FriendPoint");
        NGUITools.SetActive(friend_pt_parts, isFriendPoint);
    }
}
