using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;

namespace Game.Tests
{
	public class TeamTests
	{
		// TeamEditPhase with the part of its prefab its code reaches: the deck list panel (drag panel, grid) holding copies
		// of the player's decks as its startPhase makes them.
		private static TeamEditPhase EditPhase(out DeckListPanelCtrl panel)
		{
			TeamEditPhase phase = World.Phase<TeamEditPhase>();
			GameObject list = new GameObject("DeckListPanel"), drag = new GameObject("DragPanel"), grid = new GameObject("Grid");
			list.transform.parent = phase.transform;
			drag.transform.parent = list.transform;
			grid.transform.parent = drag.transform;
			drag.AddComponent<UIDraggablePanel_Ex>();
			grid.AddComponent<UIGrid_Ex>();
			panel = list.AddComponent<DeckListPanelCtrl>();
			List<Deck> decks = DataFrameCtrl.Instance.getDeckList().Select(d => new Deck(d)).ToList();
			SetField(panel, "mDeckList", decks);
			SetField(phase, "mDeckListPanelCtrl", panel);
			return phase;
		}

		// The deck panel in focus (the grid's first cell) showing this deck.
		private static void Focus(DeckListPanelCtrl panel, Deck deck)
		{
			GameObject cell = new GameObject("Deck_00");
			cell.transform.parent = panel.GetComponentInChildren<UIGrid_Ex>().transform;
			cell.AddComponent<DeckPanelCtrl>().deckData = deck;
		}

		private static int Cost(Deck deck)
		{
			return deck.card_list.Sum(x => x.card.getMstItemCard().cost);
		}

		// J16: the recommend dialog's first order (all types) fills the focused deck within the cost limit, strongest as ace;
		// the deck button sends the decks (deck_set) and the team comes back as the player's current deck.
		[Fact]
		public void RecommendedTeamIsSet()
		{
			CardWorld.LoginNew(1000, (1006, 1), (1008, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			TeamEditPhase phase = EditPhase(out DeckListPanelCtrl panel);
			panel.sort(1, SortDialog.SORT_TYPE.ALL_PARAM_HIGH);
			Deck team = panel.getDeckList().Find(d => d.deck_idx == 1);
			// average cost 30/5 a member, the rest carried on: 1004, 1002, 1006, 1008, 1003; then by attack
			Assert.Equal(new[] { 1006, 1004, 1002, 1008, 1003 }, team.card_list.Select(x => x.card.item_id));
			Assert.True(Cost(team) <= data.player.deck_cost_max);

			Focus(panel, team);
			GameObject button = new GameObject("bt_deck_select");
			button.AddComponent<CtrlObject>();
			phase.receiver(button);
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			Assert.Equal(team.card_list.Select(x => x.card.card_idx), data.getDeck(1).card_list.Select(x => x.card.card_idx));
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, data.getDeck(1).card_list.Select(x => x.deck_order));
			Assert.Equal(1, data.player.current_deck_idx);
		}

		// J16: a team over the cost limit is refused (DECK_COST_OVER, the code TeamEditPhase's handler gets): no deck changes.
		[Fact]
		public void TeamOverTheCostLimitRefused()
		{
			List<long> idx = CardWorld.LoginNew(1000, (1006, 1), (1006, 1), (1006, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			TeamEditPhase phase = EditPhase(out DeckListPanelCtrl panel);
			Deck team = panel.getDeckList().Find(d => d.deck_idx == 1);
			List<long> before = team.card_list.Select(x => x.card.card_idx).ToList();
			for (int i = 0; i < idx.Count; i++) team.setCard(i, data.getBagCard(idx[i]));
			Assert.True(Cost(team) > data.player.deck_cost_max);

			List<ChangeDeck> changes = panel.getDeckList().Select(d => new ChangeDeck(d)).ToList();
			RequestAPItoMSGP set = CardWorld.CallInto(phase, "requestDeckSetSuccess", cb => NetworkCtrl.Instance.deck_set(cb, 1, changes));
			Assert.Equal(Head.ERROR_CODE.DECK_COST_OVER, set.head.err_code);
			CardWorld.CallInto(data, "requestPlayerDeckSuccess", cb => NetworkCtrl.Instance.deck_get_all(cb));
			Assert.Equal(before, data.getDeck(1).card_list.Select(x => x.card.card_idx));
			Assert.Equal(0, data.player.current_deck_idx);
		}
	}
}
