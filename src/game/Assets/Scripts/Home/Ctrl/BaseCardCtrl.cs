/*
 * Displays a small card image from master item data, and makes sure a WidgetCollectionCtrl is
 * present to look up its sprites.
 */
using UnityEngine;

public class BaseCardCtrl : MonoBehaviour {
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/BaseCardCtrl";



	public WidgetCollectionCtrl widgetCtrl;

    public CardBase cardBase { get; private set; }


    protected virtual void Awake()
    {
        widgetCtrl = this.gameObject.GetComponent<WidgetCollectionCtrl>();
        // Adds a widget collection if none exists, so getSprite in init always has one to use.
        if (widgetCtrl == null) widgetCtrl = this.gameObject.AddComponent<WidgetCollectionCtrl>();
        widgetCtrl.scanWidgets(this.gameObject);

        cardBase = null;
    }



    /// <summary>
    /// Relies on Awake having run first; it loads the small card image into the "sprite_card"
    /// sprite.
    /// </summary>
    public void init(CardBase card_base)
    {
        cardBase = card_base;

        DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        
        MstItem mst_item = data_frame.mstItemAll.getData(cardBase.item_id);
        
        GameObject sprite_gameobj = widgetCtrl.getSprite("sprite_card").gameObject;
        AssetImage.attachAndLoad(sprite_gameobj, mst_item.filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE );
    }



}
