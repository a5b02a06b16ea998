using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
	// J22 card album (DictionaryListPhase) and its rewards.
	public class AlbumTests
	{
		static RequestAPItoMSGP albumList()
		{
			return (RequestAPItoMSGP)World.Call(NetworkCtrl.Instance.player_get_album_list);
		}

		// J22: the album marks every card the player has had (a sold card too); the reward reached is received once.
		[Fact]
		public void AlbumListsCardsHadAndRewardsOnce()
		{
			string userId = NewPlayer();
			long sold;
			lock (World.Server.Store) sold = World.Server.Store.AddCard(userId, 1006).Long("card_idx");
			Assert.Equal(Head.ERROR_CODE.NONE, World.Call(cb => NetworkCtrl.Instance.player_sell_card(cb, new[] { sold })).head.err_code);

			// DictionaryCardPanelListCtrl: a master album entry is "had" when its item is in card_album_list
			RequestAPItoMSGP got = albumList();
			List<ItemBase> had = Cymemex.Server.Response.Data.createResponseDataList<ItemBase>(got.response["card_album_list"] as IList);
			List<int> shown = DataFrameCtrl.Instance.mstCardAlbumAll.albumList.FindAll(m => had.FindIndex(x => x.item_id == m.item_id) >= 0).Select(m => m.item_id).ToList();
			Assert.Equal(new List<int> { 1001, 1002, 1003, 1004, 1005, 1006 }, shown);
			Assert.Equal("6", got.response["collection_num"].ToString());
			Assert.Equal("5", got.response["achievement_collection_num"].ToString());

			int presents = PresentCount();
			Assert.Equal(Head.ERROR_CODE.NONE, World.Call(NetworkCtrl.Instance.player_receive_album_achievement).head.err_code);
			Assert.Equal(presents + 1, PresentCount());
			// the next reward is at 8 cards: DictionaryRewardPanelCtrl shows 8 - 6 still to collect, nothing to receive
			Assert.Equal("8", albumList().response["achievement_collection_num"].ToString());
		}
	}
}
