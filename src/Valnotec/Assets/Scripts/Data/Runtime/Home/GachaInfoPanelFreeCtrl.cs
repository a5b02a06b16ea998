/*
 * Fills the free-gacha info panel from the entry's first gacha: its button name, a cost label
 * showing only cost_unit with no play_cost, and the player's current friend points.
 */
using UnityEngine;

/// <summary>
/// ガチャ情報パネル：無料　コントロール.
/// </summary>
public class GachaInfoPanelFreeCtrl : GachaInfoPanelBaseCtrl
{
    //-- Constant definition --
    public static string		PREFAB_PATH		= "Prefabs/Home/Ctrl/GachaInfoPanelFree";
	
    //-- Public methods --
	public override void init(GachaGroupItem gacha_group_item)
	{
		base.init(gacha_group_item);
        Gacha gacha     = gachaGroupItem.gachaList[0];
		int friend_pt   = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point;

		setLabel("label_bt_free_name", gacha.button_name);
        setLabel("label_bt_free_cost", string.Format("{0}", gacha.cost_unit));

        setLabel("label_frend_pt", friend_pt);
    }
	
    //-- MonoBehaviour methods --
	//-- Private methods --
}
