/*
 * Shows deck cost as current and maximum labels; init resets both to zero.
 */
using UnityEngine;
using Cymemex.Server.Response;

public class BottomDeckInfoPanelCtrl : WidgetCollectionCtrl {

	public void init(){
		setDeckCost(0,0);
	}

	public void setDeckCost( int now_cost ,int max_cost ){
		setLabel("label_cost_now",now_cost);
		setLabel("label_cost_max",max_cost);
	}
}
