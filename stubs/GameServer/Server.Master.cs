// Stand-in for the game's PHP server (a game's server: not rebuilt): master-data calls.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// The hash of all tables: the client sends it back as master_data_version.
		[Api(Open = true)]
		private Row master_data_all_hash_get(Request r)
		{
			return Ok("hash", Store.MasterAllHash());
		}

		[Api(Open = true)]
		private Row master_data_hash_get(Request r)
		{
			List<object> list = new List<object>();
			for (int i = 0; i < Store.MasterNames.Length; i++) list.Add(Ok("data_type", i, "hash", Store.MasterHash(i)));
			return Ok("hash_list", list);
		}

		// The client saves this whole reply (encrypted) and reads "hash" and "data" back from it.
		[Api(Open = true)]
		private Row master_data_get(Request r)
		{
			int type = r.Int("data_type");
			if (type < 0 || type >= Store.MasterNames.Length) throw new ApiError(Err.PARAM_INVALID);
			return Ok("data_type", type, "hash", Store.MasterHash(type), "data", Store.Master[Store.MasterNames[type]]);
		}
	}
}
