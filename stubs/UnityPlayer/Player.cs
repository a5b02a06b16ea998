// Stand-in for the Unity player (the host): it loads the first scene, Splash, as the engine would, and steps frames.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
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
			RegisterPrefabs();
			RegisterHeader();
			RegisterFooter();
			RegisterDialogs();
			RegisterPhaseParts();
			RegisterMenus();
			RegisterTutorial();
			RegisterEffects();
			Input.touchScreen = readTaps;
			Application.LoadLevel("Splash");
			PlayerLoop.Step();
			GameObject obj = new GameObject("GameCtrl");
			obj.SetActive(false);
			GameCtrl ctrl = obj.AddComponent<GameCtrl>();
			ctrl.systemCtrlList.AddRange(SystemCtrlList);
			obj.SetActive(true);
			return ctrl;
		}

		// The prefab content that the code looks up, gets or binds; no art. Each prefab is built inactive so that nothing wakes.
		static void RegisterPrefabs()
		{
			GameObject root = new GameObject("UI Root (2D)");
			root.transform.localScale = Vector3.one * (2f / Screen.height);	// as NGUI's UIRoot: the screen's pixels in the camera's view
			Child(root, "UI Root (Common)", typeof(BoxCollider));	// WebViewCtrl blocks touches under a web page with it
			Child(root, "UI Root (Game)");
			// The UI camera (UICamera.currentCamera; RacePhase looks it up by name): orthographic, the screen's height 2 units.
			Camera camera = Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			Resources.Register("Prefabs/Common/UI Root (2D)", root);
			// SocialCtrl's prefab holds the social and mail plug-ins beside it.
			Resources.Register("Prefabs/System/Ctrl/SocialCtrl", Prefab("SocialCtrl", typeof(SocialCtrl), typeof(SocialNetworkingHelper), typeof(MailComposeHelper)));
			// The Title phase: the widgets TitlePhase looks up and the screen that takes the first tap.
			GameObject title = Prefab("TitlePhase", typeof(TitlePhase), typeof(WidgetCollectionCtrl));
			Child(title, "slider_download", typeof(UISlider));
			Child(title, "sprite_cover", typeof(UISprite));
			Child(title, "sprite_start", typeof(UISprite));
			Child(title, "label_message", typeof(UILabel));
			Child(title, "label_download_progress", typeof(UILabel));
			Child(title, "label_warning", typeof(UILabel));
			Button(title, "bt_tap_screen", "tapScreen");
			Resources.Register("Prefabs/Title/TitlePhase", title);
		}

		static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		// A button: its collider and its CtrlObject with the event it sends.
		static CtrlObject Button(GameObject parent, string name, string strVal, CtrlObject.CALLBACK_TYPE to = CtrlObject.CALLBACK_TYPE.PHASE)
		{
			GameObject go = Child(parent, name, typeof(BoxCollider), typeof(CtrlObject));
			CtrlObject ctrl = go.GetComponent<CtrlObject>();
			ctrl.strVal = strVal ?? string.Empty;
			ctrl.callbackType = to;
			return ctrl;
		}

		// The touch screen's stand-in: the taps typed or sent, clicked in the frame's input step; the name of the last object
		// a tap clicked (null: no such button).
		static readonly ConcurrentQueue<string> sTaps = new ConcurrentQueue<string>();
		public static string LastClicked { get; private set; }

		public static void Tap(string name) { sTaps.Enqueue(name); }

		static void readTaps()
		{
			while (sTaps.TryDequeue(out string tap))
			{
				int eq = tap.IndexOf('=');
				if (eq > 0)
				{
					TypeInto(tap.Substring(0, eq), tap.Substring(eq + 1));
					continue;
				}
				GameObject clicked = Click(tap);
				LastClicked = clicked ? clicked.name : null;
				Console.WriteLine("[tap] " + tap + ": " + (LastClicked != null ? "clicked " + LastClicked : "no such button"));
			}
		}

		// The device keyboard: it opens on the active UIInput whose object has this name, the text typed replaces the field's,
		// and its Done submits; all as the field's OnInput characters.
		static void TypeInto(string name, string text)
		{
			foreach (UIInput input in UnityEngine.Object.FindObjectsOfType(typeof(UIInput)))
			{
				if (input.name != name) continue;
				input.gameObject.SendMessage("OnInput", new string('\b', input.text.Length) + text + "\n", SendMessageOptions.DontRequireReceiver);
				LastClicked = input.name;
				Console.WriteLine("[type] " + name + ": typed " + text);
				return;
			}
			LastClicked = null;
			Console.WriteLine("[type] " + name + ": no such text field");
		}

		// Clicks the active button that this name names (its object's name, or its CtrlObject's strVal), as NGUI's camera
		// would: OnClick to its object; else the link of that name on a shown web page. Returns the object clicked, or null.
		static GameObject Click(string name)
		{
			foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
			{
				CtrlObject ctrl = button as CtrlObject;
				Collider hit = button.collider;
				if ((button.name != name && (ctrl == null || ctrl.strVal != name)) || (hit != null && !hit.enabled)) continue;
				button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				return button.gameObject;
			}
			// No button: a shown web page takes the tap as the link of that name.
			foreach (WebViewObject page in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
			{
				if (!page.visibility) continue;
				page.ClickLink(name);
				return page.gameObject;
			}
			return null;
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

			// Each line typed names a button to click, or (name=text) types the text into a text field.
			new Thread(() => { string line; while ((line = Console.ReadLine()) != null) Tap(line.Trim()); }) { IsBackground = true }.Start();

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
