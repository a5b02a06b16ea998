// Stand-in for the game's PHP server (a game's server: not rebuilt): host and account calls.
using System;

namespace GameServer
{
	public partial class Server
	{
		// Config.setHostUrl takes these: this server's own loopback URLs.
		[Api(Open = true)]
		private Row host_get_url(Request r)
		{
			return Ok("web_server_url", Url, "asset_server_url", Url + "/bundles");
		}

		[Api(Open = true)]
		private Row account_get_unique_id(Request r)
		{
			return Ok("device_id", Guid.NewGuid().ToString("N"));
		}

		[Api(Open = true)]
		private Row account_create(Request r)
		{
			string deviceId = r.Str("device_id");
			if (Store.Accounts.Exists(x => x.Str("device_id") == deviceId)) throw new ApiError(Err.ACCOUNT_IS_SAME, null, true);
			return Ok("user_id", Store.CreateAccount(deviceId)["user_id"]);
		}

		[Api(Open = true)]
		private Row account_login(Request r)
		{
			string deviceId = r.Str("device_id");
			Row account = Store.Accounts.Find(x => x.Str("device_id") == deviceId) ?? throw new ApiError(Err.ACCOUNT_NOT_EXSITS, null, true);
			string userId = account.Str("user_id");
			Row player = Store.Player(userId) ?? throw new ApiError(Err.USER_NOT_EXIST);
			player["logindate"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return Ok("session_id", Store.NewSession(userId));
		}

		// The takeover code: the user id and this password.
		[Api]
		private Row account_get_password(Request r)
		{
			Row account = Store.Accounts.Find(x => x.Str("user_id") == r.UserId) ?? throw new ApiError(Err.USER_NOT_EXIST);
			return Ok("password", account["password"]);
		}

		// Moves the account to this device; the old device and the old password no longer log in.
		[Api(Open = true)]
		private Row account_move(Request r)
		{
			string userId = r.Str("user_id"), password = r.Str("password"), deviceId = r.Str("device_id");
			Row account = Store.Accounts.Find(x => x.Str("user_id") == userId) ?? throw new ApiError(Err.ACCOUNT_NOT_EXSITS, null, true);
			if (account.Str("password") != password) throw new ApiError(Err.ACCOUNT_INVALID_PASSWORD, null, true);
			if (account.Str("device_id") == deviceId) throw new ApiError(Err.ACCOUNT_IS_SAME, null, true);
			foreach (Row other in Store.Accounts.FindAll(x => x.Str("device_id") == deviceId)) other["device_id"] = "";
			account["device_id"] = deviceId;
			account["password"] = Store.NewPassword();
			return Ok("session_id", Store.NewSession(userId));
		}
	}
}
