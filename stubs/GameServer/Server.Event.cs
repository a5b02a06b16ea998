// Stand-in for the game's PHP server (a game's server: not rebuilt): serial codes, beginner missions, review, invites, card album, player name and tutorial.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public static partial class Err
	{
		public const int USER_TEXT_NUM_OVER = 303, USER_TEXT_BLANK = 304;
		public const int SERIAL_INVALID = 1900, SERIAL_USED = 1901, SERIAL_TIME_OVER = 1902, SERIAL_RECEIVED = 1903, SERIAL_SERIAL_NOTHING = 1904;
		public const int INVITE_NONE = 2200, INVITE_ALREADY_GET_REWARD = 2202, INVITE_NOT_FOUND = 2203, INVITE_MYSELF = 2205;
	}

	// Seed: serials (serial_code, item_id, num, filename, limitdate, used_by), achievements (PlayerBegginerAchievement's keys + item_id, num),
	// album_rewards (collection_num, item_id, num), invite (invite_id, filename, caution_text, invite_caption, invite_text, item_id, num).
	// State: flags (user_id, flag), album (user_id, item_id: the cards a user has had), invites (user_id, inviter_id).
	public partial class Server
	{
		public const int PlayerNameMax = 10;

		private bool hasFlag(string userId, string flag)
		{
			return Store.Table("flags").Exists(x => x.Str("user_id") == userId && x.Str("flag") == flag);
		}

		private void setFlag(string userId, string flag)
		{
			if (!hasFlag(userId, flag)) Store.Table("flags").Add(new Row { { "user_id", userId }, { "flag", flag } });
		}

		// Sends the reward row's item_id x num to the presents; returns its shown name.
		private string giveReward(string userId, Row reward, string description)
		{
			return AddPresent(userId, reward.Int("item_id"), reward.Int("num"), description).Str("present_name");
		}

		private static Row rewardSent(string caption, string name)
		{
			return Ok("result_caption", caption, "result_message", name + "をプレゼントBOXに送りました");
		}

		private static bool serialExpired(Row r) { return r.Long("limitdate") > 0 && r.Long("limitdate") < socialNow(); }

		// ---- J20 serial codes, beginner missions, review

		[Api]
		private Row event_get_serial_data(Request r)
		{
			List<object> files = Store.Table("serials").Where(x => !serialExpired(x) && x.Str("filename") != null).Select(x => (object)x.Str("filename")).Distinct().ToList();
			if (files.Count == 0) throw socialRefuse(Err.SERIAL_SERIAL_NOTHING, "現在シリアルコードのキャンペーンはありません");
			return Ok("filename_list", files);
		}

		// A serial code gives its reward once.
		[Api]
		private Row event_input_serial(Request r)
		{
			string code = r.Str("serial_code").Trim();
			List<Row> serials = Store.Table("serials");
			if (serials.TrueForAll(serialExpired)) throw socialRefuse(Err.SERIAL_SERIAL_NOTHING, "現在シリアルコードのキャンペーンはありません");
			Row s = serials.Find(x => string.Equals(x.Str("serial_code"), code, StringComparison.OrdinalIgnoreCase)) ?? throw socialRefuse(Err.SERIAL_INVALID, "シリアルコードが正しくありません");
			if (s.Str("used_by") == r.UserId) throw socialRefuse(Err.SERIAL_RECEIVED, "このシリアルコードの報酬は受け取り済みです");
			if (s.Str("used_by") != null) throw socialRefuse(Err.SERIAL_USED, "このシリアルコードはすでに使用されています");
			if (serialExpired(s)) throw socialRefuse(Err.SERIAL_TIME_OVER, "このシリアルコードの有効期限は切れています");
			s["used_by"] = r.UserId;
			return rewardSent("シリアルコード入力完了", giveReward(r.UserId, s, "シリアルコード報酬"));
		}

		// A mission is clear by the store's state (PlayerBegginerAchievement.SCENE_TYPE); NONE: all the others received.
		private bool achievementClear(string userId, Row a)
		{
			List<Row> cards = Store.Cards.FindAll(x => x.Str("user_id") == userId);
			switch (a.Int("scene_type"))
			{
				case 0: return Store.Table("achievements").TrueForAll(x => x == a || hasFlag(userId, "achievement:" + x["achievement_id"]));
				case 1: return cards.Exists(c => c.Int("level") > 1);
				case 2:
				case 3:
					List<Row> mst = Store.Mst(a.Int("scene_type") == 2 ? "CARD_EVOLUTION" : "CARD_REBIRTH");
					return cards.Exists(c => mst.Exists(m => m.Int("result_item_id") == c.Int("item_id")));
				case 6: return Store.Friends.Exists(x => x.Str("user_id") == userId);
				case 7: return Store.Table("flags").Exists(x => x.Str("user_id") == userId && x.Str("flag").StartsWith("album:"));
				case 9: return hasFlag(userId, "review");
				default: return false;
			}
		}

		[Api]
		private Row player_beginner_achievement_list_get(Request r)
		{
			List<object> list = new List<object>();
			foreach (Row a in Store.Table("achievements"))
			{
				Row v = a.Without("item_id", "num");
				v["is_clear"] = achievementClear(r.UserId, a);
				v["is_receive"] = hasFlag(r.UserId, "achievement:" + a["achievement_id"]);
				list.Add(v);
			}
			return Ok("achievement_list", list);
		}

		[Api]
		private Row player_beginner_achievement_get_reward(Request r)
		{
			int id = r.Int("achievement_id");
			Row a = Store.Table("achievements").Find(x => x.Int("achievement_id") == id) ?? throw new ApiError(Err.PARAM_INVALID);
			string flag = "achievement:" + id;
			if (!achievementClear(r.UserId, a) || hasFlag(r.UserId, flag)) throw new ApiError(Err.PARAM_INVALID, "受け取れる報酬がありません");
			setFlag(r.UserId, flag);
			return rewardSent("報酬獲得", giveReward(r.UserId, a, "初心者ミッション報酬"));
		}

		[Api]
		private Row player_review_write(Request r)
		{
			setFlag(r.UserId, "review");
			return Ok();
		}

		// ---- J21 invites

		// A user's invite code: the user id in base 36.
		public static string InviteCode(string userId)
		{
			const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			string s = "";
			for (long n = long.Parse(userId); n > 0; n /= 36) s = digits[(int)(n % 36)] + s;
			return s;
		}

		private Row inviteEvent(Request r, bool checkId)
		{
			Row e = Store.Table("invite").FirstOrDefault();
			if (e == null || (checkId && e.Int("invite_id") != r.Int("invite_id"))) throw socialRefuse(Err.INVITE_NONE, "現在招待キャンペーンはありません");
			return e;
		}

		// invite_text holds {0} for the code; event_invite_success_list: the players who entered the caller's code.
		[Api]
		private Row event_get_invite_data(Request r)
		{
			Row e = inviteEvent(r, false);
			string code = InviteCode(r.UserId);
			List<object> invited = Store.Table("invites").FindAll(x => x.Str("inviter_id") == r.UserId).Select(x => (object)PlayerSimple(x.Str("user_id"))).Where(x => x != null).ToList();
			return Ok("invite_id", e["invite_id"], "invite_code", code, "invite_num", invited.Count, "filename", e["filename"], "caution_text", e["caution_text"],
				"invite_caption", e["invite_caption"], "invite_text", string.Format(e.Str("invite_text"), code), "event_invite_success_list", invited);
		}

		// Another player's code, once: both get the reward.
		[Api]
		private Row event_input_invite(Request r)
		{
			Row e = inviteEvent(r, true);
			string code = r.Str("invite_code").Trim().ToUpperInvariant();
			if (code == InviteCode(r.UserId)) throw socialRefuse(Err.INVITE_MYSELF, "自分の招待IDは入力できません");
			if (Store.Table("invites").Exists(x => x.Str("user_id") == r.UserId)) throw socialRefuse(Err.INVITE_ALREADY_GET_REWARD, "招待報酬はすでに受け取っています");
			Row inviter = Store.Players.Find(p => InviteCode(p.Str("user_id")) == code) ?? throw socialRefuse(Err.INVITE_NOT_FOUND, "招待IDが見つかりません");
			Store.Table("invites").Add(new Row { { "user_id", r.UserId }, { "inviter_id", inviter.Str("user_id") } });
			giveReward(inviter.Str("user_id"), e, "招待報酬");
			return rewardSent("招待完了", giveReward(r.UserId, e, "招待報酬"));
		}

		[Api]
		private Row event_send_invite(Request r)
		{
			inviteEvent(r, true);
			return Ok("result_message", "招待を送信しました");
		}

		// ---- J22 card album

		// The CARD_ALBUM item ids the user has had (the album table, topped up with the cards held now).
		private List<int> albumItems(string userId)
		{
			List<Row> album = Store.Table("album");
			foreach (Row c in Store.Cards.FindAll(x => x.Str("user_id") == userId))
				if (!album.Exists(x => x.Str("user_id") == userId && x.Int("item_id") == c.Int("item_id"))) album.Add(new Row { { "user_id", userId }, { "item_id", c.Int("item_id") } });
			HashSet<int> had = new HashSet<int>(album.FindAll(x => x.Str("user_id") == userId).Select(x => x.Int("item_id")));
			return Store.Mst("CARD_ALBUM").Select(x => x.Int("item_id")).Where(had.Contains).ToList();
		}

		private List<Row> albumRewardsLeft(string userId)
		{
			return Store.Table("album_rewards").FindAll(x => !hasFlag(userId, "album:" + x["collection_num"])).OrderBy(x => x.Int("collection_num")).ToList();
		}

		// achievement_collection_num: the collection count of the next reward not yet received (0: none left).
		[Api]
		private Row player_get_album_list(Request r)
		{
			List<int> items = albumItems(r.UserId);
			Row next = albumRewardsLeft(r.UserId).FirstOrDefault();
			return Ok("card_album_list", items.Select(i => (object)Ok("item_id", i)).ToList(), "collection_num", items.Count,
				"collection_num_max", Store.Mst("CARD_ALBUM").Count, "achievement_collection_num", next == null ? 0 : next.Int("collection_num"));
		}

		// Each album reward reached is received once.
		[Api]
		private Row player_receive_album_achievement(Request r)
		{
			int count = albumItems(r.UserId).Count;
			List<Row> due = albumRewardsLeft(r.UserId).FindAll(x => x.Int("collection_num") <= count);
			if (due.Count == 0) throw new ApiError(Err.PARAM_INVALID, "受け取れる図鑑報酬がありません");
			foreach (Row d in due) setFlag(r.UserId, "album:" + d["collection_num"]);
			return rewardSent("図鑑報酬獲得", string.Join("、", due.Select(d => giveReward(r.UserId, d, "図鑑報酬"))));
		}

		// ---- J24 player name and tutorial (player_get_data's player carries both)

		[Api]
		private Row player_set_player_name(Request r)
		{
			string name = r.Has("player_name") ? r.Str("player_name").Trim() : "";
			if (name == "") throw socialRefuse(Err.USER_TEXT_BLANK, "名前を入力してください");
			if (name.Length > PlayerNameMax) throw socialRefuse(Err.USER_TEXT_NUM_OVER, "名前は" + PlayerNameMax + "文字以内で入力してください");
			Row p = r.Player;
			p["player_name"] = name;
			return Ok("player", p.Without("card_num_max"));
		}

		[Api]
		private Row player_tutorial_update(Request r)
		{
			r.Player["tutorial_idx"] = r.Int("tutorial_idx");
			return Ok();
		}

		[Api]
		private Row player_tutorial_finish(Request r)
		{
			r.Player["is_tutorial_finish"] = true;
			return Ok();
		}
	}
}
