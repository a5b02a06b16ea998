/*
 * Wraps one card icon on the home screen. init stores the card and replaces any CardIconCtrl child
 * with a fresh instance of the CardIcon prefab bound to that card. It then tags the object's
 * CtrlObject with EVENT_CARD_ICON, so a tap is routed under that name.
 */
using UnityEngine;

/// <summary>
/// ホーム：カードアイコンコントローラ
/// </summary>
public class HomeCardIconCtrl : WidgetCollectionCtrl {
    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/HomeCardIcon";

    public const string EVENT_CARD_ICON = "HomeCardIconCtrl_EventCardIcon";

    public CardBag cardBag { get; private set; }

    protected override void Awake() {
        base.Awake();
    }

    public void init(CardBag card_bag) {
        cardBag = card_bag;

        // プレファブの生成
        CardIconCtrl cardIconCtrl = gameObject.GetComponentInChildren<CardIconCtrl>();
        // Removing the old child first lets init run again without stacking two icons.
        if (cardIconCtrl != null) {
            NGUITools.Destroy(cardIconCtrl.gameObject);
        }

        GameObject prefab = Resources.Load("Prefabs/Home/Ctrl/CardIcon", typeof(GameObject)) as GameObject;
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        go.name = prefab.name;
        NGUITools.SetActive(go, true);

        cardIconCtrl = go.GetComponent<CardIconCtrl>();
        cardIconCtrl.init(cardBag);

        // コントローラの設定
        gameObject.GetComponent<CtrlObject>().intVal = 0;
        gameObject.GetComponent<CtrlObject>().strVal = EVENT_CARD_ICON;
    }
}
