using UnityEngine;

//  ガチャ選択お知らせコントロール.
public class GachaSelectInfoNoticeCtrl : WidgetCollectionCtrl
{
    //-- Constant definition --
    public const string         PREFAB_PATH = "Prefabs/Home/Ctrl/GachaSelectInfoNotice";
    //-- Properties --
    public Gacha gacha;

    //-- Public methods --
    /// <summary>
    /// 初期化
    /// </summary>
    public void init(Gacha gacha)
    {
        // Keeps the gacha and shows its notice text.
        this.gacha  = gacha;        
        setLabel("label_notice_msg", gacha.notice);
   }
}
