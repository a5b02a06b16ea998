// Stand-in for the game's PHP server (a game's server: not rebuilt): friends, friend requests and comments.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static partial class Err
	{
		public const int USER_SEARCH_SELF = 301, FRIEND_ALREADY = 400, FRIEND_NOW_REQUESTING = 401, FRIEND_CANCELED = 402;
	}

	// requests: user_id (sender), target_user_id, text, reqdate. comments: comment_idx, user_id (sender), target_user_id, text, comdate.
	public partial class Server
	{
		// The friend handlers' success callbacks check head.err_code themselves: refusals are soft.
		private static ApiError socialRefuse(int code, string msg) { return new ApiError(code, msg, true); }
		private static long socialNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		private Row friendRow(string userId, string friendId)
		{
			return Store.Friends.Find(x => x.Str("user_id") == userId && x.Str("friend_id") == friendId);
		}

		private Row friendRequest(string from, string to)
		{
			return Store.Table("requests").Find(x => x.Str("user_id") == from && x.Str("target_user_id") == to);
		}

		// The target user id of a friend call: an existing player other than the caller.
		private string targetUser(Request r, string key = "target_user_id")
		{
			string id = r.Str(key);
			if (Store.Player(id) == null) throw socialRefuse(Err.USER_NOT_EXIST, "ユーザーが存在しません");
			if (id == r.UserId) throw socialRefuse(Err.USER_SEARCH_SELF, "自分自身は指定できません");
			return id;
		}

		private Row myFriend(Request r)
		{
			return friendRow(r.UserId, targetUser(r)) ?? throw socialRefuse(Err.PARAM_INVALID, "フレンドではありません");
		}

		// A FriendRequest: player (the other side), reqdate, text.
		private Row requestList(Predicate<Row> match, string otherKey)
		{
			List<object> list = new List<object>();
			foreach (Row q in Store.Table("requests").FindAll(match))
			{
				Row p = PlayerSimple(q.Str(otherKey));
				if (p != null) list.Add(Ok("player", p, "reqdate", q["reqdate"], "text", q.Str("text") ?? ""));
			}
			return Ok("request_list", list);
		}

		private void addComment(string from, string to, string text)
		{
			Store.Table("comments").Add(new Row {
				{ "comment_idx", (int)Store.NextId("comments", "comment_idx") }, { "user_id", from }, { "target_user_id", to }, { "text", text }, { "comdate", socialNow() },
			});
		}

		[Api]
		private Row player_get_simple_data(Request r)
		{
			return Ok("player", PlayerSimple(targetUser(r, "user_id")));
		}

		[Api]
		private Row player_set_favorite(Request r)
		{
			myFriend(r)["is_favorite"] = true;
			return Ok();
		}

		[Api]
		private Row player_unset_favorite(Request r)
		{
			myFriend(r)["is_favorite"] = false;
			return Ok();
		}

		// Ends the friendship both ways.
		[Api]
		private Row player_unset_friend(Request r)
		{
			string other = myFriend(r).Str("friend_id");
			Store.Friends.RemoveAll(x => (x.Str("user_id") == r.UserId && x.Str("friend_id") == other) || (x.Str("user_id") == other && x.Str("friend_id") == r.UserId));
			return Ok();
		}

		[Api]
		private Row player_send_friend(Request r)
		{
			string target = targetUser(r);
			if (friendRow(r.UserId, target) != null) throw socialRefuse(Err.FRIEND_ALREADY, "すでにフレンドです");
			if (friendRequest(r.UserId, target) != null || friendRequest(target, r.UserId) != null) throw socialRefuse(Err.FRIEND_NOW_REQUESTING, "すでにフレンド申請中です");
			Store.Table("requests").Add(new Row { { "user_id", r.UserId }, { "target_user_id", target }, { "text", r.Has("text") ? r.Str("text") : "" }, { "reqdate", socialNow() } });
			return Ok();
		}

		// Requests the caller has sent.
		[Api]
		private Row player_get_request_friend_list(Request r)
		{
			return requestList(x => x.Str("user_id") == r.UserId, "target_user_id");
		}

		// Requests sent to the caller.
		[Api]
		private Row player_get_pending_friend_list(Request r)
		{
			return requestList(x => x.Str("target_user_id") == r.UserId, "user_id");
		}

		[Api]
		private Row player_cancel_friend(Request r)
		{
			Row q = friendRequest(r.UserId, targetUser(r)) ?? throw socialRefuse(Err.FRIEND_CANCELED, "申請はすでに取り消されています");
			Store.Table("requests").Remove(q);
			return Ok();
		}

		// Agreeing makes both friends (one row per direction); the greeting goes to the sender as a comment.
		[Api]
		private Row player_agree_friend(Request r)
		{
			string from = targetUser(r);
			Row q = friendRequest(from, r.UserId) ?? throw socialRefuse(Err.FRIEND_CANCELED, "申請はすでに取り消されています");
			Store.Table("requests").Remove(q);
			if (friendRow(r.UserId, from) != null) throw socialRefuse(Err.FRIEND_ALREADY, "すでにフレンドです");
			Store.Friends.Add(new Row { { "user_id", r.UserId }, { "friend_id", from }, { "is_favorite", false } });
			Store.Friends.Add(new Row { { "user_id", from }, { "friend_id", r.UserId }, { "is_favorite", false } });
			if (r.Has("text") && r.Str("text") != "") addComment(r.UserId, from, r.Str("text"));
			return Ok();
		}

		[Api]
		private Row player_reject_friend(Request r)
		{
			Row q = friendRequest(targetUser(r), r.UserId) ?? throw socialRefuse(Err.FRIEND_CANCELED, "申請はすでに取り消されています");
			Store.Table("requests").Remove(q);
			return Ok();
		}

		// Comments sent to the caller, newest first: comment_idx, player, text, comdate.
		[Api]
		private Row player_get_comment_list(Request r)
		{
			List<Row> rows = Store.Table("comments").FindAll(x => x.Str("target_user_id") == r.UserId);
			rows.Sort((a, b) => b.Long("comdate") != a.Long("comdate") ? b.Long("comdate").CompareTo(a.Long("comdate")) : b.Int("comment_idx") - a.Int("comment_idx"));
			List<object> list = new List<object>();
			foreach (Row c in rows)
			{
				Row p = PlayerSimple(c.Str("user_id"));
				if (p != null) list.Add(Ok("comment_idx", c["comment_idx"], "player", p, "text", c["text"], "comdate", c["comdate"]));
			}
			return Ok("comment_list", list);
		}

		// A greeting gives the sender friend points; the reply's player carries them.
		[Api]
		private Row player_send_comment(Request r)
		{
			string target = targetUser(r);
			string text = r.Has("text") ? r.Str("text") : "";
			if (text.Trim() == "") throw socialRefuse(Err.USER_TEXT_BLANK, "メッセージを入力してください");
			addComment(r.UserId, target, text);
			Row player = r.Player;
			player["friend_point"] = Math.Min(player.Int("friend_point") + (int)(GreetFriendPoint * EventRate(5) / 10000), player.Int("friend_point_max"));
			return Ok("player", player.Without("card_num_max"));
		}

		// What FriendInfoGreetPanelCtrl announces: DataFrameCtrl.getEventGetFriendPoint(INFO_SELECTION_TYPE.REQUEST_FRIEND),
		// 3 * rate(GREETING_FRIENDS_POINT_UP) / 10000.
		private const int GreetFriendPoint = 3;
	}
}
