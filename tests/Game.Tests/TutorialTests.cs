using System.Linq;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J24 tutorial: TutorialCtrl's tables from the asset server, the player name and the tutorial progress.
	public class TutorialTests
	{
		// J24: a new player's login loads the tutorial tables (db_db_tutorial, db_db_tutorial_deck) into TutorialCtrl and
		// opens the tutorial; the name entered at its name input, the check point its steps reach and the finish come back
		// in player data at the next login.
		[Fact]
		public void TutorialRunsFromTheServedTablesAndKeepsItsProgress()
		{
			string userId = NewPlayer(setup: (store, user) => store.Player(user)["is_tutorial_finish"] = false);
			TutorialCtrl tutorial = TutorialCtrl.Instance;
			Assert.True(tutorial.isInit);
			Assert.IsType<TutorialOpeningPhase>(GameCtrl.Instance.currentManager.currentPhase);
			Assert.Equal(new[] { 1001, 1002, 1003, 1004, 1005 },
				tutorial.getDeck(DB_TUTORIAL_DECK.TEAM_A).card_list.Select(c => c.card.item_id).OrderBy(id => id));

			Assert.Equal(DB_TUTORIAL.TUTORIAL2, tutorial.addIdx());
			Assert.Equal(TutorialCtrl.DIALOG_TYPE.INPUT_PLAYERNAME, tutorial.dialogType);
			TutorialOpeningPhase opening = Inactive<TutorialOpeningPhase>();
			Invoke(opening, "requestSetPlayerNameSuccess", World.Call(cb => Net.player_set_player_name(cb, "坂道")));
			Assert.Equal("坂道", Data.player.player_name);
			while (tutorial.tutorialIdx < DB_TUTORIAL.TUTORIAL7) tutorial.addIdx();	// its first check point: sent
			World.Until(() => !Net.isRequestApi());
			World.Call(Net.player_tutorial_finish);

			LoginAs(userId);
			Player player = Data.player;
			Assert.Equal("坂道", player.player_name);
			Assert.Equal(DB_TUTORIAL.TUTORIAL7, player.tutorial_idx);
			Assert.True(player.is_tutorial_finish);
		}
	}
}
