/*
 * Base class for the header windows. Awake stores the object itself in widgetCtrl for label
 * access, and receiver passes the GameObject it is given to the current phase's receiver method,
 * with no error if the phase has none.
 */
using UnityEngine;

public abstract class BaseHeaderWindow : WidgetCollectionCtrl
{	
	protected WidgetCollectionCtrl widgetCtrl;

	protected override void Awake() {
		
		base.Awake();
		
		widgetCtrl = this;
		
	}
		
	/// <summary>
	/// フレーム上部のオブジェクトが何かしらの操作をした時に呼ばれる
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	public virtual void receiver(GameObject obj) {
		(GameCtrl.Instance.currentManager.currentPhase).SendMessage("receiver", obj, SendMessageOptions.DontRequireReceiver);
	}
}
