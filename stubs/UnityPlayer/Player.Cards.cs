// Stand-in for the Unity player (the host): the team and card phases' prefab content on the team and card jobs' ways.
using System;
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
			// TeamMemberSelectPhase and RaceSelectTeamMemberSelectPhase: the card list (a CardPanel a card) and the deck cost panel;
			// the race team's also its widget collection and the race info (its scrolling info label).
			foreach (Type select in new[] { typeof(TeamMemberSelectPhase), typeof(RaceSelectTeamMemberSelectPhase) })
			{
				GameObject memberSelect = CardList(Prefab(select.Name, select));
				Child(memberSelect, "BottomDeckInfoPanel", typeof(BottomDeckInfoPanelCtrl));
				if (select == typeof(RaceSelectTeamMemberSelectPhase))
				{
					memberSelect.AddComponent<WidgetCollectionCtrl>();
					Child(Child(memberSelect, "RaceInfo", typeof(WidgetCollectionCtrl)), "label_race_info", typeof(UILabel), typeof(TweenPosition));
				}
				Resources.Register("Prefabs/Home/" + select.Name, memberSelect);
			}
		}
	}
}
