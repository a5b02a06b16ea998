// Stand-in for the Unity player (the host): the common header's prefab content.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The common header's prefab holds the widget collection its Awake scans.
		static void RegisterHeader()
		{
			Resources.Register(CommonUiHeaderCtrl.PREFAB_PATH, Prefab("CommonUiHeader", typeof(CommonUiHeaderCtrl), typeof(WidgetCollectionCtrl)));
		}
	}
}
