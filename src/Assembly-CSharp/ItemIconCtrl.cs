/*
 * Shows an item's icon in small or medium size. It chooses the matching file name and load size
 * together and loads at once, instead of using IconCtrl's deferred path.
 */
using UnityEngine;

public class ItemIconCtrl : IconCtrl
{
    public void init(ItemBase item_base)
    {
        // The single-argument form defaults to the small icon.
        this.init(item_base, ItemIconCtrl.ICON_SIZE.S_SIZE);
    }

    public void init(ItemBase item_base, ItemIconCtrl.ICON_SIZE icon_size)
    {
        this.itemBase = item_base;
        MstItem data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(this.itemBase.item_id);
        string asset_name = (icon_size != ItemIconCtrl.ICON_SIZE.S_SIZE) ? data.filename_item_m : data.filename_item_s;
        AssetImage.LOAD_ANIME_SIZE load_anime_size = (icon_size != ItemIconCtrl.ICON_SIZE.S_SIZE) ? AssetImage.LOAD_ANIME_SIZE.M_SIZE : AssetImage.LOAD_ANIME_SIZE.S_SIZE;
        this.changeIconSprite(asset_name, load_anime_size);
    }

    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/ItemIcon";

    public ItemBase itemBase;

    public enum ICON_SIZE
    {
        S_SIZE,
        M_SIZE
    }
}
