/*
 * Base for bottom-UI item views: Awake reuses or adds a WidgetCollectionCtrl and scans widgets, so
 * loadItemSprite can load a small image into "sprite_item".
 */
using UnityEngine;

public abstract class BaseItemCtrl : MonoBehaviour {
	public WidgetCollectionCtrl widgetCtrl;
	
	protected virtual void Awake () {
		
		this.widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		if(this.widgetCtrl == null){
			this.widgetCtrl = gameObject.AddComponent<WidgetCollectionCtrl>() as WidgetCollectionCtrl;
		}
		/* パーツ収集 */
		widgetCtrl.scanWidgets(gameObject);
	}

	public void loadItemSprite(string item_sprite_name)
	{
		GameObject gObj = this.widgetCtrl.getSprite("sprite_item").gameObject;
		AssetImage.attachAndLoad(gObj,item_sprite_name,AssetImage.LOAD_ANIME_SIZE.S_SIZE);
	}
}
