// Stand-in for the Unity player (the host): the team and card phases' prefab content on the team and card jobs' ways.
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The team menu and the parts of the team and card phases that the team and card jobs go through: only the objects and
		// components the code looks up, gets or binds and the buttons its receivers take; no art.
		static void RegisterCards()
		{
			// TeamMenuPhase: its menu buttons, told by name.
			GameObject teamMenu = Prefab("TeamMenuPhase", typeof(TeamMenuPhase));
			foreach (string bt in new[] { "bt_00_team_edit", "bt_01_card_strengthen", "bt_02_card_evolution", "bt_03_card_rebirth", "bt_04_card_list", "bt_05_card_sale" })
				Button(teamMenu, bt, null);
			Resources.Register("Prefabs/Home/TeamMenuPhase", teamMenu);
			// TeamMemberSelectPhase: the card list (a CardPanel a card) and the deck cost panel.
			GameObject memberSelect = CardList(Prefab("TeamMemberSelectPhase", typeof(TeamMemberSelectPhase)));
			Child(memberSelect, "BottomDeckInfoPanel", typeof(BottomDeckInfoPanelCtrl));
			Resources.Register("Prefabs/Home/TeamMemberSelectPhase", memberSelect);
		}
	}
}
