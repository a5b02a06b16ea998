/*
 * Fills one gacha banner: init loads the gacha's banner image into the sprite_banner object at
 * small size and writes the gacha description into label_gacha_body.
 */
using UnityEngine;

//  ガチャバナーパネルコントロール.
public class GachaBannerPanelCtrl : BaseItemCtrl
{
    //-- Constant definition --
    public static string        PREFAB_PATH = "Prefabs/Home/Ctrl/GachaBannerPanelCtrl";
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();
    }
    public void init(Gacha gacha_data)
    {
        GameObject obj = widgetCtrl.getSprite("sprite_banner").gameObject;
        AssetImage.attachAndLoad(obj, gacha_data.getBannerFileName(), AssetImage.LOAD_ANIME_SIZE.S_SIZE);

        widgetCtrl.setLabel("label_gacha_body", gacha_data.description);
    }
}
