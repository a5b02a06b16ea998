/*
 * Fills the purchase gacha panel with button names and costs for a single and a multi play, plus a
 * ScoutList grid of play records from both gachas, newest first. init clears the grid's old scout
 * panels before adding one GachaScoutPanelCtrl per record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガチャ情報パネル：購入ガチャランク紹介　コントロール.
/// </summary>
public class GachaInfoPanelPurchaseCtrl : GachaInfoPanelBaseCtrl
{
    //-- Constant definition --
    public static string		PREFAB_PATH		= "Prefabs/Home/Ctrl/GachaInfoPanelPurchase";
    
    //-- Public methods --
	public override void init(GachaGroupItem gacha_group_item)
	{
		base.init(gacha_group_item);
        Gacha onceGacha     = gachaGroupItem.gachaList[0];
        // With only one gacha in the entry, the multi button shows that same gacha.
        Gacha multiGacha    = gachaGroupItem.gachaList.Count > 1 ? gachaGroupItem.gachaList[1] : onceGacha;

		setLabel("label_bt_once_name", onceGacha.button_name);
		setLabel("label_bt_once_cost", string.Format("{0}{1}", onceGacha.play_cost, onceGacha.cost_unit));
	    setLabel("label_bt_multi_name", multiGacha.button_name);
		setLabel("label_bt_multi_cost", string.Format("{0}{1}", multiGacha.play_cost, multiGacha.cost_unit));

        UIGrid_Ex grid      = Util.findChildRecursion(transform, "ScoutList").GetComponent<UIGrid_Ex>();
        List<GachaRecord> records   = new List<GachaRecord>();
        if(onceGacha.play_record_list != null){
            records.AddRange(onceGacha.play_record_list);
        }
        // The reference check keeps the records from being added twice when multi falls back to
        // the single gacha.
        if(multiGacha != onceGacha && multiGacha.play_record_list != null){
            records.AddRange(multiGacha.play_record_list);
        }
        // Sorts by time descending, so a record with time 200 comes before one with time 100.
        records.Sort( (x,y) => (int)y.time - (int)x.time );

        List<GachaScoutPanelCtrl> destroyScoutPanelCtrlList = new List<GachaScoutPanelCtrl>(grid.gameObject.GetComponentsInChildren<GachaScoutPanelCtrl>());
        foreach(GachaScoutPanelCtrl ctrl in destroyScoutPanelCtrlList)
        {
            NGUITools.Destroy(ctrl.gameObject);
        }
        grid.Reposition();

        if(records != null){
            for(int i = 0; i < records.Count; i++){
                GameObject prefab   = Resources.Load(GachaScoutPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
        
                GameObject obj      = NGUITools.AddChild(grid.gameObject, prefab);
        
                // Panels are named from the prefab name and a two-digit index, such as _04 for
                // index 4, which follows the time order set above.
                obj.name            = string.Format("{0}_{1:D2}", prefab.name, i);
                NGUITools.SetActive(obj, true);
        
                //  ヘッダーコントロール.
                GachaScoutPanelCtrl ctrl   = obj.GetComponent<GachaScoutPanelCtrl>();
                ctrl.init(records[i]);    
            }
            grid.sorted = true;
            grid.Reposition();
        }
    }
	
    //-- MonoBehaviour methods --
	//-- Private methods --
}
