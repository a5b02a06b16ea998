using System.Collections;
using System.Collections.Generic;
using GameServer;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	public class HomeTests
	{
		const string USER = "100000001";

		// J7: HomePhase's requests land as the news list, the four race banners (main, event, daily, main) and the present
		// list it badges; the day's first visit brings the login bonus (into the presents) and the notice, the next does not.
		[Fact]
		public void HomeInfoLandsAsNewsRaceBannersAndTheDaysLoginBonus()
		{
			World.Login();
			Edit(s => s.Table("login_bonus").RemoveAll(x => x.Str("user_id") == USER));
			HomePhase home = Phase<HomePhase>();

			RequestAPItoMSGP info = (RequestAPItoMSGP)World.Call(cb => Net.player_get_home_info(Handler(home, "requestPlayerGetHomeInfoSuccess") + cb));
			World.Call(cb => Net.player_get_present_list(Handler(home, "requestPlayerGetPresentListSuccess") + cb));
			List<Present> presents = Field<List<Present>>(home, "mPresentList");
			News news = Data.newsList.Find(x => x.news_type == News.NEWS_TYPE.PRESENT);
			Assert.Equal("(" + presents.Count + "件)", news.count_text);
			Assert.True(Field<bool>(home, "mPublicNoticeAvailable"));
			Bonus bonus = Cymemex.Server.Response.Data.createResponseDataList<Bonus>(info.response["bonus_list"] as IList)[0];
			Assert.Contains(presents, x => x.present_name == bonus.bonus_reward_list[0].title && x.present_type == Present.PRESENT_TYPE.ETC);

			List<RecentRaceInfo> banners = Field<List<RecentRaceInfo>>(home, "mRecentRaceInfoList");
			Assert.Equal(4, banners.Count);
			Assert.Equal(banners[0].race_id, banners[3].race_id);
			MstRace main = Data.mstRaceAll.getData(banners[0].race_id);
			Assert.Equal(main.race_name, banners[0].race_info);
			Assert.Equal(main.race_point.ToString(), banners[0].race_point);

			World.Call(cb => Net.player_get_home_info(Handler(home, "requestPlayerGetHomeInfoSuccess") + cb));
			World.Call(cb => Net.player_get_present_list(Handler(home, "requestPlayerGetPresentListSuccess") + cb));
			Assert.False(Field<bool>(home, "mPublicNoticeAvailable"));
			Assert.Equal(presents.Count, Field<List<Present>>(home, "mPresentList").Count);
		}

		// J7: the life charge dialog's "use item" spends one charge item and fills the race points (HomePhase's handler).
		[Fact]
		public void RecoveringRacePointsSpendsAChargeItemAndFillsThePoints()
		{
			World.Login();
			Edit(s => { Row p = s.Player(USER); p["race_point"] = 3; ((Row)p["charge_race_point_item"])["num"] = 1; });
			HomePhase home = Phase<HomePhase>();
			World.Call(cb => Net.player_get_home_info(Handler(home, "requestPlayerGetHomeInfoSuccess") + cb));
			Assert.Equal(3, Data.player.race_point);
			Assert.Equal(1, Data.player.charge_race_point);

			World.Call(cb => Net.race_recover_race_point(Handler(home, "requestRaceRecoverRacePointSuccess") + cb, false));
			Assert.Equal(Data.player.race_point_max, Data.player.race_point);
			Assert.Equal(0, Data.player.charge_race_point);
		}

		// J8: a received card present (PresentListPhase's handler opens its result dialog) is gone from the list, and after what
		// the result dialog's OK requests (its handlers) the card is in DataFrameCtrl's card list.
		[Fact]
		public void ReceivedPresentLeavesTheListAndItsCardJoinsTheCardList()
		{
			World.Login();
			string idx = null;
			Edit(s => idx = World.Server.AddPresent(USER, 1004, 1, "test").Str("present_idx"));
			PresentListPhase phase = Phase<PresentListPhase>();
			List<CardBag> before = Data.getCardList(SortDialog.SORT_TYPE.TYPE_LOW);
			Present present = Presents().Find(x => x.present_idx == idx);
			Assert.Equal(Present.PRESENT_TYPE.CARD, present.present_type);

			World.Call(cb => Net.player_recieve_present(cb + Handler(phase, "requestPlayerRecievePresentSuccess"), new[] { present.present_idx }));
			Assert.NotNull(CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(phase, "mRecieveResultDialogId")));
			Assert.DoesNotContain(Presents(), x => x.present_idx == idx);
			World.Call(cb => Net.player_get_data(Handler(phase, "requesPlayerGetDataSuccess") + cb));
			World.Call(cb => Net.player_get_card_list(Handler(phase, "requestPlayerGetCardListSuccess") + cb));
			List<CardBag> after = Data.getCardList(SortDialog.SORT_TYPE.TYPE_LOW);
			Assert.Equal(before.Count + 1, after.Count);
			Assert.Equal(after.Count, Data.cardNum);
			CardBag card = after.Find(x => !before.Exists(y => y.card_idx == x.card_idx));
			Assert.Equal(1004, card.item_id);
		}

		// J8: a card that does not fit in the card bag is refused: PresentListPhase's handler shows the error dialog instead of
		// the result, and the present stays.
		[Fact]
		public void CardPresentThatDoesNotFitIsRefusedAndStays()
		{
			World.Login();
			string idx = null;
			Edit(s =>
			{
				s.Player(USER)["card_num_max"] = s.Cards.FindAll(x => x.Str("user_id") == USER).Count;
				idx = World.Server.AddPresent(USER, 1005, 1, "test").Str("present_idx");
			});
			PresentListPhase phase = Phase<PresentListPhase>();
			RequestBase refused = World.Call(cb => Net.player_recieve_present(cb + Handler(phase, "requestPlayerRecievePresentSuccess"), new[] { idx }));
			Assert.Equal(refused.head.err_msg, ErrorDialog(phase).body);
			Assert.False(CommonUiDialogCtrl.Instance.isRegistDialog(Field<int>(phase, "mRecieveResultDialogId")));
			Assert.Contains(Presents(), x => x.present_idx == idx);
		}
	}
}
