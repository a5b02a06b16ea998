/*
 * Fills the main card detail panel: a freshly created large card image with an expand button, plus
 * racer type, stamina gauge, level, attack, cost, description and both skills. The expand button
 * is tagged with EVENT_BT_EXPAND, the string the detail phase's receiver matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDetailPanelCtrl : WidgetCollectionCtrl
{
    /// <summary>
    /// Maps each racer type to its sprite name; a type missing from this map makes the lookup in
    /// init throw.
    /// </summary>
    public readonly static Dictionary<MstItemCard.RACER_TYPE, string> RACER_TYPE_SPRITE_NAME;
    static CardDetailPanelCtrl() {
        Dictionary<MstItemCard.RACER_TYPE, string> dic = new Dictionary<MstItemCard.RACER_TYPE, string>();
        dic.Add(MstItemCard.RACER_TYPE.SPRINTER, "type_sprinter");
        dic.Add(MstItemCard.RACER_TYPE.CLIMBER, "type_climber");
        dic.Add(MstItemCard.RACER_TYPE.ALLROUNDER, "type_allrounder");
        RACER_TYPE_SPRITE_NAME = dic;
    }

    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/CardDetailPanel";

    public const string EVENT_BT_EXPAND = "CardDetailPanelCtrl_EventButtonExpand";
    public const string EVENT_BT_FAVORITE = "CardDetailPanelCtrl_EventButtonFavorite";


    private ScaleGaugeCtrl mScaleGaugeCtrl;

    private CardBase mCardBase;

    protected override void Awake()
    {
        base.Awake();

        // The stamina gauge is looked up once here; init requires it to have been found.
        mScaleGaugeCtrl = Util.findChildRecursion(this.transform, "StaminaScaleGauge").GetComponent<ScaleGaugeCtrl>();
    }

    public void init(CardBase card_base)
    {
        mCardBase = card_base;

        CardDetailPanelItemCtrl detail_ctrl = this.gameObject.GetComponentInChildren<CardDetailPanelItemCtrl>();
        // Any item panel left from an earlier init is destroyed before a new one is created, so
        // calling init again replaces the card image.
        if (detail_ctrl != null) {
            NGUITools.Destroy(detail_ctrl.gameObject);
        }
        GameObject prefab = Resources.Load(CardDetailPanelItemCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
        GameObject obj = NGUITools.AddChild(this.gameObject, prefab);
        obj.name = prefab.name;
        NGUITools.SetActive(obj, true);
        detail_ctrl = obj.GetComponent<CardDetailPanelItemCtrl>();
        
        detail_ctrl.init(mCardBase.item_id);
        detail_ctrl.changeButtonIntValue = 0;
        detail_ctrl.changeButtonStrValue = EVENT_BT_EXPAND;
        
        
        getSprite("sprite_racer_type").spriteName = RACER_TYPE_SPRITE_NAME[mCardBase.getMstItemCard().racer_type];
        // Stamina is scaled by a tenth for the gauge, for example a stamina of 7 gives 0.7.
        mScaleGaugeCtrl.value = (float)mCardBase.stamina / 10f;
        setLabel("label_lv_now", mCardBase.getLevelText(true));
        setLabel("label_lv_max", mCardBase.getLevelMaxText(true));
        setLabel("label_attack", mCardBase.getAttackText(true));
        setLabel("label_cost", mCardBase.getCostText(true));
        setLabel("label_card_detail", mCardBase.getCardDescriptionText(true));
        
        
        
        TeamSkillPanelCtrl passive_skill = Util.findChildRecursion(this.transform, "SkillPassivePanel").GetComponent<TeamSkillPanelCtrl>();
        TeamSkillPanelCtrl active_skill = Util.findChildRecursion(this.transform, "SkillActivePanel").GetComponent<TeamSkillPanelCtrl>();
        
        // The passive panel is passed an empty level text, while the active panel gets the assist
        // skill level.
        passive_skill.init(
            mCardBase.getAceSkillName(true),
            mCardBase.getAceSkillDescription(true),
            string.Empty
        );
        
        active_skill.init(
            mCardBase.getAssistSkillName(true),
            mCardBase.getAssistSkillDescription(true),
            mCardBase.getAssistSkillLvText(true)
        );
        
        setEnableBtFavorite(false, false);
    }

    public void setEnableBtExpand(bool is_enable)
    {
        GameObject obj = Util.findChildRecursion(this.transform, "bt_expand");
        NGUITools.SetActive(obj, is_enable);
    }

    public void setEnableBtFavorite(bool is_enable, bool is_favorite)
    {
        
    }
}
