/*
 * Shows the player's money at Start and every frame, whenever DataFrameCtrl has a player.
 */
using UnityEngine;

public class BottomMoneyInfoPanelCtrl : WidgetCollectionCtrl {
	
	private void Start () {
		this.Update();
	}
	
	private void Update () {
		if( SingletonMonoBehaviour<DataFrameCtrl>.Instance.player ){
			setLabel("label_money",SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money);
		}
	}
}
