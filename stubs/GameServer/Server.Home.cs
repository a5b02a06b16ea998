// Stand-in for the game's PHP server (a game's server: not rebuilt): home info (news, race banners, login bonus) and presents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static partial class Err
	{
		public const int USE_ITEM_CARD_BAG_MAX = 1003;
	}

	public partial class Server
	{
		private const int LOGIN_BONUS_ITEM_ID = 2003, PRESENT_DAYS = 30, PRESENT_LIST_MAX = 100, EXPAND_BAG_NUM = 5;

		// Player, news, the main / event / daily race banners, the day's first login bonus (sent to the presents), the beginner
		// missions cleared and not received: in the tutorial, each mission not received, as the tutorial goes on to show them
		// (HomePhase shows its beginner button only for a count above 0, and TUTORIAL94 asks for a tap on it).
		[Api]
		private Row player_get_home_info(Request r)
		{
			Row p = r.Player;
			syncRacePoint(r.UserId, p);
			List<object> bonus = new List<object>();
			bool first = false, tutorial = r.Has("is_tutorial");
			if (!tutorial)
			{
				string today = DateTime.UtcNow.ToString("yyyyMMdd");
				Row seen = Store.Table("login_bonus").Find(x => x.Str("user_id") == r.UserId);
				if (seen == null) Store.Table("login_bonus").Add(seen = Ok("user_id", r.UserId, "day", ""));
				first = seen.Str("day") != today;
				if (first)
				{
					seen["day"] = today;
					Row present = AddPresent(r.UserId, LOGIN_BONUS_ITEM_ID, 1, "ログインボーナス");
					bonus.Add(Ok("result_caption", "ログインボーナス", "result_message", "ログインボーナスをプレゼントに送りました",
						"bonus_reward_list", new List<object> { Ok("title", present["present_name"], "filename_s", present["filename"]) }));
				}
			}
			return Ok("player", p.Without("card_num_max"), "news_list", homeNews(r.UserId, p),
				"main_race_info", recentRace(r.UserId, RACE_NORMAL), "event_race_info", recentRace(r.UserId, RACE_EVENT), "daily_race_info", recentRace(r.UserId, RACE_WEEK),
				"bonus_list", bonus, "is_notice", first,
				"beginner_clear_num", Store.Table("achievements").Count(a => (tutorial || achievementClear(r.UserId, a)) && !hasFlag(r.UserId, "achievement:" + a["achievement_id"])));
		}

		[Api]
		private Row player_get_present_list(Request r)
		{
			return Ok("present_list", presentsOf(r.UserId).Select(x => (object)x.Without("user_id")).ToList());
		}

		// present_ids: the present_idx strings to receive (one, or the whole list). Cards that do not fit stay in the list.
		[Api]
		private Row player_recieve_present(Request r)
		{
			HashSet<string> ids = new HashSet<string>(r.List("present_ids").Select(x => x.ToString()));
			List<Row> list = presentsOf(r.UserId).FindAll(x => ids.Contains(x.Str("present_idx")));
			if (list.Count == 0) throw new ApiError(Err.PARAM_INVALID, "受け取れるプレゼントがありません", true);
			int got = 0;
			foreach (Row present in list)
			{
				if (!GrantPresentItem(r.UserId, present.Int("item_id"), present.Int("num"))) continue;
				Store.Table("presents").Remove(present);
				got++;
			}
			if (got == 0) throw new ApiError(Err.USE_ITEM_CARD_BAG_MAX, "カードの所持数が上限に達しています", true);
			return Ok("result_caption", "プレゼント受け取り", "result_message", got + "件のプレゼントを受け取りました" +
				(got < list.Count ? "\nカードの所持数が上限のため受け取れないプレゼントがあります" : ""));
		}

		// A new present of the item for the player (kept PRESENT_DAYS days).
		public Row AddPresent(string userId, int itemId, int num, string description)
		{
			Row item = presentItemMst(itemId);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Row present = Ok("user_id", userId, "present_idx", Store.NextId("presents", "present_idx").ToString(), "present_type", item.Int("item_type") == 0 ? 0 : 1,
				"item_id", itemId, "num", num, "present_name", item.Str("item_name") + (num > 1 ? " x" + num : ""), "description", description,
				"filename", item["filename"], "regdate", now, "limitdate", now + PRESENT_DAYS * 86400L);
			Store.Table("presents").Add(present);
			return present;
		}

		// Gives the item: cards into the card list, race point / retry / ticket items into the player's slots, bag expansions
		// to card_num_max, anything else into the "items" table. False: the cards do not fit in the card list.
		public bool GrantPresentItem(string userId, int itemId, int num)
		{
			Row p = Store.Player(userId) ?? throw new ApiError(Err.USER_NOT_EXIST);
			switch (presentItemMst(itemId).Int("item_type"))
			{
				case 0:
					if (Store.Cards.Count(x => x.Str("user_id") == userId) + num > p.Int("card_num_max")) return false;
					for (int i = 0; i < num; i++) Store.AddCard(userId, itemId);
					return true;
				case 4:
					p["card_num_max"] = p.Int("card_num_max") + EXPAND_BAG_NUM * num;
					return true;
			}
			foreach (string slot in new[] { "charge_race_point_item", "charge_race_retry_item", "ticket_item" })
			{
				if (p[slot] is Row s && s.Int("item_id") == itemId) { s["num"] = s.Int("num") + num; return true; }
			}
			Row held = Store.Table("items").Find(x => x.Str("user_id") == userId && x.Int("item_id") == itemId);
			if (held == null) Store.Table("items").Add(Ok("user_id", userId, "item_id", itemId, "num", num));
			else held["num"] = held.Int("num") + num;
			return true;
		}

		private Row presentItemMst(int itemId)
		{
			return Store.Mst("ITEM").Find(x => x.Int("item_id") == itemId) ?? throw new ApiError(Err.PARAM_INVALID, "no item " + itemId);
		}

		// The player's presents still in time, newest first.
		private List<Row> presentsOf(string userId)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return Store.Table("presents").Where(x => x.Str("user_id") == userId && x.Long("limitdate") > now)
				.OrderByDescending(x => x.Long("regdate")).ThenByDescending(x => x.Long("present_idx")).Take(PRESENT_LIST_MAX).ToList();
		}

		// News (News.NEWS_TYPE): free gacha, presents, comments, friend requests, album rewards due.
		private List<object> homeNews(string userId, Row p)
		{
			List<object> news = new List<object>();
			void add(int type, int count, string text, string file)
			{
				if (count > 0) news.Add(Ok("order_idx", news.Count, "news_type", type, "filename", file, "text", text, "count_text", type == 0 ? "" : "(" + count + "件)"));
			}
			add(0, p.Bool("is_play_free_gacha") ? 1 : 0, "無料ガチャが引けます", "news_gacha");
			add(1, presentsOf(userId).Count, "プレゼントが届いています", "news_present");
			add(2, Store.Table("comments").Count(x => (x.Str("target_user_id") ?? x.Str("user_id")) == userId), "コメントが届いています", "news_comment");
			add(3, Store.Table("requests").Count(x => (x.Str("target_user_id") ?? x.Str("user_id")) == userId), "フレンド申請が届いています", "news_friend");
			int album = albumItems(userId).Count;
			add(4, albumRewardsLeft(userId).Count(x => x.Int("collection_num") <= album), "図鑑報酬が受け取れます", "news_album");
			return news;
		}

		// A home race banner (RecentRaceInfo): the first race of the type not yet cleared, else the last; race_id -1: none.
		private Row recentRace(string userId, int type)
		{
			List<Row> races = racesOfType(type).OrderBy(x => x.Int("race_id")).ToList();
			Row mst = races.FirstOrDefault(x => !Store.Table("races").Exists(y => y.Str("user_id") == userId && y.Int("race_id") == x.Int("race_id"))) ?? races.LastOrDefault();
			return mst == null ? Ok("race_id", -1, "race_info", "", "race_point", "")
				: Ok("race_id", mst["race_id"], "race_info", mst["race_name"], "race_point", mst.Int("race_point").ToString());
		}
	}
}
