// Stand-in for the game's PHP server (a game's server: not rebuilt): the asset server's tables. The db_ bundles that the
// code reads as CDb tables are built from the readable rows of tables.json, in CDb's binary layout; other bundles are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// CDb's field types, by the names tables.json gives them.
		static readonly string[] sFieldTypes = { "short", "byte", "string", "int" };
		static readonly Lazy<Dictionary<string, byte[]>> sTables = new Lazy<Dictionary<string, byte[]>>(loadTables);

		// The bytes of an asset bundle: a table of tables.json, else blank.
		public static byte[] Bundle(string name)
		{
			return sTables.Value.TryGetValue(name, out byte[] bytes) ? bytes : Array.Empty<byte>();
		}

		// tables.json: { name: { columns: ["NAME:type" ...], rows: [[label, value ...] ...] } }; a row's label is not stored.
		static Dictionary<string, byte[]> loadTables()
		{
			Dictionary<string, byte[]> tables = new Dictionary<string, byte[]>();
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tables.json")));
			foreach (JsonProperty table in doc.RootElement.EnumerateObject())
			{
				List<int> types = new List<int>();
				foreach (JsonElement c in table.Value.GetProperty("columns").EnumerateArray())
					types.Add(Array.IndexOf(sFieldTypes, c.GetString().Split(':')[1]));
				List<JsonElement> rows = new List<JsonElement>(table.Value.GetProperty("rows").EnumerateArray());
				tables[table.Name] = cdb(types, rows);
			}
			return tables;
		}

		// CDb's layout: columns and rows (int16), a type byte per column, each row's numbers (little-endian), then each
		// row's strings, zero-terminated UTF-8.
		static byte[] cdb(List<int> types, List<JsonElement> rows)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter w = new BinaryWriter(data);
			w.Write((short)types.Count);
			w.Write((short)rows.Count);
			foreach (int t in types) w.Write((byte)t);
			foreach (JsonElement row in rows)
				for (int c = 0; c < types.Count; c++)
				{
					if (types[c] == 0) w.Write((short)row[c + 1].GetInt32());
					else if (types[c] == 1) w.Write((byte)row[c + 1].GetInt32());
					else if (types[c] == 3) w.Write(row[c + 1].GetInt32());
				}
			foreach (JsonElement row in rows)
				for (int c = 0; c < types.Count; c++)
					if (types[c] == 2)
					{
						w.Write(Encoding.UTF8.GetBytes(row[c + 1].GetString()));
						w.Write((byte)0);
					}
			return data.ToArray();
		}
	}
}
