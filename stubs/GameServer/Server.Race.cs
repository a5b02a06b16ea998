// Stand-in for the game's PHP server (a game's server: not rebuilt): race list, supporters, race points, start, continue and result.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static partial class Err
	{
		public const int RACE_NO_RACE_LIST = 900, RACE_LACK_RACE_POINT = 901;
		public const int USE_ITEM_LACK_CHARGE_NUM = 1000, USE_ITEM_LACK_TICKET_NUM = 1001, USE_ITEM_RACE_POINT_MAX = 1002;
	}

	public partial class Server
	{
		// MstRace.RACE_TYPE; the server's master RACE rows hold it as race_type (none: normal).
		private const int RACE_NORMAL = 0, RACE_WEEK = 1, RACE_EVENT = 2;
		private const int SUPPORT_POINT_FRIEND = 10, SUPPORT_POINT_OTHER = 5, SUPPORTER_OTHERS_MAX = 10, RACE_MONEY_MAX = 99999999;

		// The races of race_type as UserRace (the player's record in "races"). is_album: the card album's look-up, never an error.
		[Api]
		private Row race_get_list(Request r)
		{
			int type = r.Int("race_type");
			List<object> list = racesOfType(type).Select(x => (object)raceRecord(r.UserId, x, false).Without("user_id", "score")).ToList();
			if (list.Count == 0 && !(r.Has("is_album") && r.Int("is_album") == 1)) throw new ApiError(Err.RACE_NO_RACE_LIST, "開催中のレースがありません", true);
			Row reply = Ok("race_list", list, "week_type", (int)DateTime.Now.DayOfWeek);
			if (type == RACE_EVENT)
			{
				int score = Store.Table("races").Where(x => x.Str("user_id") == r.UserId && racesOfType(RACE_EVENT).Exists(y => y.Int("race_id") == x.Int("race_id"))).Sum(x => x.Int("score"));
				reply["race_info"] = Ok("is_entry", true, "score", score, "next_reward_text", "-", "info_target", "");
			}
			return reply;
		}

		// Friends first, then other players (latest login, newest account first), each a PlayerSimple (with its ace card) and the friend points it brings.
		[Api]
		private Row race_get_supporter_list(Request r)
		{
			List<string> friends = Store.Friends.Where(x => x.Str("user_id") == r.UserId).Select(x => x.Str("friend_id")).ToList();
			IEnumerable<string> others = Store.Players.Where(x => x.Str("user_id") != r.UserId && !friends.Contains(x.Str("user_id")))
				.OrderByDescending(x => x.Long("logindate")).ThenByDescending(x => x.Long("user_id")).Take(SUPPORTER_OTHERS_MAX).Select(x => x.Str("user_id"));
			List<object> list = new List<object>();
			foreach (string id in friends.Concat(others))
			{
				Row s = PlayerSimple(id);
				if (s == null) continue;
				s["add_friend_point"] = raceSupportPoint(r.UserId, id);
				list.Add(s);
			}
			return Ok("supporter_list", list);
		}

		// is_ticket 1: spends a ticket_item, else a charge_race_point_item; race points back to the maximum.
		[Api]
		private Row race_recover_race_point(Request r)
		{
			Row p = r.Player;
			syncRacePoint(r.UserId, p);
			if (p.Int("race_point") >= p.Int("race_point_max")) throw new ApiError(Err.USE_ITEM_RACE_POINT_MAX, "レースポイントは満タンです", true);
			spendRaceItem(p, r.Int("is_ticket") == 1, "charge_race_point_item", true);
			p["race_point"] = p["race_point_max"];
			syncRacePoint(r.UserId, p);
			return Ok("player", p.Without("card_num_max"));
		}

		// Spends the race's race points and makes deck_idx the current deck.
		[Api]
		private Row race_start(Request r)
		{
			Row p = r.Player, mst = raceMst(r.Int("race_id"));
			int deck = r.Int("deck_idx");
			if (!Store.Decks.Exists(x => x.Str("user_id") == r.UserId && x.Int("deck_idx") == deck)) throw new ApiError(Err.PARAM_INVALID, "チームがありません");
			syncRacePoint(r.UserId, p);
			int rest = p.Int("race_point") - mst.Int("race_point");
			if (rest < 0) throw new ApiError(Err.RACE_LACK_RACE_POINT, "レースポイントが足りません", true);
			p["race_point"] = rest;
			p["current_deck_idx"] = deck;
			syncRacePoint(r.UserId, p);
			return Ok("player", p.Without("card_num_max"));
		}

		// is_ticket 1: spends a ticket_item, else a charge_race_retry_item.
		[Api]
		private Row race_continue(Request r)
		{
			Row p = r.Player;
			spendRaceItem(p, r.Int("is_ticket") == 1, "charge_race_retry_item", false);
			return Ok("player", p.Without("card_num_max"));
		}

		// A cleared race: keeps the record (best points, rank count, rewards got, event score), grants rewards, exp, money
		// and the supporter's friend points. new_card_list: item ids of reward cards the player never had (cards, "album").
		[Api]
		private Row race_result(Request r)
		{
			Row p = r.Player, mst = raceMst(r.Int("race_id"));
			int raceId = mst.Int("race_id"), bp = r.Int("clear_battle_point");
			Row rec = raceRecord(r.UserId, mst, true);
			rec["is_clear"] = true;
			rec["clear_battle_point"] = Math.Max(rec.Int("clear_battle_point"), bp);
			List<object> stages = (List<object>)rec["stage_list"], stagePoints = r.Has("stage_clear_battle_point_list") ? r.List("stage_clear_battle_point_list") : new List<object>();
			for (int i = 0; i < stages.Count && i < stagePoints.Count; i++)
			{
				Row s = (Row)stages[i];
				s["clear_battle_point"] = Math.Max(s.Int("clear_battle_point"), Convert.ToInt32(stagePoints[i]));
			}
			int rank = Store.Mst("RACE_RANK").Where(x => x.Int("race_id") == raceId && x.Int("border_battle_point") <= bp).Select(x => x.Int("rank")).DefaultIfEmpty(0).Max();
			rec["clear_num" + rank] = rec.Int("clear_num" + rank) + 1;
			List<object> newCards = new List<object>();
			grantRaceRewards(r, rec, "", "RACE_REWARD", newCards);
			grantRaceRewards(r, rec, "boss_", "RACE_BOSS_REWARD", newCards);
			grantRaceRewards(r, rec, "boss_rare_", "RACE_BOSS_RARE_REWARD", newCards);
			int score = r.Has("get_score") ? r.Int("get_score") : 0;
			if (raceType(mst) == RACE_EVENT) rec["score"] = rec.Int("score") + score;

			p["money"] = (int)Math.Min(RACE_MONEY_MAX, p.Long("money") + Math.Max(0, r.Int("get_money")));
			int exp = p.Int("exp") + Math.Max(0, r.Int("get_exp")), level = p.Int("level");
			int newLevel = Store.Mst("USER_EXPERIENCE").Where(x => x.Int("exp") <= exp).Select(x => x.Int("level")).DefaultIfEmpty(level).Max();
			p["exp"] = exp;
			if (newLevel > level)
			{
				p["level"] = newLevel;
				p["race_point"] = Math.Max(p.Int("race_point"), p.Int("race_point_max"));
			}
			syncRacePoint(r.UserId, p);
			string supporter = r.Has("support_user_id") ? r.Str("support_user_id") : null;
			if (supporter != null && supporter != r.UserId && Store.Player(supporter) != null)
				p["friend_point"] = Math.Min(p.Int("friend_point_max"), p.Int("friend_point") + raceSupportPoint(r.UserId, supporter));
			if (r.Has("deck_idx")) p["current_deck_idx"] = r.Int("deck_idx");
			return Ok("player", p.Without("card_num_max"), "new_card_list", newCards, "get_score", score);
		}

		private List<Row> racesOfType(int type)
		{
			return Store.Mst("RACE").FindAll(x => raceType(x) == type);
		}

		private static int raceType(Row mst)
		{
			return mst.ContainsKey("race_type") ? mst.Int("race_type") : RACE_NORMAL;
		}

		private Row raceMst(int raceId)
		{
			return Store.Mst("RACE").Find(x => x.Int("race_id") == raceId) ?? throw new ApiError(Err.PARAM_INVALID, "レースがありません");
		}

		// The player's record of the race in "races", in UserRace's keys (+ user_id, score); a blank one if none (keep: stored).
		private Row raceRecord(string userId, Row mst, bool keep)
		{
			int raceId = mst.Int("race_id");
			Row rec = Store.Table("races").Find(x => x.Str("user_id") == userId && x.Int("race_id") == raceId);
			if (rec != null) return rec;
			List<object> flags(string table, string key) => Store.Mst(table).Where(x => x.Int("race_id") == raceId).Select(x => (object)Ok("reward_id", x[key], "is_get", false)).ToList();
			rec = Ok("user_id", userId, "race_id", raceId, "clear_battle_point", 0, "is_clear", false, "score", 0, "filename", mst.Str("filename") ?? "",
				"stage_list", Store.Mst("RACE_STAGE").Where(x => x.Int("race_id") == raceId).OrderBy(x => x.Int("stage_idx"))
					.Select(x => (object)Ok("race_id", raceId, "stage_idx", x["stage_idx"], "clear_battle_point", 0)).ToList(),
				"reward_list", flags("RACE_REWARD", "reward_id"), "boss_reward_list", flags("RACE_BOSS_REWARD", "boss_reward_id"),
				"boss_rare_reward_list", flags("RACE_BOSS_RARE_REWARD", "boss_rare_reward_id"));
			for (int i = 0; i <= 5; i++) rec["clear_num" + i] = 0;
			if (keep) Store.Table("races").Add(rec);
			return rec;
		}

		// kind "", "boss_", "boss_rare_": get_<kind>reward_id_list -> the master rows' items; cards that do not fit go to the presents.
		private void grantRaceRewards(Request r, Row rec, string kind, string table, List<object> newCards)
		{
			if (!r.Has("get_" + kind + "reward_id_list")) return;
			foreach (object o in r.List("get_" + kind + "reward_id_list"))
			{
				int id = Convert.ToInt32(o);
				Row reward = Store.Mst(table).Find(x => x.Int("race_id") == rec.Int("race_id") && x.Int(kind + "reward_id") == id);
				if (reward == null) continue;
				Row flag = ((List<object>)rec[kind + "reward_list"]).Cast<Row>().FirstOrDefault(x => x.Int("reward_id") == id);
				if (flag != null) flag["is_get"] = true;
				int itemId = reward.Int("item_id");
				if (itemId == 0) continue;
				bool isNew = presentItemMst(itemId).Int("item_type") == 0 && !Store.Cards.Exists(x => x.Str("user_id") == r.UserId && x.Int("item_id") == itemId)
					&& !Store.Table("album").Exists(x => x.Str("user_id") == r.UserId && x.Int("item_id") == itemId);
				if (!GrantPresentItem(r.UserId, itemId, 1)) AddPresent(r.UserId, itemId, 1, "レース報酬");
				else if (isNew && !newCards.Contains(itemId)) newCards.Add(itemId);
			}
		}

		private int raceSupportPoint(string userId, string supporterId)
		{
			return Store.Friends.Exists(x => x.Str("user_id") == userId && x.Str("friend_id") == supporterId) ? SUPPORT_POINT_FRIEND : SUPPORT_POINT_OTHER;
		}

		// Spends one ticket_item (ticket) or one item of the slot; none: USE_ITEM_LACK_*.
		private static void spendRaceItem(Row p, bool ticket, string slot, bool soft)
		{
			Row item = (Row)p[ticket ? "ticket_item" : slot];
			if (item.Int("num") <= 0)
				throw new ApiError(ticket ? Err.USE_ITEM_LACK_TICKET_NUM : Err.USE_ITEM_LACK_CHARGE_NUM, ticket ? "チケットが足りません" : "回復アイテムが足りません", soft);
			item["num"] = item.Int("num") - 1;
		}

		// One race point comes back each race_point_recovery_def seconds up to the maximum (the clock per player is in
		// "race_point_clock"); race_point_recovery_time: seconds until full.
		private void syncRacePoint(string userId, Row p)
		{
			int max = p.Int("race_point_max"), def = Math.Max(1, p.Int("race_point_recovery_def")), rp = p.Int("race_point");
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Row clock = Store.Table("race_point_clock").Find(x => x.Str("user_id") == userId);
			if (clock == null) Store.Table("race_point_clock").Add(clock = Ok("user_id", userId, "at", now));
			if (rp >= max) clock["at"] = now;
			else
			{
				long ticks = (now - clock.Long("at")) / def;
				rp = (int)Math.Min(max, rp + ticks);
				clock["at"] = rp >= max ? now : clock.Long("at") + ticks * def;
			}
			p["race_point"] = rp;
			p["race_point_recovery_time"] = rp >= max ? 0 : (int)((max - rp) * (long)def - (now - clock.Long("at")));
		}
	}
}
