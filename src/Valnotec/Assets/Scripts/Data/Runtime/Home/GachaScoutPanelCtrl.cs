/*
 * Shows one play record in the purchase panel's history: the player's name, the obtained message,
 * and the card's small image resolved from the record's filename.
 */
using UnityEngine;

//  ガチャスカウトパネルコントロール.
public class GachaScoutPanelCtrl : BaseItemCtrl
{
    //-- Constant definition --
    public static string        PREFAB_PATH = "Prefabs/Home/Ctrl/GachaScoutPanel";

    public GachaRecord gachaRecordData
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
    public void init(GachaRecord gacha_record_data)
    {
        gachaRecordData = gacha_record_data;
        widgetCtrl.setLabel("label_player_name", gachaRecordData.player_name);
        widgetCtrl.setLabel("label_get_msg", gachaRecordData.text);
        var getTextRightLabel = widgetCtrl.getLabel("label_get_msg_after");
        var getTextLabel = widgetCtrl.getLabel("label_get_msg");
        // Moves label_get_msg_after to the right end of label_get_msg so the two read as one line.
        // With x 10, scale 20 and relative width 5 it lands at x 110, keeping its own y and z.
        getTextRightLabel.transform.localPosition  = new Vector3(
            getTextLabel.transform.localPosition.x + getTextLabel.transform.localScale.x * getTextLabel.relativeSize.x,
            getTextRightLabel.transform.localPosition.y,
            getTextRightLabel.transform.localPosition.z
        );
        AssetImage.attachAndLoad(Util.findChildRecursion(gameObject.transform, "sprite_card"),
                                 MstItemCard.getCardFileName(MstItem.FILENAME_TYPE.S, gachaRecordData.filename),
                                 AssetImage.LOAD_ANIME_SIZE.S_SIZE);
    }
}
