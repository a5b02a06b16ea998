using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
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
			// One folder per test process, so parallel runs never share local files.
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
			// Set before the server starts and the game first reads them.
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
			Environment.SetEnvironmentVariable("WEB_SERVER_URL", null);
			UnityPlayer.Player.StartServer();
		}

		public static GameServer.Server Server { get { return UnityPlayer.Player.Server; } }

		public static void Empty()
		{
			PlayerLoop.Reset();
		}

		// An emptied scene, then the start as the program makes it: Splash, on to the Title scene, until it takes the first tap.
		public static GameCtrl Boot()
		{
			Empty();
			GameCtrl game = UnityPlayer.Player.LoadSplash();
			// Waits for the entry animation, so the first tap is taken.
			Until(() => game.currentManager is TitleManager && game.currentManager.currentPhase is TitlePhase && game.currentManager.currentPhase.isFinishEntryAnime);
			return game;
		}

		// A start on a device that keeps this device id, through TitlePhase's own steps from the tap: server host, login,
		// master data, the dialog table, the player's data, on to the next scene.
		public static GameCtrl Login(string deviceId = "seed-device-1")
		{
			GameCtrl game = Boot();
			// Saved before the tap, because TitlePhase's login reads the kept device id.
			Data.localData.deviceId = deviceId;
			Data.localData.save();
			Tap("tapScreen");
			return ToNextScene(game);
		}

		// TitlePhase's steps on to the next scene, its phase up, with the player's data in DataFrameCtrl.
		public static GameCtrl ToNextScene(GameCtrl game)
		{
			// A Unity object's bool test also catches a null or destroyed phase. No request may
			// still be in flight.
			Until(() => game.currentManager is HomeManager && game.currentManager.currentPhase && !Net.isRequestApi());
			// the home screen's own start: its startPhase run to its end (the home info and presents it asks for answered, the
			// header, deck, badges and race info set, its entry played), and what it loads then (the day's login bonus window's
			// pictures) answered
			if (game.currentManager.currentPhase is HomePhase home)
				Until(() => home.isFinishEntryAnime && !Net.isRequestApi());
			return game;
		}

		// Home as a player goes on from it after the login: the day's login bonus window closed (its close button), then the
		// notice page that it opens (its close link), where they are shown; what is under them takes no touch till then.
		public static void PastLoginBonus()
		{
			// Only HomePhase opens these. Any other phase returns at once.
			if (!(GameCtrl.Instance.currentManager.currentPhase is HomePhase home)) return;
			int bonus = PrivateMembers.Field<int>(home, "mBonusDialogIdx");
			if (CommonUiDialogCtrl.Instance.isInDialog(bonus))
			{
				Tap("bonus_dialog_close_bt");
				// Waits until the dialog is unregistered, not only hidden, so the next tap reaches
				// what is under it.
				Until(() => !CommonUiDialogCtrl.Instance.isRegistDialog(bonus));
			}
			if (WebViewCtrl.Instance.GetComponent<WebViewObject>().visibility) Tap(WebViewCtrl.WEB_CLOSE_CMD);
		}

		// A tap on the touch screen's stand-in, in the next frame: the start clicks the active button of that name (or
		// CtrlObject strVal).
		public static void Tap(string button)
		{
			UnityPlayer.Player.Tap(button);
			// One frame, so the click is handled before the check. LastClicked stays null when no
			// active button has that name.
			PlayerLoop.Step();
			Xunit.Assert.True(UnityPlayer.Player.LastClicked != null, "no active button " + button);
		}

		// Steps frames until the condition holds; fails after maxFrames.
		public static void Until(Func<bool> condition, int maxFrames = 600)
		{
			// A NullReferenceException counts as not yet, so a condition may reach objects still
			// being made. Any other exception fails the test. The default is 600 frames.
			Xunit.Assert.True(PlayerLoop.RunUntil(() => { try { return condition(); } catch (NullReferenceException) { return false; } }, maxFrames),
				"condition not reached in " + maxFrames + " frames");
		}

		// Sends a NetworkCtrl request and steps frames until its handler has run; returns what the handler got.
		public static RequestBase Call(Action<RequestBase.requestDelegat> request)
		{
			RequestBase got = null;
			// The handler only stores the request. Without a reply, Until fails after its frame
			// limit.
			request(r => got = r);
			Until(() => got != null);
			return got;
		}

		public static NetworkCtrl Net { get { return NetworkCtrl.Instance; } }
		public static DataFrameCtrl Data { get { return DataFrameCtrl.Instance; } }

		// A change to the server stand-in's store, under its lock.
		public static void Edit(Action<Store> change) { lock (Server.Store) change(Server.Store); }

		// A new account as TitlePhase makes it: a unique device id, then account_create; returns (device id, user id).
		public static (string device, string user) NewAccount()
		{
			string device = ((RequestAPItoMSGP)Call(Net.account_get_unique_id)).response["device_id"].ToString();
			RequestAPItoMSGP created = (RequestAPItoMSGP)Call(cb => Net.account_create(device, cb));
			return (device, created.response["user_id"].ToString());
		}

		// A new account past the tutorial (the server's account_create; then setup, if given, in the same store change),
		// logged in as Login does: its draws, purchases and mixes touch no seed player. Returns its user id.
		public static string NewPlayer(string devicePrefix = "event-", Action<Store, string> setup = null)
		{
			// "N" gives 32 hex digits without dashes. Each call makes a new device, so no two
			// tests share an account.
			string device = devicePrefix + Guid.NewGuid().ToString("N");
			string userId = null;
			Edit(store =>
			{
				userId = store.CreateAccount(device).Str("user_id");
				store.Player(userId)["is_tutorial_finish"] = true;
				// Runs after is_tutorial_finish is set, so a setup may override it.
				if (setup != null) setup(store, userId);
			});
			Login(device);
			return userId;
		}

		public static string DeviceOf(string userId)
		{
			// Throws when no account has this user id.
			lock (Server.Store) return Server.Store.Accounts.Find(a => a.Str("user_id") == userId).Str("device_id");
		}

		public static void LoginAs(string userId) { Login(DeviceOf(userId)); }

		// Another account's session, without reloading its data.
		public static void SessionAs(string device)
		{
			RequestAPItoMSGP login = (RequestAPItoMSGP)Call(cb => Net.account_login(device, cb));
			// Later requests go as this account, while DataFrameCtrl still holds the earlier
			// player's data.
			NetworkCtrl.sessionId = login.response["session_id"].ToString();
		}

		// The present list as PresentListPhase reads it.
		public static List<Present> Presents()
		{
			RequestAPItoMSGP r = (RequestAPItoMSGP)Call(cb => Net.player_get_present_list(cb));
			return Cymemex.Server.Response.Data.createResponseDataList<Present>(r.response["present_list"] as IList);
		}

		public static int PresentCount() { return Presents().Count; }

		// The server's payments: all, or the user's.
		public static int Payments(string userId = null)
		{
			// A null user id counts every payment.
			lock (Server.Store) return Server.Store.Table("payments").FindAll(p => userId == null || p.Str("user_id") == userId).Count;
		}

		// The phase component on a blank object, as the manager makes it from a placeholder prefab (its widgets are prefab
		// content); runInitPhase: then initialised by its own initPhase.
		public static T Phase<T>(bool runInitPhase = false) where T : BasePhase
		{
			T phase = new GameObject(typeof(T).Name).AddComponent<T>();
			if (runInitPhase)
			{
				// initPhase runs as a coroutine on the phase itself. The wait ends only when it
				// sets isFinishInit.
				phase.StartCoroutine(phase.initPhase());
				Until(() => phase.isFinishInit);
			}
			return phase;
		}

		// The phase as its manager builds it: the Home scene opened at this phase, from its prefab (the content the start
		// registers, else a placeholder); its initPhase has run as far as that content lets it.
		public static T InHome<T>() where T : BasePhase
		{
			PastLoginBonus();
			GameCtrl.Instance.changeScene(HomeManager.SCENE_NAME, typeof(T).Name);
			Until(() => GameCtrl.Instance.currentManager is HomeManager home && home.currentPhase is T);
			return (T)GameCtrl.Instance.currentManager.currentPhase;
		}

		// The OkDialog that a home phase's requestFailure opens for a refused request, once it has; fails if it does not.
		public static OkDialog ErrorDialog(BaseHomePhase phase)
		{
			OkDialog dialog = null;
			// Polls until the error dialog is registered under the phase's id. It fails after
			// Until's frame limit otherwise.
			Until(() => (dialog = CommonUiDialogCtrl.Instance.getDialog<OkDialog>(PrivateMembers.Field<int>(phase, "mCommonErrorDialogId"))) != null);
			return dialog;
		}

		// A component on an inactive object: its methods run, its Update and Start do not (their widgets are prefab content).
		public static T Inactive<T>() where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			// Deactivated before AddComponent, so Unity holds back the component's Awake too until
			// the object is activated.
			go.SetActive(false);
			return go.AddComponent<T>();
		}
	}

	// The game objects' own (private) members, reached by reflection.
	public static class PrivateMembers
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;
		/// <summary>
		/// Fields are looked up among non-public members only; methods among public ones as well.
		/// </summary>
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		public static T Field<T>(object target, string name)
		{
			return (T)FieldOf(target, name).GetValue(target);
		}

		// A class's static (private) field.
		public static T Static<T>(Type type, string name)
		{
			// Searches only the given type, not its base classes.
			return (T)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		}

		public static void SetField(object target, string name, object value)
		{
			FieldOf(target, name).SetValue(target, value);
		}

		// The field of the target's class or of a base class (a race list phase's list is RaceSelectRaceListBasePhase's).
		static FieldInfo FieldOf(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				// A private field of a base class is not returned through the derived type. Each
				// level is searched on its own, nearest first.
				FieldInfo f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			// Names the target's own type even when the field was looked for in its bases.
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static object Invoke(object target, string method, params object[] args)
		{
			return MethodOf(target, method).Invoke(target, args);
		}

		// A phase's own (private) handler as a request's callback.
		public static RequestBase.requestDelegat Handler(object target, string name)
		{
			// The handler's signature must match requestDelegat, or CreateDelegate throws.
			return (RequestBase.requestDelegat)MethodOf(target, name).CreateDelegate(typeof(RequestBase.requestDelegat), target);
		}

		// The method of the target's class or of a base class (a race list phase's handler is RaceSelectRaceListBasePhase's).
		static MethodInfo MethodOf(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				// Two overloads with this name on one level make GetMethod throw
				// AmbiguousMatchException.
				MethodInfo m = t.GetMethod(name, Methods | BindingFlags.DeclaredOnly);
				if (m != null) return m;
			}
			throw new MissingMethodException(target.GetType().Name, name);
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
			// The attribute is set on the assembly, so this runs before every test in it.
			World.Server.Reset();
		}
	}
}
