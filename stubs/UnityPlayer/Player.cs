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

		// Starts the server stand-in on 127.0.0.1 unless WEB_SERVER_URL is set, and points the setting at it. The setting
		// GAME_SERVER_STORE names a folder that keeps its store between starts (a second start on the device finds its account).
		public static void StartServer()
		{
			if (Server != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEB_SERVER_URL"))) return;
			Server = new GameServer.Server();
			string keep = Environment.GetEnvironmentVariable("GAME_SERVER_STORE");
			if (!string.IsNullOrEmpty(keep)) Server.KeepIn(keep);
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
			RegisterCards();
			RegisterMenus();
			RegisterTutorial();
			RegisterEffects();
			RegisterRace();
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
			Child(root, "UI Root (Common)", typeof(BoxCollider));	// WebViewCtrl blocks touches under a web page with it
			Child(root, "UI Root (Game)");
			// The UI camera (UICamera.currentCamera; RacePhase looks it up by name): orthographic, the screen's height 2 units.
			Camera camera = Child(root, "Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			// As NGUI's UIRoot: the screen's pixels in the camera's view (scaled once its children are in: they keep scale 1, the
			// pixels of the screen, as in the prefab).
			root.transform.localScale = Vector3.one * (2f / Screen.height);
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

		// A line name=text types into a text field (or sets a slider), name:hold holds a button down, name:flick left (or
		// right) flicks, any other names a button to tap. While a finger holds a button, the lines after it wait for its release.
		static void readTaps()
		{
			if (sHeld != null && !Release()) return;
			while (sTaps.TryDequeue(out string tap))
			{
				int eq = tap.IndexOf('=');
				if (eq > 0)
				{
					TypeInto(tap.Substring(0, eq), tap.Substring(eq + 1));
					continue;
				}
				int gt = tap.IndexOf('>');
				if (gt > 0)
				{
					Drag(tap.Substring(0, gt), tap.Substring(gt + 1));
					continue;
				}
				int flick = tap.IndexOf(FLICK);
				if (flick > 0)
				{
					Flick(tap.Substring(0, flick), tap.Substring(flick + FLICK.Length));
					continue;
				}
				if (tap.EndsWith(HOLD))
				{
					if (Hold(tap.Substring(0, tap.Length - HOLD.Length))) return;
					continue;
				}
				GameObject clicked = Click(tap);
				LastClicked = clicked ? clicked.name : null;
				Console.WriteLine("[tap] " + tap + ": " + (LastClicked != null ? "clicked " + LastClicked : "no such button"));
			}
		}

		// The device keyboard: it opens on the UIInput whose object has this name where a player could touch it, the text typed
		// replaces the field's, and its Done submits; all as the field's OnInput characters. On a slider of that name, the
		// value (0 to 1) is set as a drag would.
		static void TypeInto(string name, string text)
		{
			foreach (UIInput input in UnityEngine.Object.FindObjectsOfType(typeof(UIInput)))
			{
				if (!Names(input.gameObject, name) || !Touchable(input.gameObject)) continue;
				input.gameObject.SendMessage("OnInput", new string('\b', input.text.Length) + text + "\n", SendMessageOptions.DontRequireReceiver);
				LastClicked = input.name;
				Console.WriteLine("[type] " + name + ": typed " + text);
				return;
			}
			foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType(typeof(UISlider)))
			{
				if (!Names(slider.gameObject, name) || !Touchable(slider.gameObject)) continue;
				Slide(slider, name, text);
				return;
			}
			LastClicked = null;
			Console.WriteLine("[type] " + name + ": no such text field");
		}

		// A drag as the touch screen and the physics give it: a press on the button `from` (where a player could touch it), the
		// trigger of `to`'s collider (when enabled) on the dragged object as it passes over it, the release there.
		static void Drag(string from, string to)
		{
			UIButtonMessage button = FindButton(from);
			GameObject card = button != null ? button.gameObject : null;
			Collider place = null;
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
				if (c.name == to && c.enabled) { place = c; break; }
			LastClicked = card && place ? card.name : null;	// a drag clicks when it drops the card on its place
			if (card == null)
			{
				Console.WriteLine("[drag] " + from + ">" + to + ": no such button");
				return;
			}
			card.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (place != null) card.SendMessage("OnTriggerEnter", place, SendMessageOptions.DontRequireReceiver);
			card.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			Console.WriteLine("[drag] " + from + ">" + to + ": " + (place != null ? "dropped on " + to : "not over " + to));
		}

		// A flick as the touch screen gives it: a finger put on the object of this name where a player could touch it (its
		// collider), moved a quarter of the screen's width left or right and lifted: OnPress, OnDrag and OnPress(false) to it, as
		// NGUI's camera sends them (a paged list, UIDraggablePanel_Ex, turns a page on it); the start says the list's page.
		const string FLICK = ":flick ";
		static void Flick(string name, string way)
		{
			float dx = way == "left" ? -1f : way == "right" ? 1f : 0f;
			GameObject touched = null;
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
				if (dx != 0f && Names(c.gameObject, name) && Touchable(c.gameObject)) { touched = c.gameObject; break; }
			LastClicked = touched ? touched.name : null;
			if (touched == null)
			{
				Console.WriteLine("[flick] " + name + " " + way + ": nothing to flick");
				return;
			}
			touched.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			touched.SendMessage("OnDrag", new Vector2(dx * Screen.width / 4f, 0f), SendMessageOptions.DontRequireReceiver);
			touched.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			UIDraggablePanel_Ex list = touched.GetComponent<UIDraggablePanel_Ex>();
			Console.WriteLine("[flick] " + name + " " + way + ": flicked " + touched.name + (list != null ? ", page " + list.pageIndex : ""));
		}

		// A slider dragged to the value: its sliderValue set, which sends its OnSliderChange and onValueChange as NGUI's drag does;
		// the start says the value it had.
		static void Slide(UISlider slider, string name, string text)
		{
			if (!float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
			{
				LastClicked = null;
				Console.WriteLine("[slide] " + name + ": not a value " + text);
				return;
			}
			float was = slider.sliderValue;
			slider.sliderValue = value;
			LastClicked = slider.name;
			Console.WriteLine("[slide] " + name + ": set " + slider.sliderValue.ToString(System.Globalization.CultureInfo.InvariantCulture)
				+ " (was " + was.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
		}

		// Clicks the button that this name names where a player could touch it, as NGUI's camera would: OnClick to its object;
		// while a web page is shown, the page takes the tap as the link of that name. Returns the object clicked, or null.
		static GameObject Click(string name)
		{
			WebViewObject page = ShownPage();
			if (page != null)
			{
				page.ClickLink(name);
				return page.gameObject;
			}
			UIButtonMessage button = FindButton(name);
			if (button == null) return null;
			button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return button.gameObject;
		}

		// A long press: the button is pressed (OnPress true) now and let go (OnPress false, then OnClick, as NGUI's camera on a
		// release over the same button) once its hold time (UIButtonMessage_EX.holdTime) has passed. Returns whether it is held.
		const string HOLD = ":hold";
		static GameObject sHeld;
		static string sHeldName;
		static float sHeldAt, sHeldFor;

		static bool Hold(string name)
		{
			UIButtonMessage button = FindButton(name);
			if (button == null)
			{
				LastClicked = null;
				Console.WriteLine("[hold] " + name + ": no such button");
				return false;
			}
			UIButtonMessage_EX ex = button as UIButtonMessage_EX;
			sHeld = button.gameObject;
			sHeldName = name;
			sHeldAt = Time.time;
			sHeldFor = ex != null ? ex.holdTime : 0.5f;
			sHeld.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		// Lets the held button go once the frames after its press have passed its hold time (the button's Update saw it held);
		// returns whether it is let go.
		static bool Release()
		{
			if (Time.time - sHeldAt < sHeldFor + 2 * Time.deltaTime) return false;
			GameObject held = sHeld;
			sHeld = null;
			if (held)
			{
				held.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				held.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			}
			LastClicked = held ? held.name : null;
			Console.WriteLine("[hold] " + sHeldName + ": " + (LastClicked != null ? "held " + LastClicked : "no such button"));
			return true;
		}

		// The first button (UIButtonMessage) that this name names and a player could touch: its object's name or its CtrlObject's
		// strVal; "Parent/name" one under an object of that name (the name a list gives its item).
		static UIButtonMessage FindButton(string name)
		{
			foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
				if (Names(button.gameObject, name) && Touchable(button.gameObject)) return button;
			return null;
		}

		// Whether the path names this object: its last part the object's name (or its CtrlObject's strVal), each part before it
		// the name of an object above it, in that order upwards.
		static bool Names(GameObject go, string path)
		{
			string[] parts = path.Split('/');
			CtrlObject ctrl = go.GetComponent<CtrlObject>();
			string last = parts[parts.Length - 1];
			if (go.name != last && (ctrl == null || ctrl.strVal != last)) return false;
			Transform t = go.transform.parent;
			for (int i = parts.Length - 2; i >= 0; i--)
			{
				while (t != null && t.name != parts[i]) t = t.parent;
				if (t == null) return false;
				t = t.parent;
			}
			return true;
		}

		// Whether a player could touch this object, as NGUI's camera finds it: no web page shown over the screen, the object
		// active, with an enabled collider, on the screen (not moved off it, not scaled to nothing), in no dialog that is not
		// shown (BaseWindow.isIn), and, while the dialog layer's cover is up (DialogCover), in a shown dialog.
		static bool Touchable(GameObject go)
		{
			Collider hit = go.collider;
			if (ShownPage() != null || !go.activeInHierarchy || hit == null || !hit.enabled || !OnScreen(go.transform)) return false;
			bool inShownDialog = false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				BaseWindow window = t.GetComponent<BaseWindow>();
				if (window == null) continue;
				if (!window.isIn) return false;
				inShownDialog = true;
			}
			return inShownDialog || !DialogCover();
		}

		// On the screen: its place within the UI camera's view (UICamera.currentCamera; without one, within the screen's pixels
		// around the root of the UI), and not scaled to nothing. In a scroll list (UIDraggablePanel) the list's view counts, the
		// place of what holds it (the list moves in it as it scrolls or turns a page): a player drags the list to bring an item in.
		static bool OnScreen(Transform t)
		{
			Vector3 scale = t.lossyScale;
			if (scale.x == 0 || scale.y == 0) return false;
			UIDraggablePanel list = NGUITools.FindInParents<UIDraggablePanel>(t.gameObject);
			if (list != null) t = list.transform.parent != null ? list.transform.parent : list.transform;
			Camera camera = UICamera.currentCamera;
			if (camera != null)
			{
				Vector3 view = camera.WorldToViewportPoint(t.position);
				return view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1;
			}
			Transform root = t;
			while (root.parent != null) root = root.parent;
			Vector3 at = root.InverseTransformPoint(t.position);
			return Mathf.Abs(at.x) <= AspectUtility.screenWidth / 2f && Mathf.Abs(at.y) <= AspectUtility.screenHeight / 2f;
		}

		// The dialog layer's cover over the screen: a shown dialog whose own collider is on (a window that takes every touch
		// around it, such as the network error and the tutorial's OK dialogs), or its background fade shown, unless a tutorial
		// window without a button is shown over it.
		static bool DialogCover()
		{
			CommonUiDialogCtrl layer = CommonUiDialogCtrl.Instance;
			if (layer == null || !layer.gameObject.activeInHierarchy) return false;
			bool pointer = false;
			foreach (BaseWindow window in layer.GetComponentsInChildren<BaseWindow>())
			{
				if (!window.isIn) continue;
				if (window.collider != null && window.collider.enabled) return true;
				pointer |= window.GetType() == typeof(TutorialWindow);
			}
			// A tutorial window without a button points at what to touch under it (TUTORIAL91_2 at RaceResultResult1's next
			// button, which the result phase shows over its fade): the fade behind it lets that touch through.
			if (pointer) return false;
			GameObject fade = Util.findChildRecursion(layer.transform, "BgFade");
			BaseUiTween background = fade != null ? fade.GetComponent<BaseUiTween>() : null;
			return background != null && background.isIn;
		}

		// The web page shown over the screen (WebViewCtrl's web view, whose root collider takes the touches under it), or null.
		static WebViewObject ShownPage()
		{
			foreach (WebViewObject page in UnityEngine.Object.FindObjectsOfType(typeof(WebViewObject)))
				if (page.visibility) return page;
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
