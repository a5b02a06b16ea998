using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;

namespace Game.Tests
{
	public class TeamTests
	{
		// TeamEditPhase as HomeManager builds it, once its startPhase has laid its deck list panel out with copies of the player's decks.
		private static TeamEditPhase EditPhase(out DeckListPanelCtrl panel)
		{
			TeamEditPhase phase = World.InHome<TeamEditPhase>();
			// An out parameter can't be captured by a lambda, so the panel is also kept in a local
			// for the wait.
			DeckListPanelCtrl list = panel = Field<DeckListPanelCtrl>(phase, "mDeckListPanelCtrl");
			World.Until(() => list.getDeckList() != null);
			return phase;
		}

		// A tap on one of the phase's buttons (the start's, which send to its receiver; it reads the button's object name).
		private static void Tap(TeamEditPhase phase, string button)
		{
			World.Tap(button);
		}

		private static int Cost(Deck deck)
		{
			// Sums each member's master-data cost. This is the total compared with deck_cost_max.
			return deck.card_list.Sum(x => x.card.getMstItemCard().cost);
		}

		// J16: the recommend dialog's first order (all types) fills the focused deck within the cost limit, strongest as ace;
		// the deck button sends the decks (deck_set, into TeamEditPhase's handler): the team is the player's current deck, and
		// the phase goes on to the team menu.
		[Fact]
		public void RecommendedTeamIsSet()
		{
			CardWorld.LoginNew(1000, (1006, 1), (1008, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			TeamEditPhase phase = EditPhase(out DeckListPanelCtrl panel);
			Tap(phase, "bt_arrow_right");
			// The sort and the checks below work on deck_idx 1, the deck the arrow moves to.
			panel.sort(1, SortDialog.SORT_TYPE.ALL_PARAM_HIGH);
			Deck team = panel.getDeckList().Find(d => d.deck_idx == 1);
			// average cost 30/5 a member, the rest carried on: 1004, 1002, 1006, 1008, 1003; then by attack
			Assert.Equal(new[] { 1006, 1004, 1002, 1008, 1003 }, team.card_list.Select(x => x.card.item_id));
			Assert.True(Cost(team) <= data.player.deck_cost_max);

			Tap(phase, "bt_deck_select");
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is TeamMenuPhase);
			// Compared by card_idx, so the saved deck holds the same cards in the same order as
			// the recommended one.
			Assert.Equal(team.card_list.Select(x => x.card.card_idx), data.getDeck(1).card_list.Select(x => x.card.card_idx));
			// The saved order is renumbered 0 to 4.
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, data.getDeck(1).card_list.Select(x => x.deck_order));
			Assert.Equal(1, data.player.current_deck_idx);
		}

		// J16: a team over the cost limit is refused (DECK_COST_OVER): TeamEditPhase's handler shows the error dialog and stays;
		// no deck changes.
		[Fact]
		public void TeamOverTheCostLimitRefused()
		{
			List<long> idx = CardWorld.LoginNew(1000, (1006, 1), (1006, 1), (1006, 1));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			TeamEditPhase phase = EditPhase(out DeckListPanelCtrl panel);
			Tap(phase, "bt_arrow_right");
			Deck team = panel.getDeckList().Find(d => d.deck_idx == 1);
			List<long> before = team.card_list.Select(x => x.card.card_idx).ToList();
			// Only the panel's copy is changed. The server must refuse the set before the player's
			// decks change.
			for (int i = 0; i < idx.Count; i++) team.setCard(i, data.getBagCard(idx[i]));
			// Checked first, so the test cannot pass with a team that was never over the limit.
			Assert.True(Cost(team) > data.player.deck_cost_max);

			Tap(phase, "bt_deck_select");
			World.ErrorDialog(phase);
			Assert.Same(phase, GameCtrl.Instance.currentManager.currentPhase);
			// Reloaded from the server, so the check below sees the server's decks and not only
			// the local copy.
			CardWorld.CallInto(data, "requestPlayerDeckSuccess", cb => NetworkCtrl.Instance.deck_get_all(cb));
			Assert.Equal(before, data.getDeck(1).card_list.Select(x => x.card.card_idx));
			Assert.Equal(0, data.player.current_deck_idx);
		}
	}
}
