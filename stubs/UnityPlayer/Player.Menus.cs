// Stand-in for the Unity player (the host): the menu phases' prefab content (the friend menu, the other menu and its options).
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The menu phases that the footer's menu changes to, and the parts on the ways from them: only the objects and components
		// the code looks up, gets or binds and the buttons their receivers take; no art.
		static void RegisterMenus()
		{
			// FriendMenuPhase: its five buttons (its receiver tells them by name).
			GameObject friendMenu = Prefab("FriendMenuPhase", typeof(FriendMenuPhase));
			foreach (string bt in new[] { "bt_00_friend_list", "bt_01_comment_history", "bt_02_requested_list", "bt_03_request_list", "bt_04_friend_search" })
				Button(friendMenu, bt, null);
			Resources.Register("Prefabs/Home/FriendMenuPhase", friendMenu);

			// OtherMenuPhase: the notice, help, option, user policy and inquiry buttons (its receiver tells them by name).
			GameObject otherMenu = Prefab("OtherMenuPhase", typeof(OtherMenuPhase));
			foreach (string bt in new[] { "bt_00_notice", "bt_01_help", "bt_02_option", "bt_03_user_policy", "bt_04_inquiry" })
				Button(otherMenu, bt, null);
			Resources.Register("Prefabs/Home/OtherMenuPhase", otherMenu);

			// OptionPhase: the option panel, whose Start finds the takeover code's issue and input buttons (it sets their values)
			// and gets the sound volume sliders (which a player drags: their colliders).
			GameObject option = Prefab("OptionPhase", typeof(OptionPhase));
			GameObject optionPanel = Child(option, "OtherOptionPanel", typeof(OtherOptionPanelCtrl));
			Button(optionPanel, "bt_code_issue", null);
			Button(optionPanel, "bt_code_imput", null);
			Child(optionPanel, "slider_bgm", typeof(UISlider), typeof(BoxCollider));
			Child(optionPanel, "slider_se", typeof(UISlider), typeof(BoxCollider));
			Resources.Register("Prefabs/Home/OptionPhase", option);
		}
	}
}
