using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J17: gacha. The phases' screens are prefab content; their requests and success handlers run here.
	public class GachaTests
	{
		static string User;

		// The server's friend points of the player (set first when given); its cards; all payments.
		static int FriendPoints(int? set = null)
		{
			lock (World.Server.Store)
			{
				GameServer.Row player = World.Server.Store.Player(User);
				if (set != null) player["friend_point"] = set.Value;
				return player.Int("friend_point");
			}
		}

		static int ServerCards()
		{
			lock (World.Server.Store) return World.Server.Store.Cards.FindAll(c => c.Str("user_id") == User).Count;
		}

		// GachaSelectPhase's start: gacha_get_list into its gacha list; then its button names the gacha to play.
		static GachaSelectPhase SelectPhase(Gacha.GACHA_TYPE type, out Gacha gacha)
		{
			GachaSelectPhase phase = Phase<GachaSelectPhase>();
			GachaSelectPhase.gachaGroup = new GachaGroup();
			Invoke(phase, "requestGetGachaListSuccess", World.Call(NetworkCtrl.Instance.gacha_get_list));
			gacha = GachaSelectPhase.gachaList.Find(g => g.gacha_type == type);
			SetField(phase, "mPlayingGacha", gacha);
			return phase;
		}

		static int BagCards()
		{
			return DataFrameCtrl.Instance.getCardList(SortDialog.SORT_TYPE.TYPE_LOW).Count;
		}

		// J17: a friend-point draw spends play_cost points and adds the drawn card, which GachaResultPhase's card list holds;
		// the select phase goes on to the effect phase.
		[Fact]
		public void FriendPointDrawAddsCardAndSpendsPoints()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.FRIEND_POINT, out Gacha gacha);
			FriendPoints(gacha.play_cost + 50);
			int cards = BagCards();

			RequestBase reply = World.Call(cb => NetworkCtrl.Instance.gacha_play(cb, gacha.gacha_id, GachaSelectPhase.EXCHANGE_ITEM.NO_USE));
			Invoke(phase, "requestPlayGachaSuccess", reply);

			DataFrameCtrl data = DataFrameCtrl.Instance;
			Assert.Equal(50, data.player.friend_point);
			CardGacha drawn = Assert.Single(data.cardGachaList);
			GachaResultPhase result = Phase<GachaResultPhase>();
			Invoke(result, "requestPlayerGetCardListSuccess", World.Call(NetworkCtrl.Instance.player_get_card_list));
			Assert.Equal(cards + 1, BagCards());
			Assert.Equal(drawn.item_id, data.getBagCard(drawn.card_idx).item_id);
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is GachaEffectPhase);
		}

		// Fewer friend points than play_cost: refused with GACHA_LACK_FP in a state-OK reply. GachaSelectPhase's handler takes
		// it as a failure and opens its error dialog (its button is prefab content that is not here, so the handler stops
		// there); the player's data is not updated, nothing is drawn or spent.
		[Fact]
		public void DrawWithoutEnoughPointsIsRefused()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.FRIEND_POINT, out Gacha gacha);
			FriendPoints(gacha.play_cost - 1);
			int points = DataFrameCtrl.Instance.player.friend_point;
			int cards = ServerCards();

			RequestBase reply = World.Call(cb => NetworkCtrl.Instance.gacha_play(cb + Handler(phase, "requestPlayGachaSuccess"), gacha.gacha_id, GachaSelectPhase.EXCHANGE_ITEM.NO_USE));

			Assert.Equal(Head.ERROR_CODE.GACHA_LACK_FP, reply.head.err_code);
			Assert.NotNull(CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(phase, "mCommonErrorDialogId")));
			Assert.Equal(points, DataFrameCtrl.Instance.player.friend_point);
			Assert.Null(DataFrameCtrl.Instance.cardGachaList);
			Assert.Equal(cards, ServerCards());
			Assert.Equal(gacha.play_cost - 1, FriendPoints());
		}

		// A paid gacha: gacha_purchase_check allows it, the phase starts the store purchase, the store stand-in answers
		// unpaid (cancelled): no payment_gacha_play, no card, and the phase lets go of the gacha.
		[Fact]
		public void PaidDrawStaysUnpaid()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.PURCHASE, out Gacha gacha);
			int cards = ServerCards();
			int payments = Payments();

			RequestBase check = World.Call(cb => NetworkCtrl.Instance.gacha_purchase_check(cb, gacha.gacha_id));
			Assert.Equal(Head.ERROR_CODE.NONE, check.head.err_code);
			Invoke(phase, "requestGachaPurchaseCheckSuccess", check);
			World.Until(() => Field<object>(phase, "mPlayingGacha") == null);

			Assert.True(InAppPurchaseCtrl.Instance.misCanceled);
			Assert.False(NetworkCtrl.Instance.isRequestApi());
			Assert.Equal(cards, ServerCards());
			Assert.Equal(payments, Payments());
		}
	}
}
