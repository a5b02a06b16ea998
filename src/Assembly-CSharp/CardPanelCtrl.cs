/*
 * Drives one card tile. init attaches a freshly loaded card icon, resets the top icon, bottom
 * label, light and badge, stores the event index, and measures the tile's bounds. While the object
 * is enabled, a coroutine runs at the end of every frame, switching the tile's children off when
 * the tile is well outside the viewport and back on when it returns. The other setters each change
 * a single part of the tile when a list controller asks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardPanelCtrl : WidgetCollectionCtrl
{
    public static string PREFAB_PATH = "Prefabs/Home/Ctrl/CardPanel";

    /// <summary>
    /// Filled by the static constructor. NONE has no entry, and setTopIcon never looks it up.
    /// </summary>
    public static readonly Dictionary<CardPanelCtrl.ICON_TYPE, string> ICON_TYPE_SPRITE_NAME;

    public CardBag cardBag { get; private set; }

    public ItemBase itemBase { get; private set; }

    public int albumIdx { get; private set; }

    public bool isGetCard { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        this.cardBag = null;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        // Started by name so that OnDisable can stop it by the same name; a coroutine started from
        // an IEnumerator cannot be stopped by its string.
        base.StartCoroutine("changeShowScreen");
    }

    private void OnDisable()
    {
        base.StopCoroutine("changeShowScreen");
    }

    private IEnumerator changeShowScreen()
    {
        for (;;)
        {
            // Culling waits until any icon image has finished loading; a panel without an
            // AssetImage is checked at once.
            if (!this.mAssetImage || (this.mAssetImage && this.mAssetImage.isFinish))
            {
                Vector3 viewport_pos = UICamera.currentCamera.WorldToViewportPoint(base.transform.position);
                // The margin is the tile's size as a fraction of the screen. For example, a 200 px
                // wide tile on a 640 px screen gives 0.3125, so the tile is hidden only once its
                // viewport x is below -0.3125 or above 1.3125. Before init the bounds are empty,
                // so the margin is zero.
                float margin_x = this.mWidgetBounds.size.x / AspectUtility.screenWidth;
                float margin_y = this.mWidgetBounds.size.y / AspectUtility.screenHeight;
                if (viewport_pos.x < -margin_x || viewport_pos.x > margin_x + 1f || viewport_pos.y < -margin_y || viewport_pos.y > margin_y + 1f)
                {
                    // isDrawing makes the children switch only when the state changes, not on
                    // every frame; the "_WidgetBounds" child is never toggled.
                    if (this.isDrawing)
                    {
                        this.isDrawing = false;
                        for (int i = 0; i < base.transform.childCount; i++)
                        {
                            GameObject child = base.transform.GetChild(i).gameObject;
                            if (child.name.Equals("_WidgetBounds"))
                            {
                                continue;
                            }
                            NGUITools.SetActive(child, this.isDrawing);
                        }
                    }
                }
                else if (!this.isDrawing)
                {
                    this.isDrawing = true;
                    for (int f = 0; f < base.transform.childCount; f++)
                    {
                        GameObject child = base.transform.GetChild(f).gameObject;
                        if (child.name.Equals("_WidgetBounds"))
                        {
                            continue;
                        }
                        NGUITools.SetActive(child, this.isDrawing);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Order matters here: the bounds are measured last, after the new icon has been added, so they
    /// cover the finished tile.
    /// </summary>
    public void init(int panel_idx, CardBag card_bag)
    {
        this.cardBag = card_bag;
        this.changeCardSprite(this.cardBag);
        this.setTopIcon(CardPanelCtrl.ICON_TYPE.NONE);
        this.setBottomInfo(SortDialog.SORT_TYPE.NONE);
        this.setCardLight(true);
        this.setBadgeNum(false, 0);
        this.setEvent(panel_idx);
        this.mWidgetBounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform);
    }

    /// <summary>
    /// When is_change_sprite is false, no icon is created and mAssetImage is cleared, so culling
    /// starts without waiting for a load. cardBag is not set here, so the setBottomInfo cases that
    /// read it need a panel initialised with a CardBag.
    /// </summary>
    public void init(int panel_idx, ItemBase item_base, bool is_change_sprite)
    {
        this.itemBase = item_base;
        this.isGetCard = is_change_sprite;
        if (is_change_sprite)
        {
            this.changeCardSprite(this.itemBase);
        }
        else
        {
            this.mAssetImage = null;
        }
        this.setTopIcon(ICON_TYPE.NONE);
        this.setBottomInfo(SortDialog.SORT_TYPE.NONE);
        this.setCardLight(true);
        this.setBadgeNum(false, 0);
        this.setEvent(panel_idx);
        this.mWidgetBounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform);
    }

    /// <summary>
    /// Any existing icon is destroyed first, so a repeated init replaces the icon instead of adding
    /// a second one. The new icon's AssetImage is kept for the culling check.
    /// </summary>
    private void changeCardSprite(ItemBase item_base)
    {
        CardIconCtrl cardIconCtrl = base.gameObject.GetComponentInChildren<CardIconCtrl>();
        if (cardIconCtrl != null)
        {
            NGUITools.Destroy(cardIconCtrl.gameObject);
        }
        GameObject parent = Util.findChildRecursion(base.transform, "Card");
        UnityEngine.Object original = Resources.Load("Prefabs/Home/Ctrl/CardIcon", typeof(GameObject)) as GameObject;
        GameObject gameObject = NGUITools.AddChild(parent, (GameObject)original);
        gameObject.name = original.name;
        NGUITools.SetActive(gameObject, true);
        cardIconCtrl = gameObject.GetComponent<CardIconCtrl>();
        cardIconCtrl.init(item_base);
        this.mAssetImage = cardIconCtrl.assetImage;
    }

    public void setCardLight(bool is_light)
    {
        CardIconCtrl cardIconCtrl = base.gameObject.GetComponentInChildren<CardIconCtrl>();
        if (cardIconCtrl)
        {
            // Unlit cards are tinted grey and lit ones white; CardListPanelCtrl turns selected and
            // dimmed cards off.
            cardIconCtrl.setColor((!is_light) ? Color.gray : Color.white);
        }
    }

    public int getBadgeNum()
    {
        return this.getLabelInt("label_num");
    }

    /// <summary>
    /// Hides the badge by setting its alpha to zero instead of deactivating it, and writes the
    /// number in either case. A tile without "BadgeNum" is left alone.
    /// </summary>
    public void setBadgeNum(bool is_enable, int badge_num)
    {
        GameObject gameObject = Util.findChildRecursion(base.transform, "BadgeNum");
        if (gameObject == null)
        {
            return;
        }
        WidgetColorCtrl color_ctrl = gameObject.GetComponent<WidgetColorCtrl>();
        color_ctrl.alpha = ((!is_enable) ? 0f : 1f);
        this.setLabel("label_num", badge_num);
    }

    public void setTopIcon(CardPanelCtrl.ICON_TYPE icon_type)
    {
        GameObject gameObject = Util.findChildRecursion(base.transform, "sprite_top_icon_type");
        if (gameObject == null)
        {
            return;
        }
        UISprite sprite = gameObject.GetComponent<UISprite>();
        // NONE hides the icon object. Any other type takes its sprite name from
        // ICON_TYPE_SPRITE_NAME, and MakePixelPerfect resizes the icon to fit that sprite.
        NGUITools.SetActive(gameObject, icon_type != CardPanelCtrl.ICON_TYPE.NONE);
        if (icon_type != CardPanelCtrl.ICON_TYPE.NONE)
        {
            sprite.spriteName = CardPanelCtrl.ICON_TYPE_SPRITE_NAME[icon_type];
            sprite.MakePixelPerfect();
        }
    }

    public void setBottomInfo(SortDialog.SORT_TYPE sort_type)
    {
        DataFrameCtrl instance = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        GameObject gameObject = Util.findChildRecursion(base.transform, "label_bottom_info_msg");
        if (gameObject == null)
        {
            return;
        }
        // Sort types not listed below leave this empty, which clears the label. The strings use
        // NGUI [rrggbb] colour tags.
        string text = string.Empty;
        switch (sort_type)
        {
            case SortDialog.SORT_TYPE.TYPE_LOW:
            {
                MstItemCard mst_item_card = instance.mstItemCardAll.getData(this.cardBag.item_id);
                switch (mst_item_card.racer_type)
                {
                    case MstItemCard.RACER_TYPE.SPRINTER:
                        text = "[ffffff]スプリンター";
                        break;

                    case MstItemCard.RACER_TYPE.ALLROUNDER:
                        text = "[ffffff]オールラウ…";
                        break;

                    case MstItemCard.RACER_TYPE.CLIMBER:
                        text = "[ffffff]クライマー";
                        break;
                }
                break;
            }
            case SortDialog.SORT_TYPE.CARD_LEVEL_HIGH:
            {
                MstItemCard mst_item_card = instance.mstItemCardAll.getData(this.cardBag.item_id);
                // For example, level 10 with a maximum of 50 gives "[ffa200]Lv.[ffffff]10", and a
                // level equal to level_max gives "[ffa200]Lv.[ffff00]MAX".
                text = string.Format("[ffa200]Lv.{0}", (this.cardBag.level != mst_item_card.level_max) ? ("[ffffff]" + this.cardBag.level) : "[ffff00]MAX");
                break;
            }
            case SortDialog.SORT_TYPE.ATTACK_HIGH:
            {
                text = "[ffffff]" + this.cardBag.attack;
                break;
            }
            case SortDialog.SORT_TYPE.RARITY_HIGH:
            {
                MstItemCard mst_item_card = instance.mstItemCardAll.getData(this.cardBag.item_id);
                // The rarity enum name loses its underscores and each P becomes a plus sign, so a
                // name such as R_P would read R+.
                text = "[ffffff]" + mst_item_card.rarity.ToString().Replace("_", string.Empty).Replace("P", "+");
                break;
            }
            case SortDialog.SORT_TYPE.COST_HIGH:
            {
                MstItemCard mst_item_card = instance.mstItemCardAll.getData(this.cardBag.item_id);
                text = "[ffffff]" + mst_item_card.cost;
                break;
            }
            case SortDialog.SORT_TYPE.SCHOOL_HIGH:
            {
                MstItemCard mst_item_card = instance.mstItemCardAll.getData(this.cardBag.item_id);
                MstChar mst_char = instance.mstCharAll.getData(mst_item_card.char_id);
                text = "[ffffff]" + mst_char.school_name;
                break;
            }
            case SortDialog.SORT_TYPE.ITEM_ID_LOW:
            case SortDialog.SORT_TYPE.ITEM_ID_HIGH:
            {
                // Shows albumIdx, which stays 0 unless setAlbumIdx has been called.
                text = "[ffaa00]No.[ffffff]" + this.albumIdx;
                break;
            }
        }
        UILabel label = gameObject.GetComponent<UILabel>();
        label.text = text;
    }

    public void setAlbumIdx(int album_idx)
    {
        this.albumIdx = album_idx;
    }

    /// <summary>
    /// Writes the index and EVENT_CARD_PANEL to the CtrlObject; CardListPanelCtrl.sort calls this
    /// again so the index follows the panel's new position.
    /// </summary>
    public void setEvent(int panel_idx)
    {
        base.gameObject.GetComponent<CtrlObject>().intVal = panel_idx;
        base.gameObject.GetComponent<CtrlObject>().strVal = CardPanelCtrl.EVENT_CARD_PANEL;
    }

    static CardPanelCtrl()
    {
        CardPanelCtrl.ICON_TYPE_SPRITE_NAME = new Dictionary<CardPanelCtrl.ICON_TYPE, string>();
        CardPanelCtrl.ICON_TYPE_SPRITE_NAME.Add(CardPanelCtrl.ICON_TYPE.NEW, "cardinfo_new");
        CardPanelCtrl.ICON_TYPE_SPRITE_NAME.Add(CardPanelCtrl.ICON_TYPE.DECK, "cardinfo_team");
        CardPanelCtrl.ICON_TYPE_SPRITE_NAME.Add(CardPanelCtrl.ICON_TYPE.SALE, "cardinfo_sell");
        CardPanelCtrl.ICON_TYPE_SPRITE_NAME.Add(CardPanelCtrl.ICON_TYPE.FRIEND, "cardinfo_friend");
    }

    /// <summary>
    /// Set by CardListPanelCtrl, which keeps these flags in step with its own selection list.
    /// </summary>
    public bool isSelected;

    public bool isDimmed;

    public const string EVENT_CARD_PANEL = "FriendCardPanelCtrl_EventCardPanel";

    private AssetImage mAssetImage;

    private Bounds mWidgetBounds;

    /// <summary>
    /// Starts as true, so the first out-of-view check switches the children off.
    /// </summary>
    private bool isDrawing = true;

    public enum ICON_TYPE
    {
        NONE,
        NEW,
        DECK,
        SALE,
        FRIEND
    }
}
