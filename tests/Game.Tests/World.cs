using System;
using System.IO;
using UnityEngine;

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

		// Steps frames until the condition holds; fails after maxFrames.
		public static void Until(Func<bool> condition, int maxFrames = 600)
		{
			Xunit.Assert.True(PlayerLoop.RunUntil(condition, maxFrames), "condition not reached in " + maxFrames + " frames");
		}
	}
}
