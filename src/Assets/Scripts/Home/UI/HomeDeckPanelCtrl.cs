/*
 * Shows one deck on the home screen as a grid of HomeCardIconCtrl objects. Awake caches the grid,
 * so init must run after it. init sets the header sprite from the deck index and destroys the
 * icons already in the grid. It then adds one icon per card in the deck and repositions the grid
 * with sorting switched on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ホーム：デッキパネルコントローラ
/// </summary>
public class HomeDeckPanelCtrl : WidgetCollectionCtrl {
    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/HomeDeckPanel";

    public const string ITEM_PREFIX = "HomeCardIcon_";

    public Deck deck { get; private set; }

    UIGrid_Ex mGrid;

    protected override void Awake() {
        base.Awake();

        mGrid = gameObject.GetComponentInChildren<UIGrid_Ex>();
    }

    public void init(Deck deck) {
        this.deck = deck;

        // デッキの名称を設定
        UISprite text_team = getSprite("sprite_team_header");
        // deck_idx 0 gives text_team_a, 1 gives text_team_b, and so on.
        text_team.spriteName = string.Format("text_team_{0}", (char)('a' + deck.deck_idx));

        // デッキのカードを復帰
        List<HomeCardIconCtrl> list = new List<HomeCardIconCtrl>(mGrid.gameObject.GetComponentsInChildren<HomeCardIconCtrl>());
        foreach (HomeCardIconCtrl item in list) {
            NGUITools.Destroy(item.gameObject);
        }
        mGrid.Reposition();

        for (int i = 0; i < deck.card_list.Count; ++i) {
            CardDeck card_deck = deck.card_list[i];

            // プレファブの生成
            GameObject prefab = Resources.Load(HomeCardIconCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
            GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
            // deck_order 3 gives the name HomeCardIcon_03, so names for orders below 100 all have
            // the same width.
            go.name = string.Format("{0}{1:D2}", ITEM_PREFIX, card_deck.deck_order);
            NGUITools.SetActive(go, true);

            // アイコンの更新
            HomeCardIconCtrl handle = go.GetComponent<HomeCardIconCtrl>();
            handle.init(card_deck.card);
        }

        // グリッド再構築
        mGrid.sorted = true;
        mGrid.Reposition();
    }
}
