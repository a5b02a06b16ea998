/*
 * Holds one GachaSelectInfoPanelItemCtrl per entry of a GachaGroup and switches which one is
 * shown. init rebuilds the items, playInBottomPanel plays in the chosen index while playing out
 * the rest, and playOutAll hides them all. isPlay lets callers wait for the animations.
 */
using UnityEngine;
using System.Collections.Generic;

//  ガチャ選択情報パネルコントロール.
public class GachaSelectInfoPanelCtrl : WidgetCollectionCtrl
{
    //-- Constant definition --
    public const string         PREFAB_PATH = "Prefabs/Home/Ctrl/GachaSelectInfoPanel";

    //-- Private members --
    private List<GachaSelectInfoPanelItemCtrl>  mGachaButtonPanelCtrlList;
    //-- Properties --
    private GachaGroup gachaGroup;

    public int playInPanelIdx
    {
        get;
        private set;
    }

    public bool isPlay
    {
        get
        {
            // True while any item is still animating; false for an empty list.
            return mGachaButtonPanelCtrlList.FindIndex( x=> x.isPlay() ) >= 0;
        }
    }
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();
        
        mGachaButtonPanelCtrlList	= new List<GachaSelectInfoPanelItemCtrl>();
        gachaGroup					= null;
        playInPanelIdx 				= 0;
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void init(GachaGroup gacha_group)
    {
        gachaGroup			= gacha_group;        
        // Existing item objects are destroyed and the list cleared first, so repeated init calls
        // replace the items; a null group leaves the panel empty.
        List<GachaSelectInfoPanelItemCtrl> destroyPanelList = new List<GachaSelectInfoPanelItemCtrl>(gameObject.GetComponentsInChildren<GachaSelectInfoPanelItemCtrl>());
        foreach(GachaSelectInfoPanelItemCtrl ctrl in destroyPanelList)
        {
            NGUITools.Destroy(ctrl.gameObject);
        }
        mGachaButtonPanelCtrlList.Clear();

        if(gachaGroup != null)
        {
            for(int i = 0; i < gachaGroup.gachaGroupList.Count; i++)
            {
                GachaGroupItem gacha_group_item   = gachaGroup.gachaGroupList[i];
                GameObject prefab       = Resources.Load("Prefabs/Home/Ctrl/GachaSelectInfoPanelItem", typeof(GameObject)) as GameObject;

                GameObject obj          = NGUITools.AddChild(gameObject, prefab);

                // Names end in a two-digit index, so item 2 becomes the prefab name plus _02, and
                // list order matches gachaGroupList order.
                obj.name                = string.Format("{0}_{1:D2}", prefab.name, i);
                NGUITools.SetActive(obj, true);
                
                //  ヘッダーコントロール.
                GachaSelectInfoPanelItemCtrl ctrl  = obj.GetComponent<GachaSelectInfoPanelItemCtrl>();
                ctrl.init(gacha_group_item);

                mGachaButtonPanelCtrlList.Add(ctrl);
            }
        }

    }

    /// <summary>
    /// 下パネルインアニメーションプレイ.
    /// </summary>
	public void playInBottomPanel(int panel_idx)
	{
		// The index is stored even if it matches no item, in which case every item plays out. With
		// three items and index 1, items 0 and 2 play out and item 1 plays in.
		playInPanelIdx	= panel_idx;
		for(int i = 0; i < mGachaButtonPanelCtrlList.Count; i++)
		{
			GachaSelectInfoPanelItemCtrl ctrl	= mGachaButtonPanelCtrlList[i].GetComponent<GachaSelectInfoPanelItemCtrl>();
		    if( i == panel_idx )
		    {
		        ctrl.playIn();
            }
            else {
                ctrl.playOut();
            }
		}
	}

    /// <summary>
    /// 下パネルアウトアニメーションプレイ.
    /// </summary>
	public void playOutAll()
	{
		for(int i = 0; i < mGachaButtonPanelCtrlList.Count; i++)
		{
			GachaSelectInfoPanelItemCtrl ctrl	= mGachaButtonPanelCtrlList[i].GetComponent<GachaSelectInfoPanelItemCtrl>();
		    ctrl.playOut();
		}
	}
}
