using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J22 card album (DictionaryListPhase) and its rewards.
	public class AlbumTests
	{
		// J22: DictionaryListPhase (as HomeManager builds it) reads the album in its startPhase and shows every album card the
		// player has had (a sold card too) as got, the rest not (1002 among the panels its list lays out at once, 1007 among
		// those it adds frame by frame); its reward panel counts the cards still to collect. The reward reached is received:
		// the phase opens its result dialog, and the album read again counts towards the next reward.
		[Fact]
		public void AlbumShowsTheCardsHadAndGivesItsReward()
		{
			// a player who never had 1002: the starting card 1002 is a 1008 here
			string userId = NewPlayer(setup: (store, user) => store.Cards.Find(c => c.Str("user_id") == user && c.Int("item_id") == 1002)["item_id"] = 1008);
			long sold;
			// 1006 is added and sold at once; the album must still count it as got.
			lock (World.Server.Store) sold = World.Server.Store.AddCard(userId, 1006).Long("card_idx");
			Assert.Equal(Head.ERROR_CODE.NONE, World.Call(cb => Net.player_sell_card(cb, new[] { sold })).head.err_code);

			DictionaryListPhase phase = InHome<DictionaryListPhase>();
			DictionaryCardPanelListCtrl cards = Field<DictionaryCardPanelListCtrl>(phase, "mDictionaryCardPanelListCtrl");
			DictionaryRewardPanelCtrl reward = Field<DictionaryRewardPanelCtrl>(phase, "mDictionaryRewardPanelCtrl");
			int albums = Data.mstCardAlbumAll.albumListCount;
			// Some panels are added frame by frame, so wait until every album card has one.
			World.Until(() => cards.GetComponentsInChildren<CardPanelCtrl>().Length == albums);
			List<int> got = Enumerable.Range(0, albums).Select(i => cards.getCardPanelCtrl(i)).Where(p => p.isGetCard).Select(p => p.itemBase.item_id).ToList();
			// 1002 is missing because the setup replaced it, 1006 is present though sold, and 1007
			// was never had.
			Assert.Equal(new List<int> { 1001, 1003, 1004, 1005, 1006, 1008 }, got);
			Assert.Equal("6", reward.getLabel("label_collection_now").text);
			Assert.Equal("0", reward.getLabel("label_collection_achievement").text);	// the reward at 5 cards is reached

			int presents = PresentCount();
			// The phase's own success handler runs after the reply, as after its button, so its
			// result dialog opens.
			World.Call(cb => Net.player_receive_album_achievement(cb + Handler(phase, "requestPlayerReceiveAlbumAchievementSuccess")));
			Assert.NotNull(CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(phase, "mRecieveResultDialogId")));
			Assert.Equal(presents + 1, PresentCount());
			// the result dialog's OK reads the album again: the next reward is at 8 cards, 2 still to collect
			World.Call(cb => Net.player_get_album_list(cb + Handler(phase, "requestPlayerGetAlbumListSuccess")));
			// 8 cards for the next reward less the 6 got gives 2.
			Assert.Equal("2", reward.getLabel("label_collection_achievement").text);
		}

		// J22: the album's race tab holds the week and event races as well as the main ones, read in its startPhase.
		[Fact]
		public void AlbumReadsEachRaceType()
		{
			NewPlayer();
			DictionaryListPhase phase = InHome<DictionaryListPhase>();
			// startPhase reads the race lists by requests; wait until none is pending.
			World.Until(() => phase.isFinishEntryAnime && !Net.isRequestApi());
			List<List<UserRace>> races = Field<List<List<UserRace>>>(phase, "mUserRaceList");
			Assert.Equal(new[] { 1 }, races[(int)MstRace.RACE_TYPE.NOMAL].Select(r => r.race_id));
			Assert.Equal(new[] { 2 }, races[(int)MstRace.RACE_TYPE.WEEK].Select(r => r.race_id));
			Assert.Equal(new[] { 4 }, races[(int)MstRace.RACE_TYPE.EVENT].Select(r => r.race_id));
		}
	}
}
