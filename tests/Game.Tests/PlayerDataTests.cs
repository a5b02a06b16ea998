using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// J6: the player's data after login with the seeded device.
	/// </summary>
	public class PlayerDataTests
	{
		// J6: TitlePhase's REQUEST_USER_DATA step: player, cards, decks and friends land in DataFrameCtrl and join the master data.
		[Fact]
		public void PlayerCardsDecksAndFriendsLandInDataFrameCtrl()
		{
			World.Login("seed-device-1");
			DataFrameCtrl data = DataFrameCtrl.Instance;

			Assert.Equal("100000001", data.player.user_id);
			Assert.Equal("ゆう", data.player.player_name);
			Assert.True(data.player.is_tutorial_finish);

			Assert.Equal(10, data.cardNum);
			Assert.Equal(100, data.cardNumMax);
			Assert.Equal(1006, data.getBagCard(6).item_id);

			Assert.Equal(5, data.getDeckCount());
			// Deck indexes start at 0, so index 1 is the second deck.
			Deck team2 = data.getDeck(1);
			Assert.Equal("チーム2", team2.deck_name);
			// The card in deck order 0 is card 6, which also makes card 6 a deck member.
			Assert.Equal(6, team2.card_list.Single(x => x.deck_order == 0).card.card_idx);
			Assert.True(data.isDeckMember(6));
			// cost of cards 1006, 1002, 1003, 1004, 1005 from the CARD master
			Assert.Equal(8 + 5 + 3 + 5 + 3, data.getDeckCost(1));

			PlayerFriend friend = data.getFriend("100000002");
			Assert.Equal("ライバル", friend.player_name);
			Assert.True(friend.is_favorite);
			Assert.Equal(1004, friend.ace_card.item_id);
			// The player's own id is never a friend.
			Assert.False(data.isFriend("100000001"));
		}
	}
}
