/*
 * Loads an icon image into the "sprite_icon" sprite, either at once or deferred to the next
 * Update, and applies a tint through a WidgetColorCtrl that is added when needed. A tint set while
 * a load is pending is held in mChangeColor, and Update applies it after the load; Color.clear
 * means no tint has been set.
 */
using UnityEngine;

public class IconCtrl : WidgetCollectionCtrl
{
    private void Update()
    {
        // With an empty asset name nothing loads, and the deferred flag stays set.
        if (this.mDelaySpriteLoad && !string.IsNullOrEmpty(this.mAssetName))
        {
            this.changeIconSprite(this.mAssetName, this.mLoadAnimeSize);
            this.mDelaySpriteLoad = false;
            if (this.mChangeColor != Color.clear)
            {
                WidgetColorCtrl widgetColorCtrl = base.gameObject.GetComponent<WidgetColorCtrl>();
                if (!widgetColorCtrl)
                {
                    widgetColorCtrl = base.gameObject.AddComponent<WidgetColorCtrl>();
                }
                widgetColorCtrl.color = this.mChangeColor;
            }
        }
    }

    public void init(int item_id)
    {
        MstItem data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(item_id);
        // The bool overload is chosen here, so the load happens immediately at S_SIZE.
        this.changeIconSprite(data.filename_item_s, false);
    }

    /// <summary>
    /// The bool form always uses S_SIZE; with a delay, it only records the request for Update to
    /// carry out.
    /// </summary>
    protected void changeIconSprite(string asset_name, bool is_delay_sprite_load = false)
    {
        this.mDelaySpriteLoad = is_delay_sprite_load;
        this.mAssetName = asset_name;
        this.mLoadAnimeSize = AssetImage.LOAD_ANIME_SIZE.S_SIZE;
        if (!this.mDelaySpriteLoad)
        {
            this.changeIconSprite(asset_name, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
        }
    }

    protected void changeIconSprite(string asset_name, AssetImage.LOAD_ANIME_SIZE load_anime_size)
    {
        GameObject gameObject = this.getSprite("sprite_icon").gameObject;
        this.assetImage = AssetImage.attachAndLoad(gameObject, asset_name, load_anime_size);
    }

    public void setColor(Color color)
    {
        this.mChangeColor = color;
        if (!this.mDelaySpriteLoad)
        {
            WidgetColorCtrl widgetColorCtrl = base.gameObject.GetComponent<WidgetColorCtrl>();
            if (!widgetColorCtrl)
            {
                widgetColorCtrl = base.gameObject.AddComponent<WidgetColorCtrl>();
            }
            widgetColorCtrl.color = this.mChangeColor;
        }
    }

    public AssetImage assetImage { get; private set; }

    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/Icon";

    protected AssetImage.LOAD_ANIME_SIZE mLoadAnimeSize;

    protected bool mDelaySpriteLoad;

    protected string mAssetName = string.Empty;

    protected Color mChangeColor = Color.clear;
}
