// Stand-in for the game's PHP server (a game's server: not rebuilt): gacha and shop calls; paid goods only with a verified store receipt, and receipts only when a test switched them on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public static partial class Err
	{
		public const int INVALID_VERIFY = 6;
		public const int GACHA_LACK_EXCHANGE_ITEM = 1200, GACHA_LACK_FP = 1201, GACHA_LACK_TICKET = 1202, GACHA_FREE_ENDED = 1203, GACHA_DISABLE = 1204;
		public const int SHOP_DISABLE = 2400;
	}

	public partial class Server
	{
		// Gacha.GACHA_TYPE
		private const int GACHA_FREE = 0, GACHA_FRIEND_POINT = 1, GACHA_PURCHASE = 2, GACHA_TICKET = 3;

		// The gachas the player may see: the free one only while its daily draw is left. Seed rows hold Gacha's keys plus "cards" [{item_id, rate}].
		private List<Row> ListedGachas(Row player)
		{
			return Store.Table("gacha").FindAll(g => g.Int("gacha_type") != GACHA_FREE || player.Bool("is_play_free_gacha"));
		}

		private List<object> GachaListView(Row player)
		{
			int tickets = ((Row)player["ticket_item"]).Int("num");
			return ListedGachas(player).Select(g => { Row v = g.Without("cards"); v["exchange_has"] = tickets; return (object)v; }).ToList();
		}

		[Api]
		private Row gacha_get_list(Request r)
		{
			return Ok("gacha_list", GachaListView(r.Player));
		}

		// A paid gacha may be bought now (before the store purchase starts).
		[Api]
		private Row gacha_purchase_check(Request r)
		{
			int id = r.Int("gacha_id");
			if (!ListedGachas(r.Player).Exists(g => g.Int("gacha_id") == id && g.Int("gacha_type") == GACHA_PURCHASE)) throw Refuse(Err.GACHA_DISABLE, "このガチャは現在引けません");
			return Ok();
		}

		// use_exchange_item 1: pays exchange_num tickets; else the free draw, play_cost friend points, or (paid gacha, NetworkCtrl.payment_gacha_play) a verified store receipt.
		// Draws play_count cards from the gacha's table.
		[Api]
		private Row gacha_play(Request r)
		{
			Row player = r.Player;
			int id = r.Int("gacha_id");
			Row g = Store.Table("gacha").Find(x => x.Int("gacha_id") == id) ?? throw Refuse(Err.GACHA_DISABLE, "このガチャは現在引けません");
			if (!ListedGachas(player).Contains(g)) throw Refuse(Err.GACHA_FREE_ENDED, "本日の無料ガチャは終了しました");
			if (r.Has("use_exchange_item") && r.Int("use_exchange_item") == 1)
			{
				Row ticket = (Row)player["ticket_item"];
				if (g.Int("exchange_num") <= 0) throw Refuse(Err.GACHA_LACK_EXCHANGE_ITEM, "このガチャはチケットで引けません");
				if (ticket.Int("num") < g.Int("exchange_num")) throw Refuse(Err.GACHA_LACK_TICKET, "チケットが不足しています");
				player["ticket_item"] = ticket = ticket.Without();	// a copy: new players share the seed's item rows
				ticket["num"] = ticket.Int("num") - g.Int("exchange_num");
			}
			else
			{
				switch (g.Int("gacha_type"))
				{
					case GACHA_FREE:
						player["is_play_free_gacha"] = false;
						break;
					case GACHA_FRIEND_POINT:
						if (player.Int("friend_point") < g.Int("play_cost")) throw Refuse(Err.GACHA_LACK_FP, "仲間Ptが不足しています");
						player["friend_point"] = player.Int("friend_point") - g.Int("play_cost");
						break;
					case GACHA_PURCHASE:
						if (!VerifyPayment(r, g.Str("product_id"), true)) throw Refuse(Err.INVALID_VERIFY, "この購入はすでに使われています");
						break;
					default:
						throw Refuse(Err.GACHA_DISABLE, "このガチャは現在引けません");
				}
			}
			List<Row> pool = ((List<object>)g["cards"]).Cast<Row>().ToList();
			List<object> drawn = new List<object>();
			for (int i = 0; i < Math.Max(1, g.Int("play_count")); i++)
			{
				int roll = Random.Shared.Next(pool.Sum(x => x.Int("rate")));
				Row pick = pool.First(x => (roll -= x.Int("rate")) < 0);
				bool isNew = !Store.Cards.Exists(c => c.Str("user_id") == r.UserId && c.Int("item_id") == pick.Int("item_id"));
				Row card = CardView(Store.AddCard(r.UserId, pick.Int("item_id")));
				card["is_new"] = isNew;
				drawn.Add(card);
			}
			return Ok("player", PlayerView(r), "gacha_list", GachaListView(player), "card_list", drawn);
		}

		// Store goods rows: product_id, item_id, item_type (MstItem.ITEM_TYPE), item_name, num.
		// The player's item that a goods type fills: 2 continue, 3 race point recovery, 5 gacha ticket; 4 raises card_num_max.
		private static string GoodsKey(int itemType)
		{
			return itemType == 2 ? "charge_race_retry_item" : itemType == 3 ? "charge_race_point_item" : itemType == 5 ? "ticket_item" : null;
		}

		// Goods are offered while the player's count stays within the item's num_max.
		private bool Offered(Row player, Row goods)
		{
			string key = GoodsKey(goods.Int("item_type"));
			if (key == null) return goods.Int("item_type") == 4;
			Row item = Store.Mst("ITEM").Find(x => x.Int("item_id") == goods.Int("item_id"));
			return item != null && ((Row)player[key]).Int("num") + goods.Int("num") <= item.Int("num_max");
		}

		private Row Goods(Request r)
		{
			string productId = r.Str("product_id");
			return Store.Table("shop").Find(x => x.Str("product_id") == productId);
		}

		// InAppPurchaseCtrl.payment_list: item_name, item_id, item_type, num, product_id.
		[Api]
		private Row shop_get_list(Request r)
		{
			Row player = r.Player;
			return Ok("payment_list", Store.Table("shop").Where(g => Offered(player, g)).Select(g => (object)g).ToList());
		}

		// Before the store purchase: may this product be bought now.
		[Api]
		private Row shop_purchase_check(Request r)
		{
			Row goods = Goods(r);
			if (goods == null || !Offered(r.Player, goods)) throw Refuse(Err.SHOP_DISABLE, "この商品は現在購入できません");
			return Ok();
		}

		// After the store purchase: verifies the receipt, credits the goods once per order, answers player and card_num_max.
		[Api]
		private Row shop_buy(Request r)
		{
			Row goods = Goods(r) ?? throw new ApiError(Err.SHOP_DISABLE, "この商品は購入できません");
			Row player = r.Player;
			if (VerifyPayment(r, goods.Str("product_id"), false))
			{
				string key = GoodsKey(goods.Int("item_type"));
				if (key == null) player["card_num_max"] = player.Int("card_num_max") + goods.Int("num");
				else
				{
					Row item = ((Row)player[key]).Without();	// a copy: new players share the seed's item rows
					item["num"] = item.Int("num") + goods.Int("num");
					player[key] = item;
				}
			}
			return Ok("player", PlayerView(r), "card_num_max", player["card_num_max"]);
		}

		// The receipt the in-app-purchase plugin hands on (InAppPurchaseCtrl.mOrderID, mSignature, mSignedData): a signature, and signed data
		// naming this order and product as purchased. False: this order was already used. No receipt, no goods. Every receipt is
		// refused unless a test switched testVerifies on: no store pays here.
		private bool VerifyPayment(Request r, string productId, bool soft)
		{
			string order = r.Has("payment_id") ? r.Str("payment_id") : "";
			bool ok = testVerifies && order != "" && r.Has("signature") && r.Str("signature") != "" && r.Has("signedData") && r.Str("product_id") == productId;
			if (ok)
			{
				try
				{
					using JsonDocument doc = JsonDocument.Parse(r.Str("signedData"));
					JsonElement e = doc.RootElement;
					ok = e.GetProperty("orderId").GetString() == order && e.GetProperty("productId").GetString() == productId && e.GetProperty("purchaseState").GetInt32() == 0;
				}
				catch (Exception) { ok = false; }
			}
			if (!ok) throw new ApiError(Err.INVALID_VERIFY, "購入を確認できません", soft);
			List<Row> payments = Store.Table("payments");
			if (payments.Exists(x => x.Str("payment_id") == order)) return false;
			payments.Add(Ok("user_id", r.UserId, "payment_id", order, "product_id", productId));
			return true;
		}
	}
}
