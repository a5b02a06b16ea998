/*
 * Shows one card obtained from a gacha: init stores the CardGacha, fills the name, school, attack
 * and ace skill labels, sets the stamina gauge and loads the card's small image.
 */
using UnityEngine;

//  ガチャ結果スカウトパネルコントロール.
public class GachaResultScoutPanelCtrl : BaseItemCtrl
{
    //-- Constant definition --
    public static string        PREFAB_PATH = "Prefabs/Home/Ctrl/GachaResultScoutPanel";

    //-- Properties --
    public CardGacha cardGacha
    {
        get;
        private set;
    }
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();
    }
    public void init(CardGacha card_gacha)
    {
        cardGacha = card_gacha;
        widgetCtrl.setLabel("label_chara_name", cardGacha.getCardNameText(true));
        widgetCtrl.setLabel("label_school_name", cardGacha.getSchoolNameText(true));
        widgetCtrl.setLabel("label_attack", cardGacha.getAttackText(true));
        widgetCtrl.setLabel("label_ace_skill_name", cardGacha.getAceSkillName(true));

        ScaleGaugeCtrl gauge = gameObject.GetComponentInChildren<ScaleGaugeCtrl>();
        // Dividing by 10f gives a float fraction for the gauge, so stamina 7 gives 0.7.
        gauge.value = cardGacha.stamina / 10f;

        GameObject obj = Util.findChildRecursion( transform, "sprite_card" );
        // The image file name comes from the card's master item, not from the CardGacha itself.
        AssetImage.attachAndLoad( obj, cardGacha.getMstItem().filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
    }
}
