/*
 * Shows one card in a rebirth card panel. Awake makes sure a WidgetCollectionCtrl exists and
 * indexes the child widgets, so it has to run before init. init stores the card and whether it is
 * owned, and loads the small card image only when both hold. It then lights the card and hides the
 * count badge. setCardLight and setBadgeNum find their child objects by name on every call.
 */
using UnityEngine;

/// <summary>
/// 再誕カードパネルコントローラ.
/// </summary>
public class RebirthCardPanelCtrl : MonoBehaviour
{
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/RebirthCardPanel";

    public CardBase cardBase { get; private set; }

    public bool isAcquired { get; private set; }

    private WidgetCollectionCtrl widgetCtrl;

    private void Awake()
    {
        widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
        if (widgetCtrl == null)
        {
            widgetCtrl = gameObject.AddComponent<WidgetCollectionCtrl>();
        }
        // Indexing here is what lets getSprite and setLabel find "sprite_card" and "label_num" by
        // name later.
        widgetCtrl.scanWidgets(gameObject);

        cardBase = null;
        isAcquired = false;
    }

    public void init(CardBase card_base, bool have_card)
    {
        cardBase = card_base;
        isAcquired = have_card;

        // A null card, an item_id of 0 or less, or an unowned card skips the load, so the prefab's
        // own sprite stays.
        if (card_base != null && (card_base.item_id > 0) && have_card)
        {
            MstItem mst_item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(card_base.item_id);
            GameObject sprite = widgetCtrl.getSprite("sprite_card").gameObject;
            AssetImage.attachAndLoad(sprite, mst_item.filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
        }

        // 選択カードをハイライトする.
        setCardLight(true);

        // 再誕所持数のバッジ無効化.
        setBadgeNum(false, 0);
    }

    /// <summary>
    /// カードのハイライトを設定.
    /// </summary>
    /// <param name="is_light">ハイライト有効時はtrue.</param>
    public void setCardLight(bool is_light)
    {
        GameObject card_obj = Util.findChildRecursion(transform, "Card");
        WidgetColorCtrl widget_color = card_obj.GetComponent<WidgetColorCtrl>();
        // Gray dims a card that is not lit, and white shows it at full color.
        widget_color.color = is_light ? Color.white : Color.gray;
    }

    /// <summary>
    /// 再誕の所持数バッジ設定.
    /// </summary>
    /// <param name="is_enable">バッジ有効時はtrue. </param>
    /// <param name="badge_num">バッジ表示数値.</param>
    public void setBadgeNum(bool is_enable, int badge_num)
    {
        GameObject badge_obj = Util.findChildRecursion(transform, "BadgeNum");
        if (badge_obj == null)
        {
            // A panel without a BadgeNum child returns here, so its label is left as it was.
            return;
        }

        WidgetColorCtrl widget_color = badge_obj.GetComponent<WidgetColorCtrl>();
        // The badge is hidden through alpha, not deactivated, so the label is still rewritten:
        // badge_num 3 gives "3枚所持".
        widget_color.alpha = is_enable ? 1f : 0f;

        widgetCtrl.setLabel("label_num", string.Format("{0}枚所持", badge_num));
    }
}
