/*
 * Shows the current player's name in label_player_name when init is called.
 */
using UnityEngine;

public class HeaderPlayerNamePanelCtrl : WidgetCollectionCtrl
{
	public void init()
	{
		setLabel("label_player_name", SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.player_name);
	}
}
