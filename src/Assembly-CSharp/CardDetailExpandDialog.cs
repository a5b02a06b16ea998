/*
 * Shows one card's large artwork in a dialog. Awake tags the back button with EVENT_BT_BACK, and
 * init loads the card's large image into "sprite_card". The sprite is switched on before the base
 * play-in and switched off only after the base play-out routine has finished.
 */
using System.Collections;
using UnityEngine;

public class CardDetailExpandDialog : BaseWindow
{
    protected override void Awake()
    {
        base.Awake();
        this.mButtonObjectBack = Util.findChildRecursion(base.transform, "dlg_bt_back");
        Util.setCtrlObjectParam(this.mButtonObjectBack, 0, CardDetailExpandDialog.EVENT_BT_BACK);
    }

    public void init(int card_item_id)
    {
        MstItem data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(card_item_id);
        GameObject gameObject = this.widgetCtrl.getSprite("sprite_card").gameObject;
        AssetImage.attachAndLoad(gameObject, data.filename_card_l, AssetImage.LOAD_ANIME_SIZE.M_SIZE);
    }

    public override void playIn()
    {
        GameObject gameObject = this.widgetCtrl.getSprite("sprite_card").gameObject;
        NGUITools.SetActive(gameObject, true);
        base.playIn();
    }

    protected override IEnumerator playOutAfter()
    {
        // Waiting for the base routine first keeps the card visible for the whole closing
        // sequence.
        yield return base.StartCoroutine(base.playOutAfter());
        GameObject sprite_obj = this.widgetCtrl.getSprite("sprite_card").gameObject;
        NGUITools.SetActive(sprite_obj, false);
        yield break;
    }

    public const string PREFAB_PATH = "Prefabs/Home/Dialog/CardDetailExpandDialog";

    public const string EVENT_BT_BACK = "CardDetailExpandDialog_EventButtonBack";

    private GameObject mButtonObjectBack;
}
