// Stand-in for the game's PHP server (a game's server: not rebuilt): card sale, strengthen/evolution/rebirth mixes, event parameters, deck set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static partial class Err
	{
		public const int STRENGTHEN_LOW_MONEY = 600, STRENGTHEN_MAX_LEVEL = 601, STRENGTHEN_IN_DECK = 602;
		public const int EVOLUTION_LOW_MONEY = 700, EVOLUTION_NO_MORE = 701, EVOLUTION_LOW_MATERIAL = 702, EVOLUTION_IN_DECK = 703;
		public const int REBIRTH_LOW_MONEY = 800, REBIRTH_MAX = 801, REBIRTH_DIFFERENT_MATERIAL = 802, REBIRTH_IN_DECK = 803;
		public const int SELL_IN_DECK = 1100, DECK_IN_SAME_CARD = 2300, DECK_COST_OVER = 2301;
	}

	public partial class Server
	{
		private const int PLAYER_MONEY_MAX = 99999999, CARD_EXP_MAX = 100;

		// The phases' success handlers check head.err_code themselves: game errors answer state OK with err_code.
		private static ApiError Refuse(int code, string msg) { return new ApiError(code, msg, soft: true); }

		// Player's keys as player_get_data sends them.
		private Row PlayerView(Request r) { return r.Player.Without("card_num_max"); }

		private static Row CardView(Row card) { return card.Without("user_id"); }

		private Row MstCard(int itemId)
		{
			return Store.Mst("CARD").Find(x => x.Int("item_id") == itemId) ?? throw new ApiError(Err.PARAM_INVALID, "no card " + itemId);
		}

		// The session user's card, else PARAM_INVALID.
		private Row OwnCard(Request r, object cardIdx)
		{
			return Store.Card(r.UserId, Convert.ToInt64(cardIdx)) ?? throw new ApiError(Err.PARAM_INVALID, "カードがありません (" + cardIdx + ")");
		}

		public bool InDeck(string userId, long cardIdx)
		{
			return Store.Decks.Exists(d => d.Str("user_id") == userId && ((List<object>)d["cards"]).Exists(x => Convert.ToInt64(x) == cardIdx));
		}

		// The album keeps the cards had before they go.
		private void RemoveCards(string userId, IEnumerable<long> idxs)
		{
			albumItems(userId);
			HashSet<long> set = new HashSet<long>(idxs);
			Store.Cards.RemoveAll(c => c.Str("user_id") == userId && set.Contains(c.Long("card_idx")));
		}

		private static void AddMoney(Row player, long add)
		{
			player["money"] = (int)Math.Clamp(player.Long("money") + add, 0, PLAYER_MONEY_MAX);
		}

		// MstItemCard: rarity N=1..4, R=5..8, SR=9..12, UR=13..16, LR=17..20.
		private static readonly int[] SaleBase = { 1, 2, 3, 5, 10, 15, 20, 30, 75, 90, 105, 150, 120, 240, 360, 500, 800, 1000, 1200, 1500 };
		private static readonly int[] MixBase = { 10000, 30000, 100000, 200000, 300000 };
		private static readonly int[] RebirthDiscount = { 250, 500, 1250, 2000, 2500 };

		// MstItemCard.getSaleCost: base * 100 * (1 + (lv - 1) * 0.05).
		private static int SaleCost(int rarity, int level) { return SaleBase[rarity - 1] * (100 + 5 * (level - 1)); }
		// MstItemCard.getEvolutionCost / getRebirthCost.
		private static int MixCost(int rarity) { return MixBase[(rarity - 1) / 4]; }
		private static int RebirthCost(int baseRarity, int matRarity, int matLevel) { return Math.Max(0, MixCost(baseRarity) - RebirthDiscount[(matRarity - 1) / 4] * matLevel); }

		// The event rate of a target_param_type (10000 = 100%).
		private long EventRate(int type)
		{
			Row p = Store.Table("event_params").Find(x => x.Int("target_param_type") == type);
			return p == null ? 10000 : p.Long("rate");
		}

		// DataFrameCtrl.getEventStrengthenCost: lv * 100 * materials * rate(SYNTHETIC_COST_DOWN) / 10000.
		private int StrengthenCost(int baseLevel, int materials) { return (int)(baseLevel * 100L * materials * EventRate(6) / 10000); }

		// MstItemCard.getAttackToLevel.
		private static int AttackAt(Row mst, int level)
		{
			if (level == 1) return mst.Int("attack");
			return mst.Int("attack") + (int)Math.Round((double)(mst.Int("attack_max") - mst.Int("attack")) * level / mst.Int("level_max"));
		}

		// Sells the cards: each adds its sale price; a card in a deck is refused.
		[Api]
		private Row player_sell_card(Request r)
		{
			List<Row> cards = r.List("card_idxs").Select(x => OwnCard(r, x)).ToList();
			if (cards.Count == 0) throw new ApiError(Err.PARAM_INVALID);
			if (cards.Exists(c => InDeck(r.UserId, c.Long("card_idx")))) throw Refuse(Err.SELL_IN_DECK, "チームに編成中のカードは売却できません");
			int money = cards.Sum(c => SaleCost(MstCard(c.Int("item_id")).Int("rarity"), c.Int("level")));
			RemoveCards(r.UserId, cards.Select(c => c.Long("card_idx")));
			AddMoney(r.Player, money);
			Row reply = player_get_card_list(r);
			reply["player"] = PlayerView(r);
			return reply;
		}

		[Api]
		private Row event_get_parameter_list(Request r)
		{
			return Ok("event_param_list", Store.Table("event_params").Cast<object>().ToList());
		}

		// Materials give 100 exp per material level (CardBase.EXP_MAX a level) and one assist level each if they share the base's assist skill.
		[Api]
		private Row strengthen_mix(Request r)
		{
			Row card = OwnCard(r, r.Long("base_card_idx"));
			List<Row> mats = r.List("material_card_idxs").Select(x => OwnCard(r, x)).ToList();
			if (mats.Count == 0 || mats.Contains(card) || mats.Distinct().Count() != mats.Count) throw new ApiError(Err.PARAM_INVALID);
			if (mats.Exists(c => InDeck(r.UserId, c.Long("card_idx")))) throw Refuse(Err.STRENGTHEN_IN_DECK, "チームに編成中のカードは素材にできません");
			Row mst = MstCard(card.Int("item_id"));
			int levelMax = mst.Int("level_max"), skill = mst.Int("assist_skill_id");
			int skillMax = skill > 0 ? Store.Mst("SKILL_ASSIST").Find(x => x.Int("assist_skill_id") == skill)?.Int("assist_skill_lv_max") ?? 1 : 0;
			if (card.Int("level") >= levelMax && card.Int("assist_skill_lv") >= skillMax) throw Refuse(Err.STRENGTHEN_MAX_LEVEL, "これ以上強化することはできません");
			int cost = StrengthenCost(card.Int("level"), mats.Count);
			Row player = r.Player;
			if (player.Int("money") < cost) throw Refuse(Err.STRENGTHEN_LOW_MONEY, "強化Ptが不足しています");

			int gain = mats.Sum(c => c.Int("level") * CARD_EXP_MAX);
			int total = (card.Int("level") - 1) * CARD_EXP_MAX + card.Int("exp") + gain;
			int level = Math.Min(levelMax, total / CARD_EXP_MAX + 1);
			card["level"] = level;
			card["exp"] = level >= levelMax ? 0 : total % CARD_EXP_MAX;
			card["attack"] = AttackAt(mst, level);
			if (skill > 0) card["assist_skill_lv"] = Math.Min(skillMax, card.Int("assist_skill_lv") + mats.Count(c => MstCard(c.Int("item_id")).Int("assist_skill_id") == skill));
			AddMoney(player, -cost);
			RemoveCards(r.UserId, mats.Select(c => c.Long("card_idx")));
			return Ok("gain_exp", gain, "success_type", 0, "result_card", CardView(card));
		}

		// The base (level max, not in a deck) and the CARD_EVOLUTION materials (owned cards of those item ids, not in a deck) become result_item_id.
		// The client counts every owned card as material: materials held only in decks answer EVOLUTION_IN_DECK.
		[Api]
		private Row evolution_mix(Request r)
		{
			Row card = OwnCard(r, r.Long("base_card_idx"));
			Row evo = Store.Mst("CARD_EVOLUTION").Find(x => x.Int("item_id") == card.Int("item_id"));
			if (evo == null) throw Refuse(Err.EVOLUTION_NO_MORE, "これ以上進化することはできません");
			if (InDeck(r.UserId, card.Long("card_idx"))) throw Refuse(Err.EVOLUTION_IN_DECK, "チームに編成中のカードは進化できません");
			Row mst = MstCard(card.Int("item_id"));
			if (card.Int("level") < mst.Int("level_max")) throw Refuse(Err.PARAM_INVALID, "ベースカードLvが不足しています");
			List<Row> mats = new List<Row>();
			for (int i = 1; i <= 5; i++)
			{
				int itemId = evo.Int("material_item_id" + i), num = evo.Int("material_num" + i);
				if (itemId <= 0) continue;
				List<Row> have = Store.Cards.FindAll(c => c.Str("user_id") == r.UserId && c.Int("item_id") == itemId && c != card && !mats.Contains(c));
				if (have.Count < num) throw Refuse(Err.EVOLUTION_LOW_MATERIAL, "素材が不足しています");
				have.RemoveAll(c => InDeck(r.UserId, c.Long("card_idx")));
				if (have.Count < num) throw Refuse(Err.EVOLUTION_IN_DECK, "チームに編成中のカードは素材にできません");
				mats.AddRange(have.Take(num));
			}
			return Mix(r, card, mats, MixCost(mst.Int("rarity")), evo.Int("result_item_id"), Err.EVOLUTION_LOW_MONEY);
		}

		// The base and one material of CARD_REBIRTH material_item_id1 (neither in a deck) become result_item_id.
		[Api]
		private Row rebirth_mix(Request r)
		{
			Row card = OwnCard(r, r.Long("base_card_idx")), mat = OwnCard(r, r.Long("material_card_idx"));
			Row reb = Store.Mst("CARD_REBIRTH").Find(x => x.Int("item_id") == card.Int("item_id"));
			if (reb == null) throw Refuse(Err.REBIRTH_MAX, "これ以上限界突破することはできません");
			if (mat == card || mat.Int("item_id") != reb.Int("material_item_id1")) throw Refuse(Err.REBIRTH_DIFFERENT_MATERIAL, "このカードは素材にできません");
			if (InDeck(r.UserId, card.Long("card_idx")) || InDeck(r.UserId, mat.Long("card_idx"))) throw Refuse(Err.REBIRTH_IN_DECK, "チームに編成中のカードは使えません");
			int cost = RebirthCost(MstCard(card.Int("item_id")).Int("rarity"), MstCard(mat.Int("item_id")).Int("rarity"), mat.Int("level"));
			return Mix(r, card, new List<Row> { mat }, cost, reb.Int("result_item_id"), Err.REBIRTH_LOW_MONEY);
		}

		// Pays, adds the result card (a new card_idx: the client adds it beside the old ones), then removes base and materials; is_new: not in the album yet.
		private Row Mix(Request r, Row card, List<Row> mats, int cost, int resultItemId, int lowMoney)
		{
			Row player = r.Player;
			if (player.Int("money") < cost) throw Refuse(lowMoney, "強化Ptが不足しています");
			bool isNew = !albumItems(r.UserId).Contains(resultItemId);
			AddMoney(player, -cost);
			Row result = Store.AddCard(r.UserId, resultItemId);
			RemoveCards(r.UserId, mats.Select(c => c.Long("card_idx")).Append(card.Long("card_idx")));
			return Ok("player", PlayerView(r), "is_new", isNew, "result_card", CardView(result));
		}

		// change_deck_list [{deck_idx, card_list [{deck_order, card_idx}]}]; deck_idx becomes the current deck.
		// A deck over the player's deck_cost_max (sum of the cards' master cost) or holding a card twice is refused; nothing is written then.
		[Api]
		private Row deck_set(Request r)
		{
			Row player = r.Player;
			int current = r.Int("deck_idx");
			List<(Row deck, List<object> cards)> changes = new List<(Row, List<object>)>();
			foreach (Row change in r.List("change_deck_list").Cast<Row>())
			{
				int idx = change.Int("deck_idx");
				Row deck = Store.Decks.Find(d => d.Str("user_id") == r.UserId && d.Int("deck_idx") == idx) ?? throw new ApiError(Err.PARAM_INVALID, "デッキがありません (" + idx + ")");
				List<Row> slots = ((List<object>)change["card_list"]).Cast<Row>().OrderBy(x => x.Int("deck_order")).ToList();
				List<object> cards = new List<object>();
				int cost = 0;
				foreach (Row slot in slots)
				{
					Row card = OwnCard(r, slot["card_idx"]);
					if (cards.Exists(x => Convert.ToInt64(x) == card.Long("card_idx"))) throw Refuse(Err.DECK_IN_SAME_CARD, "同じカードを編成することはできません");
					while (cards.Count < slot.Int("deck_order")) cards.Add(0L);
					cards.Add(card.Long("card_idx"));
					cost += MstCard(card.Int("item_id")).Int("cost");
				}
				if (cost > player.Int("deck_cost_max")) throw Refuse(Err.DECK_COST_OVER, "チームのコストが上限を超えています");
				changes.Add((deck, cards));
			}
			if (!Store.Decks.Exists(d => d.Str("user_id") == r.UserId && d.Int("deck_idx") == current)) throw new ApiError(Err.PARAM_INVALID);
			foreach (var (deck, cards) in changes) deck["cards"] = cards;
			player["current_deck_idx"] = current;
			return Ok("deck_list", changes.Select(c => (object)DeckView(c.deck)).ToList());
		}
	}
}
