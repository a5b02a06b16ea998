using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;

namespace Game.Tests
{
	// Helpers of the card and team tests (J12-J16).
	internal static class CardWorld
	{
		// A new account (its five first cards in all five decks) with this money and extra cards (item id, level) outside
		// the decks, logged in; returns the extra cards' card_idx.
		public static List<long> LoginNew(int money, params (int itemId, int level)[] extra)
		{
			// Filled by the callback below, one card_idx for each extra card in the order given.
			List<long> idxs = new List<long>();
			World.NewPlayer("card-", (store, userId) =>
			{
				store.Player(userId)["money"] = money;
				foreach (var (itemId, level) in extra)
				{
					Row card = store.AddCard(userId, itemId);
					card["level"] = level;
					idxs.Add(card.Long("card_idx"));
				}
			});
			return idxs;
		}

		// A NetworkCtrl request answered into the target's own (private) success handler; returns the request.
		public static RequestAPItoMSGP CallInto(object target, string handler, Action<RequestBase.requestDelegat> request)
		{
			RequestBase.requestDelegat h = Handler(target, handler);
			// The same reply goes first to World.Call's callback, then to the target's handler.
			return (RequestAPItoMSGP)World.Call(cb => request(r => { cb(r); h(r); }));
		}

		// What the effect phases do after a mix: the player and the card list again into DataFrameCtrl.
		public static void Reload()
		{
			// Player data is read before the card list, in the order the effect phases use.
			CallInto(DataFrameCtrl.Instance, "requestPlayerDataSuccess", cb => NetworkCtrl.Instance.player_get_data(cb));
			CallInto(DataFrameCtrl.Instance, "requestPlayerGetCardListSuccess", cb => NetworkCtrl.Instance.player_get_card_list(cb));
		}
	}

	public class CardTests
	{
		// J12: each order of the sort dialog (HeaderSort's buttons) through the game's sort (DataFrameCtrl.getCardList).
		[Fact]
		public void EachSortOrderSortsTheCardList()
		{
			World.Login();
			DataFrameCtrl data = DataFrameCtrl.Instance;
			// card_idx, item_id (rarity, cost, racer type, school), level, attack
			int[][] table = {
				new[] { 1, 1001, 5, 200 },	// N  3 climber    1
				new[] { 2, 1002, 1, 150 },	// R  5 allrounder 1
				new[] { 3, 1003, 10, 300 },	// N  3 sprinter   1
				new[] { 4, 1004, 3, 160 },	// R  5 climber    2
				new[] { 5, 1006, 1, 220 },	// SR 8 allrounder 3
				new[] { 6, 1005, 2, 105 },	// N  3 sprinter   2
				new[] { 7, 1008, 4, 170 },	// N++ 6 climber   1
			};
			CardBag[] cards = table.Select(c => new CardBag(new Dictionary<string, object> {
				{ "card_idx", c[0] }, { "item_id", c[1] }, { "level", c[2] }, { "attack", c[3] }, { "exp", 0 }, { "stamina", 5 }, { "assist_skill_lv", 0 },
			})).ToArray();
			// The cards go in reversed, so an order that only kept the input order would fail
			// every expectation below.
			data.updateCardList(cards.Reverse().ToArray(), cards.Length, 100);

			var expected = new Dictionary<SortDialog.SORT_TYPE, long[]> {
				{ SortDialog.SORT_TYPE.FAVORITE,        new long[] { 1, 2, 3, 4, 5, 6, 7 } },	// no card favourites: card_idx order
				{ SortDialog.SORT_TYPE.TYPE_LOW,        new long[] { 3, 6, 4, 7, 1, 5, 2 } },	// racer type, then rarity, item id
				{ SortDialog.SORT_TYPE.ATTACK_HIGH,     new long[] { 3, 5, 1, 7, 4, 2, 6 } },
				{ SortDialog.SORT_TYPE.RARITY_HIGH,     new long[] { 5, 2, 4, 7, 1, 3, 6 } },	// rarity, then item id
				{ SortDialog.SORT_TYPE.CARD_LEVEL_HIGH, new long[] { 3, 1, 7, 4, 6, 5, 2 } },	// level, then rarity
				{ SortDialog.SORT_TYPE.COST_HIGH,       new long[] { 5, 7, 2, 4, 1, 3, 6 } },	// cost, then rarity
				{ SortDialog.SORT_TYPE.SCHOOL_HIGH,     new long[] { 2, 7, 1, 3, 4, 6, 5 } },	// team, then rarity
				{ SortDialog.SORT_TYPE.ALL_PARAM_HIGH,  new long[] { 3, 5, 1, 7, 4, 2, 6 } },
				{ SortDialog.SORT_TYPE.ALLROUNDER_HIGH, new long[] { 5, 2, 3, 1, 7, 4, 6 } },	// the type first, then attack
				{ SortDialog.SORT_TYPE.CLIMBER_HIGH,    new long[] { 1, 7, 4, 3, 5, 2, 6 } },
				{ SortDialog.SORT_TYPE.SPRINTER_HIGH,   new long[] { 3, 6, 5, 1, 7, 4, 2 } },
			};
			// On failure the message shows the order the game actually produced.
			foreach (var order in expected)
				Assert.True(order.Value.SequenceEqual(data.getCardList(order.Key).Select(c => c.card_idx)),
					order.Key + ": " + string.Join(",", data.getCardList(order.Key).Select(c => c.card_idx)));
		}

		// J12: on the sale screen (CardSaleSelectPhase as HomeManager builds it, its card list laid out) the two cards out of the
		// decks are tapped, and a deck card, which is not picked; the sale button's confirm dialog asks for the two at their price
		// and its yes sells them (the phase's own handler): they leave the bag and the list, their price is paid.
		[Fact]
		public void SaleRemovesTheCardAndPaysItsPrice()
		{
			List<long> idxs = CardWorld.LoginNew(1000, (1006, 1), (1002, 7));
			DataFrameCtrl data = DataFrameCtrl.Instance;
			// The price is taken before the sale, since sold cards no longer come back from
			// getBagCard.
			int price = idxs.Sum(i => data.getBagCard(i).getSaleCost());
			CardSaleSelectPhase phase = World.InHome<CardSaleSelectPhase>();
			// Taps only land once the entry animation has finished.
			World.Until(() => phase.isFinishEntryAnime);
			CardListPanelCtrl list = Field<CardListPanelCtrl>(phase, "mCardListCtrl");
			// The deck's ace is tapped as well; the confirm text below still counts only the two
			// extra cards.
			foreach (long idx in idxs.Append(data.getDeck(0).getAce().card_idx)) World.Tap(list.getCardObject(idx).name);
			World.Tap("bt_sale_ok");
			CardSaleConfirmDialog confirm = CommonUiDialogCtrl.Instance.getDialog<CardSaleConfirmDialog>(Field<int>(phase, "mSaleConfirmDialogId"));
			Assert.Equal("レアカードを含む2枚を" + price + "で売却しますか？", confirm.body);
			World.Tap(CardSaleConfirmDialog.EVENT_BT_YES);
			// Five deck cards plus two extras make seven; after selling the two, five remain.
			World.Until(() => list.cardListCount == 5);
			Assert.All(idxs, i => Assert.Null(data.getBagCard(i)));
			Assert.Equal(1000 + price, data.player.money);
		}

		// J12: a card in a deck is not offered for sale: its detail (CardDetailPhase as HomeManager builds it) disables its sale
		// button. Sold all the same (that button's event, then the yes of the confirm dialog that shows its name and price), the
		// server refuses it: the phase shows the refusal (its code); nothing changes.
		[Fact]
		public void DeckCardSaleRefused()
		{
			CardWorld.LoginNew(1000);
			DataFrameCtrl data = DataFrameCtrl.Instance;
			CardBag card = data.getDeck(0).getAce();
			CardDetailPhase.setDetailCard(card);
			CardDetailPhase phase = World.InHome<CardDetailPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			GameObject sale = Util.findChildRecursion(phase.transform, "bt_sale");
			// The button is disabled, so the next line drives the phase's receiver directly with
			// it.
			Assert.False(sale.GetComponent<UIButton_EX>().isEnabled);
			phase.StartCoroutine(phase.receiver(sale));
			CardSaleConfirmDialog confirm = CommonUiDialogCtrl.Instance.getDialog<CardSaleConfirmDialog>(Field<int>(phase, "mSaleConfirmDialogId"));
			Assert.Equal(card.getCardNameText(true) + "を" + card.getSaleCost() + "で売却しますか？", confirm.body);
			World.Tap(CardSaleConfirmDialog.EVENT_BT_YES);
			Assert.EndsWith("エラーコード " + (int)Head.ERROR_CODE.SELL_IN_DECK, World.ErrorDialog(phase).body);
			// Re-read from the server, so the checks below see the server's state and not what the
			// client kept.
			CardWorld.Reload();
			Assert.NotNull(data.getBagCard(card.card_idx));
			Assert.Equal(1000, data.player.money);
		}
	}
}
