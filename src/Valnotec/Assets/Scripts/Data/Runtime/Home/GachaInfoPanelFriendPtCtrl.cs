/*
 * Fills the friend-point gacha panel from two gachas, index 0 for a single play and index 1 for a
 * multi play, showing each one's name and cost plus the player's friend points.
 */
using UnityEngine;

/// <summary>
/// ガチャ情報パネル：フレンドポイント　コントロール.
/// </summary>
public class GachaInfoPanelFriendPtCtrl : GachaInfoPanelBaseCtrl
{

    //-- Constant definition --
    public static string		PREFAB_PATH		= "Prefabs/Home/Ctrl/GachaInfoPanelFriendPt";
	
    //-- Public methods --
	public override void init(GachaGroupItem gacha_group_item)
	{
		base.init(gacha_group_item);
        Gacha onceGacha     = gachaGroupItem.gachaList[0];
        Gacha multiGacha    = gachaGroupItem.gachaList[1];
		int friend_pt       = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;

		setLabel("label_bt_once_name", onceGacha.button_name);
        setLabel("label_bt_once_cost", string.Format("{0}{1}", onceGacha.play_cost, onceGacha.cost_unit));
        setLabel("label_bt_multi_name", multiGacha.button_name);
        setLabel("label_bt_multi_cost", string.Format("{0}{1}", multiGacha.play_cost, multiGacha.cost_unit));

        setLabel("label_frend_pt", friend_pt);

        // A button is enabled only when its play_cost is above zero and the player has at least
        // that many points: with 150 points, a cost of 100 enables it and a cost of 200 disables
        // it.
        Util.findChildRecursion(transform, "bt_gacha_once").GetComponent<UIButton_EX>().isEnabled = !(onceGacha.play_cost <= 0 || friend_pt < onceGacha.play_cost);
        Util.findChildRecursion(transform, "bt_gacha_multi").GetComponent<UIButton_EX>().isEnabled = !(multiGacha.play_cost <= 0 || friend_pt < multiGacha.play_cost);
    }
	
    //-- MonoBehaviour methods --
	//-- Private methods --
}
