/*
 * Shows the player's current and maximum card counts, at Start and every frame, once DataFrameCtrl
 * has a player.
 */
using UnityEngine;

public class BottomCardInfoPanelCtrl : WidgetCollectionCtrl {

	private void Start () {
		this.Update();
	}
	
	private void Update () {
		if( SingletonMonoBehaviour<DataFrameCtrl>.Instance.player ){
			setLabel("label_card_now",SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardNum);
			setLabel("label_card_max",SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardNumMax);
		}
	}
}
