/*
 * A gacha play button. Awake tags bt_gacha with EVENT_BT_PLAY_GACHA, the string that button
 * handlers switch on. init shows the gacha's name and cost and decides whether the button is
 * enabled.
 */
using UnityEngine;

//  ガチャ選択情報ボタンコントロール.
public class GachaSelectInfoButtonCtrl : WidgetCollectionCtrl
{
    //-- Constant definition --
    public const string         PREFAB_PATH = "Prefabs/Home/Ctrl/GachaSelectInfoButton";
    public const string         EVENT_BT_PLAY_GACHA = "GachaSelectInfoButtonCtrl_EventButtonPlayGacha";

    //-- Properties --
    public Gacha gacha;
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();

        GameObject obj = Util.findChildRecursion(transform, "bt_gacha");
        obj.GetComponent<CtrlObject>().intVal = 0;
        obj.GetComponent<CtrlObject>().strVal = EVENT_BT_PLAY_GACHA;
    }

    /// <summary>
    ///   初期化
    /// </summary>
    public void init(Gacha gacha)
    {
        this.gacha = gacha;
        setLabel("label_bt_gacha", gacha.button_name);
		setLabel("label_gacha_cost", string.Format("{0}{1}", gacha.play_cost, gacha.cost_unit));

        bool isEnable   = true;
        switch(gacha.gacha_type){
        case Gacha.GACHA_TYPE.FREE:
            // Free gachas replace the cost label with cost_unit alone.
            setLabel("label_gacha_cost", string.Format("{0}", gacha.cost_unit));
            break;

        case Gacha.GACHA_TYPE.FRIEND_POINT:
            // Friend-point gachas are enabled only when play_cost is above zero and the player
            // holds at least that many points; all other types stay enabled.
            isEnable    = gacha.play_cost > 0 && !(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.friend_point < gacha.play_cost);
            break;
        }
        Util.findChildRecursion(transform, "bt_gacha").GetComponent<UIButton_EX>().isEnabled = isEnable;
    }
}
