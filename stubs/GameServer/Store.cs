// Stand-in for the game's PHP server (a game's server: not rebuilt): its in-memory store, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	// A record: the keys the client reads, plus the owner's user_id where it has one.
	public class Row : Dictionary<string, object>
	{
		public int Int(string key) { return Convert.ToInt32(this[key]); }
		public long Long(string key) { return Convert.ToInt64(this[key]); }
		public string Str(string key) { return TryGetValue(key, out object v) && v != null ? v.ToString() : null; }
		public bool Bool(string key) { return Convert.ToBoolean(this[key]); }
		// A copy without the given keys.
		public Row Without(params string[] keys)
		{
			Row r = new Row();
			foreach (var kv in this) if (!keys.Contains(kv.Key)) r[kv.Key] = kv.Value;
			return r;
		}
	}

	public class Store
	{
		// MstData.DATA_TYPE names, in the enum's order (its numbers).
		public static readonly string[] MasterNames = {
			"ITEM", "CARD", "CARD_EVOLUTION", "CARD_REBIRTH", "SKILL_ACE", "SKILL_ASSIST", "RACE", "RACE_RANK", "RACE_REWARD",
			"RACE_BOSS_RARE_REWARD", "RACE_STAGE_BATTLE", "RACE_STAGE_BATTLE_BOSS", "RACE_STAGE", "CHAR", "CHAR_TALK",
			"USER_EXPERIENCE", "USER_COMMENT", "CARD_ALBUM", "RACE_BOSS_REWARD", "ASSET_VERSION", "RACE_BATTLE_BONUS_CORRECT_VALUE", "SOUND",
		};

		// Every top-level array of seed.json: accounts, players, cards, decks, friends, requests, comments, presents, gacha, shop, races ...
		public readonly Dictionary<string, List<Row>> Tables = new Dictionary<string, List<Row>>();
		// Master data by DATA_TYPE name: a list of rows (ASSET_VERSION: {master_version, data}).
		public Row Master = new Row();
		// Template of a new player ("cards": the item ids of its first cards).
		public Row NewPlayer = new Row();
		// session_id -> user_id
		public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();

		public List<Row> Table(string name)
		{
			if (!Tables.TryGetValue(name, out List<Row> t)) Tables[name] = t = new List<Row>();
			return t;
		}
		public List<Row> Accounts => Table("accounts");	// user_id, device_id, password
		public List<Row> Players => Table("players");	// user_id + Player's keys
		public List<Row> Cards => Table("cards");		// user_id + CardBag's keys
		public List<Row> Decks => Table("decks");		// user_id, deck_idx, deck_name, cards: [card_idx by deck_order]
		public List<Row> Friends => Table("friends");	// user_id, friend_id, is_favorite (one row per direction)

		public Row Player(string userId) { return Players.Find(x => x.Str("user_id") == userId); }
		public Row Card(string userId, long cardIdx) { return Cards.Find(x => x.Str("user_id") == userId && x.Long("card_idx") == cardIdx); }

		// The rows of a master table.
		public List<Row> Mst(string name)
		{
			object t = Master[name];
			if (t is Row r) t = r["data"];
			return ((List<object>)t).Cast<Row>().ToList();
		}

		public string MasterHash(int dataType)
		{
			return md5(Server.Pack(Master[MasterNames[dataType]]));
		}

		public string MasterAllHash()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < MasterNames.Length; i++) sb.Append(MasterHash(i));
			return md5(Encoding.ASCII.GetBytes(sb.ToString()));
		}

		private static string md5(byte[] data)
		{
			return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
		}

		// Highest numeric value of the key in the table, plus one.
		public long NextId(string table, string key, long first = 1)
		{
			long max = first - 1;
			foreach (Row r in Table(table)) if (long.TryParse(r.Str(key), out long v) && v > max) max = v;
			return max + 1;
		}

		public string NewSession(string userId)
		{
			string id = Guid.NewGuid().ToString("N");
			Sessions[id] = userId;
			return id;
		}

		public static string NewPassword()
		{
			const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
			char[] c = new char[8];
			for (int i = 0; i < c.Length; i++) c[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
			return new string(c);
		}

		// A new card of the master CARD row item_id, level 1.
		public Row AddCard(string userId, int itemId)
		{
			Row mst = Mst("CARD").Find(x => x.Int("item_id") == itemId) ?? throw new ApiError(Err.PARAM_INVALID, "no card " + itemId);
			Row card = new Row {
				{ "user_id", userId }, { "card_idx", NextId("cards", "card_idx") }, { "item_id", itemId }, { "level", 1 }, { "exp", 0 },
				{ "attack", mst["attack"] }, { "stamina", mst["stamina"] }, { "assist_skill_lv", mst.Int("assist_skill_id") > 0 ? 1 : 0 },
			};
			Cards.Add(card);
			return card;
		}

		// account_create: an account for the device, a new player, its first cards and five decks of them.
		public Row CreateAccount(string deviceId)
		{
			string userId = NextId("accounts", "user_id", 100000001).ToString();
			Row account = new Row { { "user_id", userId }, { "device_id", deviceId }, { "password", NewPassword() } };
			Accounts.Add(account);
			Row player = (Row)copy(NewPlayer.Without("cards"));	// its own item rows, not the template's
			player["user_id"] = userId;
			player["logindate"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Players.Add(player);
			List<object> cards = new List<object>();
			foreach (object itemId in (List<object>)NewPlayer["cards"]) cards.Add(AddCard(userId, Convert.ToInt32(itemId))["card_idx"]);
			for (int i = 0; i < 5; i++) Decks.Add(new Row { { "user_id", userId }, { "deck_idx", i }, { "deck_name", "チーム" + (i + 1) }, { "cards", new List<object>(cards) } });
			return account;
		}

		public static Store Load(string path = null)
		{
			path = path ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
			Store s = new Store();
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				object v = fromJson(p.Value);
				if (p.Name == "master") s.Master = (Row)v;
				else if (p.Name == "new_player") s.NewPlayer = (Row)v;
				else if (v is List<object> list) s.Tables[p.Name] = list.Cast<Row>().ToList();
			}
			return s;
		}

		// The tables kept in a file between starts (accounts, players and the rest; the master data stays the seed's): written
		// whole to a new file that then takes the old one's place, so that a start stopped while writing leaves the last one.
		public void Keep(string file)
		{
			string tmp = file + ".new";
			File.WriteAllText(tmp, JsonSerializer.Serialize(Tables));
			File.Move(tmp, file, true);
		}

		// The tables of a kept file over the seed's.
		public void LoadKept(string file)
		{
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				if (fromJson(p.Value) is List<object> list) Tables[p.Name] = list.Cast<Row>().ToList();
		}

		private static object copy(object v)
		{
			if (v is Row r) { Row c = new Row(); foreach (var kv in r) c[kv.Key] = copy(kv.Value); return c; }
			if (v is List<object> l) return l.Select(copy).ToList();
			return v;
		}

		private static object fromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Row r = new Row();
					foreach (JsonProperty p in e.EnumerateObject()) r[p.Name] = fromJson(p.Value);
					return r;
				case JsonValueKind.Array: return e.EnumerateArray().Select(fromJson).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
