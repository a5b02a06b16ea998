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

		// A menu button's badge number in HomePhase.
		static string Badge(HomePhase home, string button)
		{
			return Util.findChildRecursion(Util.findChildRecursion(home.transform, button).transform, "BadgeNum").GetComponentInChildren<UILabel>().text;
		}

		// J7: HomePhase's own start asks for the home info and presents: its race info shows the first of the four banners
		// (main, event, daily, main); the day's first visit opens the login bonus window (its reward sent to the presents) and,
		// that closed, the day's notice; the next start that day neither, and its badges count the news and the presents; the
		// news list (NewsListPhase's own start) shows the presents' news with their number.
		[Fact]
		public void HomeInfoLandsAsNewsRaceBannersAndTheDaysLoginBonus()
		{
			HomePhase home = (HomePhase)World.Login().currentManager.currentPhase;
			List<Present> presents = Presents();
			List<RecentRaceInfo> banners = Field<List<RecentRaceInfo>>(home, "mRecentRaceInfoList");
			Assert.Equal(4, banners.Count);
			Assert.Equal(banners[0].race_id, banners[3].race_id);
			MstRace main = Data.mstRaceAll.getData(banners[0].race_id);
			Assert.Equal(main.race_name, home.GetComponentInChildren<HomeRaceInfoPanelCtrl>().getLabel("label_race_info").text);

			InScrollWindow bonus = CommonUiDialogCtrl.Instance.getDialog<InScrollWindow>(Field<int>(home, "mBonusDialogIdx"));
			Assert.Equal("ログインボーナス", bonus.caption);
			string reward = Util.findChildRecursion(bonus.transform, "00000000").GetComponent<WidgetCollectionCtrl>().getLabel("label_title").text;
			Assert.Contains(presents, x => x.present_name == reward && x.present_type == Present.PRESENT_TYPE.ETC);
			Tap("bonus_dialog_close_bt");
			WebViewObject page = WebViewCtrl.Instance.GetComponent<WebViewObject>();
			Until(() => page.visibility);
			Assert.Contains("is_first=1", page.url);

			home = (HomePhase)World.Login().currentManager.currentPhase;
			Assert.False(Field<bool>(home, "mPublicNoticeAvailable"));
			Assert.Null(CommonUiDialogCtrl.Instance.getDialog<InScrollWindow>(Field<int>(home, "mBonusDialogIdx")));
			Assert.Equal(presents.Count.ToString(), Badge(home, "bt_present"));
			Assert.Equal(Data.newsList.Count.ToString(), Badge(home, "bt_news"));
			NewsListPhase news = InHome<NewsListPhase>();
			Until(() => news.isFinishEntryAnime);
			NewsPanelCtrl present = System.Array.Find(news.GetComponentsInChildren<NewsPanelCtrl>(), x => x.newsData.news_type == News.NEWS_TYPE.PRESENT);
			Assert.Equal("(" + presents.Count + "件)", present.widgetCtrl.getLabel("label_news_count").text);
		}

		// J7: a flick on the race info carousel turns it: the race that comes to the front has its info shown.
		[Fact]
		public void FlickOnTheRaceCarouselShowsTheRaceBroughtToTheFront()
		{
			HomePhase home = (HomePhase)World.Login().currentManager.currentPhase;
			World.PastLoginBonus();
			List<RecentRaceInfo> banners = Field<List<RecentRaceInfo>>(home, "mRecentRaceInfoList");
			HomeRaceInfoPanelCtrl info = home.GetComponentInChildren<HomeRaceInfoPanelCtrl>();
			Tap("DragPanel:flick right");
			Until(() => info.getLabel("label_race_info").text == banners[1].race_info);
		}

		// J7: short of race points, the main race's button opens the life charge dialog; its "use life credit" spends one charge
		// item and fills the race points (HomePhase's handler), and the button then goes on to the race's supporters.
		[Fact]
		public void RecoveringRacePointsSpendsAChargeItemAndFillsThePoints()
		{
			Edit(s => { Row p = s.Player(USER); p["race_point"] = 3; ((Row)p["charge_race_point_item"])["num"] = 1; });
			HomePhase home = (HomePhase)World.Login().currentManager.currentPhase;
			Assert.Equal(1, Data.player.charge_race_point);

			PastLoginBonus();
			Tap("bt_race_00");
			Assert.NotNull(CommonUiDialogCtrl.Instance.getDialog<LifeChargeDialog>(Field<int>(home, "mLifeChargeDialogId")));
			Tap(LifeChargeDialog.EVENT_BT_USE_LIFE_CREDIT);
			Until(() => GameCtrl.Instance.currentManager.currentPhase is RaceSelectFriendListPhase);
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
