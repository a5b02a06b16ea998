using System;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J17: gacha. GachaSelectPhase as the Home scene's manager builds it (its startPhase asks for the gacha list); the draws'
	// replies go to its own handlers.
	public class GachaTests
	{
		/// <summary>
		/// Set at the start of every test; the helpers below read it.
		/// </summary>
		static string User;

		// The server's friend points of the player (set first when given); its cards; all payments.
		static int FriendPoints(int? set = null)
		{
			// The player row is read and written under the Store lock, as ServerCards also does.
			lock (World.Server.Store)
			{
				GameServer.Row player = World.Server.Store.Player(User);
				// With no value given, the points are only read.
				if (set != null) player["friend_point"] = set.Value;
				return player.Int("friend_point");
			}
		}

		static int ServerCards()
		{
			lock (World.Server.Store) return World.Server.Store.Cards.FindAll(c => c.Str("user_id") == User).Count;
		}

		// GachaSelectPhase as its manager builds it, once its startPhase has the gacha list (gacha_get_list); the gacha of this
		// type, named as the gacha to play when picked (as its play button does).
		static GachaSelectPhase SelectPhase(Gacha.GACHA_TYPE type, out Gacha gacha, bool picked = true)
		{
			GachaSelectPhase phase = InHome<GachaSelectPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			gacha = GachaSelectPhase.gachaList.Find(g => g.gacha_type == type);
			// Tests that go through the play button pass false and leave the field unset.
			if (picked) SetField(phase, "mPlayingGacha", gacha);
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
			// Fifty over the cost, so fifty points are left after one draw.
			FriendPoints(gacha.play_cost + 50);
			int cards = BagCards();

			RequestBase reply = World.Call(cb => NetworkCtrl.Instance.gacha_play(cb, gacha.gacha_id, GachaSelectPhase.EXCHANGE_ITEM.NO_USE));
			// The reply goes to the phase's handler by hand, which updates the client's data
			// checked below.
			Invoke(phase, "requestPlayGachaSuccess", reply);

			DataFrameCtrl data = DataFrameCtrl.Instance;
			Assert.Equal(50, data.player.friend_point);
			CardGacha drawn = Assert.Single(data.cardGachaList);
			GachaResultPhase result = Phase<GachaResultPhase>();
			// The card list is reloaded through the result phase's handler before the bag is
			// counted.
			Invoke(result, "requestPlayerGetCardListSuccess", World.Call(NetworkCtrl.Instance.player_get_card_list));
			Assert.Equal(cards + 1, BagCards());
			Assert.Equal(drawn.item_id, data.getBagCard(drawn.card_idx).item_id);
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is GachaEffectPhase);
		}

		// Fewer friend points than play_cost: refused with GACHA_LACK_FP in a state-OK reply. GachaSelectPhase's handler takes
		// it as a failure and shows the server's message in its error dialog; the player's data is not updated, nothing is
		// drawn or spent.
		[Fact]
		public void DrawWithoutEnoughPointsIsRefused()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.FRIEND_POINT, out Gacha gacha);
			// One point short of the cost.
			FriendPoints(gacha.play_cost - 1);
			// The client's points are read before the draw; a refused draw must leave them as they
			// are.
			int points = DataFrameCtrl.Instance.player.friend_point;
			int cards = ServerCards();

			RequestBase reply = World.Call(cb => NetworkCtrl.Instance.gacha_play(cb + Handler(phase, "requestPlayGachaSuccess"), gacha.gacha_id, GachaSelectPhase.EXCHANGE_ITEM.NO_USE));

			Assert.Equal(Head.ERROR_CODE.GACHA_LACK_FP, reply.head.err_code);
			Assert.Equal(reply.head.err_msg, ErrorDialog(phase).body);
			Assert.Equal(points, DataFrameCtrl.Instance.player.friend_point);
			Assert.Null(DataFrameCtrl.Instance.cardGachaList);
			Assert.Equal(cards, ServerCards());
			Assert.Equal(gacha.play_cost - 1, FriendPoints());
		}

		// A paid gacha's play button: the phase asks in its play question, for the price; its purchase button: gacha_purchase_check
		// allows it, the phase starts the store purchase, the store stand-in answers unpaid (cancelled): no payment_gacha_play,
		// no card, and the phase lets go of the gacha.
		[Fact]
		public void PaidDrawStaysUnpaid()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.PURCHASE, out Gacha gacha, false);
			int cards = ServerCards();
			int payments = Payments();

			GachaSelectInfoButtonCtrl play = Array.Find(phase.GetComponentsInChildren<GachaSelectInfoButtonCtrl>(), b => b.gacha.gacha_id == gacha.gacha_id);
			Util.findChildRecursion(play.transform, "bt_gacha").SendMessage("OnClick");
			GachaPlayConfirmDialog question = CommonUiDialogCtrl.Instance.getDialog<GachaPlayConfirmDialog>(Field<int>(phase, "mGachaPlayConfirmDialogId"));
			Assert.Equal("[FFFF00]300[-]円で[FFFF00]1回[-]分購入しますか？", question.widgetCtrl.getLabel("label_purchase_body").text);
			// Purchase is tapped only after the dialog's animation has ended.
			World.Until(() => !CommonUiDialogCtrl.Instance.isPlayDialog());
			Tap(GachaPlayConfirmDialog.DLG_BT_PURCHASE);
			// The phase has let go of the gacha once the store's cancelled answer has been
			// handled.
			World.Until(() => Field<object>(phase, "mPlayingGacha") == null);

			Assert.True(InAppPurchaseCtrl.Instance.misCanceled);
			Assert.False(NetworkCtrl.Instance.isRequestApi());
			Assert.Equal(cards, ServerCards());
			Assert.Equal(payments, Payments());
		}

		// The banners flicked (the touch screen's flick on the banner list's paged drag panel, UIDraggablePanel_Ex): one page a
		// flick, none past the last; the phase plays in the info item of the page (GachaSelectPhase.Update).
		[Fact]
		public void FlickTurnsOneBannerPage()
		{
			User = NewPlayer("shop-");
			GachaSelectPhase phase = SelectPhase(Gacha.GACHA_TYPE.PURCHASE, out Gacha gacha, false);
			GachaBannerPanelListCtrl banners = phase.GetComponentInChildren<GachaBannerPanelListCtrl>();
			GachaSelectInfoPanelCtrl info = phase.GetComponentInChildren<GachaSelectInfoPanelCtrl>();
			// The third flick goes past the last page, so the page stays at 2.
			foreach (int page in new[] { 1, 2, 2 })
			{
				Tap("GachaBannerPanelList/DragPanel:flick left");
				World.Until(() => banners.pageIdx == page && info.playInPanelIdx == page);
			}
			Tap("GachaBannerPanelList/DragPanel:flick right");
			World.Until(() => banners.pageIdx == 1 && info.playInPanelIdx == 1);
		}
	}
}
