using System.Collections.Generic;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J24 tutorial: player name and tutorial progress.
	public class TutorialTests
	{
		// The tutorial table (an asset bundle, not here) in CDb's binary form, DB_TUTORIAL's columns:
		// body, dialog type, dialog position, arrow, check point, skip; one row a step.
		static CDb tutorialDb(params bool[] checkPoints)
		{
			List<byte> data = new List<byte> { 6, 0, (byte)checkPoints.Length, 0, 2, 1, 1, 2, 1, 1 };
			foreach (bool c in checkPoints) data.AddRange(new byte[] { 0, 0, (byte)(c ? 1 : 0), 0 });
			foreach (bool c in checkPoints) data.AddRange(new byte[] { 0, 0 });
			return new CDb(data.ToArray(), CDb.CryptKind.None);
		}

		// J24: the name entered in the tutorial and the last check point reached come back in player data at the next login.
		[Fact]
		public void NameAndTutorialStepComeBackInPlayerData()
		{
			string userId = NewPlayer();
			TutorialOpeningPhase opening = Inactive<TutorialOpeningPhase>();
			Invoke(opening, "requestSetPlayerNameSuccess", World.Call(cb => NetworkCtrl.Instance.player_set_player_name(cb, "坂道")));
			Assert.Equal("坂道", DataFrameCtrl.Instance.player.player_name);
			Assert.Equal(Head.ERROR_CODE.USER_TEXT_NUM_OVER, World.Call(cb => NetworkCtrl.Instance.player_set_player_name(cb, "12345678901")).head.err_code);

			TutorialCtrl tutorial = TutorialCtrl.Instance;
			SetField(tutorial, "mTutorialDb", tutorialDb(false, true, false));
			tutorial.tutorialIdx = 0;
			tutorial.addIdx();	// step 1, a check point: sent
			tutorial.addIdx();	// step 2: not sent
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			Assert.Equal(2, tutorial.tutorialIdx);
			World.Call(NetworkCtrl.Instance.player_tutorial_finish);

			LoginAs(userId);
			Player player = DataFrameCtrl.Instance.player;
			Assert.Equal("坂道", player.player_name);
			Assert.Equal(1, player.tutorial_idx);
			Assert.True(player.is_tutorial_finish);
		}
	}
}
