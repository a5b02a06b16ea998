// Stand-in for the game's PHP server (a game's server: not rebuilt): player, cards, decks and friends.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		[Api]
		private Row player_get_data(Request r)
		{
			return Ok("player", r.Player.Without("card_num_max"));
		}

		[Api]
		private Row player_get_card_list(Request r)
		{
			Row player = r.Player;
			List<object> cards = new List<object>();
			foreach (Row c in Store.Cards.FindAll(x => x.Str("user_id") == r.UserId)) cards.Add(c.Without("user_id"));
			return Ok("card_list", cards, "num", cards.Count, "num_max", player["card_num_max"]);
		}

		// deck_idx 255: all decks.
		[Api]
		private Row deck_get(Request r)
		{
			int idx = r.Int("deck_idx");
			List<object> decks = new List<object>();
			foreach (Row d in Store.Decks.FindAll(x => x.Str("user_id") == r.UserId && (idx == 255 || x.Int("deck_idx") == idx))) decks.Add(DeckView(d));
			return Ok("deck_list", decks);
		}

		[Api]
		private Row player_get_friend_list(Request r)
		{
			List<object> list = new List<object>();
			foreach (Row f in Store.Friends.FindAll(x => x.Str("user_id") == r.UserId))
			{
				Row p = PlayerSimple(f.Str("friend_id"));
				if (p == null) continue;
				p["is_favorite"] = f.Bool("is_favorite");
				list.Add(p);
			}
			return Ok("friend_list", list);
		}

		// A Deck: deck_idx, deck_name, card_list [{deck_order, card}].
		public Row DeckView(Row deck)
		{
			List<object> cards = new List<object>();
			List<object> idxs = (List<object>)deck["cards"];
			for (int i = 0; i < idxs.Count; i++)
			{
				Row card = Store.Card(deck.Str("user_id"), System.Convert.ToInt64(idxs[i]));
				if (card != null) cards.Add(Ok("deck_order", i, "card", card.Without("user_id")));
			}
			return Ok("deck_idx", deck["deck_idx"], "deck_name", deck["deck_name"], "card_list", cards);
		}

		// A PlayerSimple: user_id, player_name, level, logindate, ace_card (order 0 of the current deck). Null: no such user.
		public Row PlayerSimple(string userId)
		{
			Row p = Store.Player(userId);
			if (p == null) return null;
			Row view = Ok("user_id", p["user_id"], "player_name", p["player_name"], "level", p["level"], "logindate", p["logindate"]);
			Row deck = Store.Decks.Find(x => x.Str("user_id") == userId && x.Int("deck_idx") == p.Int("current_deck_idx"));
			List<object> cards = deck == null ? null : (List<object>)deck["cards"];
			Row ace = cards == null || cards.Count == 0 ? null : Store.Card(userId, System.Convert.ToInt64(cards[0]));
			view["ace_card"] = ace == null ? Ok("item_id", 0, "level", 1) : ace.Without("user_id", "card_idx");
			return view;
		}
	}
}
