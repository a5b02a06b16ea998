using System;
using System.IO;
using UnityEngine;

[assembly: Game.Tests.FromSeed]

namespace Game.Tests
{
	// One static world for every test: local files in a temp folder, the server stand-in in-process,
	// and an emptied scene at each test's start.
	public static class World
	{
		static World()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			Environment.SetEnvironmentVariable("WEB_SERVER_URL", null);
			UnityPlayer.Player.StartServer();
		}

		public static GameServer.Server Server { get { return UnityPlayer.Player.Server; } }

		public static void Empty()
		{
			PlayerLoop.Reset();
		}

		// An emptied scene, then the start as the program makes it: Splash, on to the Title scene.
		public static GameCtrl Boot()
		{
			Empty();
			GameCtrl game = UnityPlayer.Player.LoadSplash();
			Until(() => game.currentManager is TitleManager && game.currentManager.currentPhase is TitlePhase);
			return game;
		}

		// Boot, then what TitlePhase's steps do (its screen is prefab content that is not here): server host, login with
		// the device id, master data downloaded and read, then the player's data into DataFrameCtrl.
		public static GameCtrl Login(string deviceId = "seed-device-1")
		{
			GameCtrl game = Boot();
			NetworkCtrl net = NetworkCtrl.Instance;
			DataFrameCtrl data = DataFrameCtrl.Instance;
			RequestAPItoMSGP host = (RequestAPItoMSGP)Call(net.host_get_url);
			Config.setHostUrl(host.response["web_server_url"].ToString(), host.response["asset_server_url"].ToString());
			data.setDeviceId(deviceId);
			RequestAPItoMSGP login = (RequestAPItoMSGP)Call(cb => net.account_login(deviceId, cb));
			Xunit.Assert.Equal(Head.ERROR_CODE.NONE, login.head.err_code);
			NetworkCtrl.sessionId = login.response["session_id"].ToString();
			RequestAPItoMSGP all = (RequestAPItoMSGP)Call(net.master_data_all_hash_get);
			data.localData.masterDataManageHash = all.response["hash"].ToString();
			data.startDownloadMstData();
			Until(() => !data.isExec);
			data.startReadMstData();
			Until(() => !data.isExec);
			data.startRequestPlayerData();
			data.startRequestGetCardList();
			data.startRequestDeckData();
			data.startRequestGetFriendList();
			Until(() => !net.isRequestApi());
			return game;
		}

		// Steps frames until the condition holds; fails after maxFrames.
		public static void Until(Func<bool> condition, int maxFrames = 600)
		{
			Xunit.Assert.True(PlayerLoop.RunUntil(() => { try { return condition(); } catch (NullReferenceException) { return false; } }, maxFrames),
				"condition not reached in " + maxFrames + " frames");
		}

		// Sends a NetworkCtrl request and steps frames until its handler has run; returns what the handler got.
		public static RequestBase Call(Action<RequestBase.requestDelegat> request)
		{
			RequestBase got = null;
			request(r => got = r);
			Until(() => got != null);
			return got;
		}
	}
}

namespace Game.Tests
{
	// Before each test: the server stand-in back to its seed data, so no test sees another's writes.
	[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class | System.AttributeTargets.Method)]
	public class FromSeedAttribute : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void Before(System.Reflection.MethodInfo methodUnderTest)
		{
			World.Server.Reset();
		}
	}
}
