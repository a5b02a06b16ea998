/*
 * Shows one news entry as a panel: init stores the News object and writes its text and count text
 * into two labels of the widget collection.
 */
using UnityEngine;

public class NewsPanelCtrl : BaseCardCtrl {
    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/NewsPanelCtrl";

    /// <summary>
    /// アクセッサ ニュースデータ.
    /// </summary>
    public News newsData { 
        get; 
        private set; 
    }

    /// <summary>
    /// Awake.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        // Cleared on Awake so newsData stays null until init runs.
        newsData = null;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="news">ニュースリスト</param>
    public void init( News news ) {
        newsData = news;
        
        widgetCtrl.setLabel("label_news_title", news.text);
        widgetCtrl.setLabel("label_news_count", news.count_text);
    }
}
