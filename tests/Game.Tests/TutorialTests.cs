using System.Linq;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J24 tutorial: TutorialCtrl's tables from the asset server, the opening phase's steps, the player name and the progress.
	public class TutorialTests
	{
		// J24: a new player's login loads the tutorial tables into TutorialCtrl and opens the Home scene's TutorialOpeningPhase
		// (its prefab as the start registers it). Its opening page closed, the name typed into its name dialog and sent with
		// its OK, its OK through the team steps (each once the deck's team clip, as the start registers it, has sent its end
		// event) reach TUTORIAL7, a check point, and the tutorial race list; the finish sent into that phase's handler. All
		// three are kept at the next login.
		[Fact]
		public void TutorialRunsFromTheServedTablesAndKeepsItsProgress()
		{
			// The setup runs after NewPlayer marks the tutorial finished, so this false wins and
			// the login opens the tutorial.
			string userId = NewPlayer(setup: (store, user) => store.Player(user)["is_tutorial_finish"] = false);
			TutorialCtrl tutorial = TutorialCtrl.Instance;
			Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 },
				tutorial.getDeck(DB_TUTORIAL_DECK.TEAM_A).card_list.Select(c => c.card.item_id).OrderBy(id => id));
			TutorialOpeningPhase opening = Assert.IsType<TutorialOpeningPhase>(GameCtrl.Instance.currentManager.currentPhase);

			Until(() => tutorial.tutorialIdx == DB_TUTORIAL.TUTORIAL2);	// the opening's web page is open: its close link
			Tap(WebViewCtrl.WEB_CLOSE_CMD);
			Until(() => Step(opening) == "INPUT_NICKNAME");
			Tap("InputPlayerName=坂道");
			Tap(DialogWindow.DLG_BT_OK);
			TutorialDeckAnimation deck = opening.GetComponentInChildren<TutorialDeckAnimation>();
			Until(() =>
			{
				// Tap fails the test when no such button is active. OK is sent only in that step
				// and only once the deck clip has stopped, once per team step.
				if (Step(opening) == "DIALOG_INPUT" && !deck.isPlay) Tap(DialogWindow.DLG_BT_OK);
				return GameCtrl.Instance.currentManager.currentPhase is RaceSelectTutorialRaceListPhase;
			});
			Assert.Equal("坂道", Data.player.player_name);
			// The combined delegate runs the phase's handler first, then cb, so Call returns only
			// after the phase has handled the finish.
			World.Call(cb => Net.player_tutorial_finish(Handler(GameCtrl.Instance.currentManager.currentPhase, "requestTutorialFinishSuccess") + cb));
			Assert.True(Data.player.is_tutorial_finish);

			// A fresh login reads from the server, showing the name, index and finish were kept.
			LoginAs(userId);
			Player player = Data.player;
			Assert.Equal("坂道", player.player_name);
			Assert.Equal(DB_TUTORIAL.TUTORIAL7, player.tutorial_idx);
			Assert.True(player.is_tutorial_finish);
		}

		static string Step(TutorialOpeningPhase phase) { return Field<object>(phase, "mStep").ToString(); }
	}
}
