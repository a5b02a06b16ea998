// Stand-in for the Unity player (the host): it loads the first scene, Splash, as the engine would, and steps frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityPlayer
{
	public static class Player
	{
		// The system controllers of the Splash scene's GameCtrl (its systemCtrlList, a scene setting).
		public static readonly string[] SystemCtrlList = {
			"NetworkCtrl", "DataFrameCtrl", "AssetCtrl", "SoundCtrl", "FadeEffectCtrl", "TutorialCtrl",
			"SystemUiCtrl", "NoahCtrl", "SocialCtrl", "InAppPurchaseCtrl", "WebViewCtrl",
		};

		// The game-server stand-in, when the setting WEB_SERVER_URL does not name a server.
		public static GameServer.Server Server { get; private set; }

		// Starts the server stand-in on 127.0.0.1 unless WEB_SERVER_URL is set, and points the setting at it.
		public static void StartServer()
		{
			if (Server != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEB_SERVER_URL"))) return;
			Server = new GameServer.Server();
			Server.Start();
			Environment.SetEnvironmentVariable("WEB_SERVER_URL", Server.Url);
		}

		// The prefabs the code cannot run without, then the Splash scene: a "GameCtrl" object with GameCtrl.
		public static GameCtrl LoadSplash()
		{
			GameObject root = new GameObject("UI Root (2D)");
			GameObject common = new GameObject("UI Root (Common)");
			common.transform.parent = root.transform;
			common.AddComponent<BoxCollider>();	// WebViewCtrl blocks touches under a web page with it
			new GameObject("UI Root (Game)").transform.parent = root.transform;
			Resources.Register("Prefabs/Common/UI Root (2D)", root);
			// The common header's prefab holds the widget collection its Awake scans.
			GameObject header = new GameObject("CommonUiHeader");
			header.SetActive(false);
			header.AddComponent<CommonUiHeaderCtrl>();
			header.AddComponent<WidgetCollectionCtrl>();
			Resources.Register(CommonUiHeaderCtrl.PREFAB_PATH, header);
			// SocialCtrl's prefab holds the social and mail plug-ins beside it.
			GameObject social = new GameObject("SocialCtrl");
			social.SetActive(false);
			social.AddComponent<SocialCtrl>();
			social.AddComponent<SocialNetworkingHelper>();
			social.AddComponent<MailComposeHelper>();
			Resources.Register("Prefabs/System/Ctrl/SocialCtrl", social);

			Application.LoadLevel("Splash");
			PlayerLoop.Step();
			GameObject obj = new GameObject("GameCtrl");
			obj.SetActive(false);
			GameCtrl ctrl = obj.AddComponent<GameCtrl>();
			ctrl.systemCtrlList.AddRange(SystemCtrlList);
			obj.SetActive(true);
			return ctrl;
		}

		// The current phase's class, or "-" while the manager has none (its phase object not built yet).
		public static string PhaseName(BaseManager manager)
		{
			try { return manager.currentPhase ? manager.currentPhase.GetType().Name : "-"; }
			catch (NullReferenceException) { return "-"; }
		}

		public static void Main(string[] args)
		{
			float seconds = 30;
			int at = Array.IndexOf(args, "--seconds");
			if (at >= 0 && at + 1 < args.Length) seconds = float.Parse(args[at + 1]);

			StartServer();
			if (Server != null) Server.Log = Console.WriteLine;
			Application.levelLoaded += name => Console.WriteLine("[scene] " + name);
			GameCtrl game = LoadSplash();

			string phase = null;
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end && !Application.quitRequested)
			{
				PlayerLoop.Step();
				BaseManager manager = game ? game.currentManager : null;
				string now = manager ? manager.GetType().Name + "/" + PhaseName(manager) : "-";
				if (now != phase) Console.WriteLine("[phase] " + now);
				phase = now;
				System.Threading.Thread.Sleep(1000 / Application.targetFrameRate);
			}
			if (Server != null) Server.Dispose();
		}
	}
}
