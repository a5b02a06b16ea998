using UnityEngine;

/// <summary>
/// ガチャ情報パネル基本コントローラー.
/// </summary>
public class GachaInfoPanelBaseCtrl : WidgetCollectionCtrl
{

    //-- Properties --
	public GachaGroupItem gachaGroupItem
	{
		get;
		// Subclasses may set it, and others only read it.
		protected set;
	}
	
    //-- Public methods --
    //-- MonoBehaviour methods --
    protected override void Awake()
    {
        base.Awake();
		gachaGroupItem	= null;
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
	public virtual void init(GachaGroupItem gacha_group_item)
	{
		gachaGroupItem  = gacha_group_item;        
	}

	//-- Private methods --
}
