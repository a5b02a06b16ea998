// Stand-in for the Unity player (the host): it loads the first scene, Splash, as the engine would, and steps frames.
using System;
using System.Collections.Concurrent;
using System.Threading;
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
			RegisterPrefabs();
			RegisterPhaseParts();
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
			Resources.Register("Prefabs/Common/UI Root (2D)", root);
			// The common header's prefab holds the widget collection its Awake scans.
			Resources.Register(CommonUiHeaderCtrl.PREFAB_PATH, Prefab("CommonUiHeader", typeof(CommonUiHeaderCtrl), typeof(WidgetCollectionCtrl)));
			// SocialCtrl's prefab holds the social and mail plug-ins beside it.
			Resources.Register("Prefabs/System/Ctrl/SocialCtrl", Prefab("SocialCtrl", typeof(SocialCtrl), typeof(SocialNetworkingHelper), typeof(MailComposeHelper)));
			// The dialog layer: its background fade and the parent of the dialogs.
			GameObject dialogs = Prefab("CommonUiDialog", typeof(CommonUiDialogCtrl));
			Child(dialogs, "BgFade", typeof(UiFade));
			Child(dialogs, "DialogRoot");
			Resources.Register(CommonUiDialogCtrl.PREFAB_PATH, dialogs);
			// The dialogs that TitlePhase, GameCtrl and the jobs' handlers open: caption, body and their buttons.
			Resources.Register(FrameWindow.PREFAB_PATH, Dialog("FrameWindow", typeof(FrameWindow)));
			Resources.Register(OkDialog.PREFAB_PATH, Dialog("OkDialog", typeof(OkDialog), DialogWindow.DLG_BT_OK));
			Resources.Register(YesNoDialog.PREFAB_PATH, Dialog("YesNoDialog", typeof(YesNoDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO));
			Resources.Register(SerialInputCompleteDialog.PREFAB_PATH, Dialog("SerialInputCompleteDialog", typeof(SerialInputCompleteDialog), DialogWindow.DLG_BT_OK));
			GameObject move = Dialog("AccountMoveDialog", typeof(AccountMoveDialog), DialogWindow.DLG_BT_NO);
			GameObject panel = Child(move, "TakeoverCodeInputPanel", typeof(TakeoverCodeInputPanelCtrl));
			Child(panel, "input_user_id", typeof(UIInput));
			Child(panel, "input_password", typeof(UIInput)).GetComponent<UIInput>().maxChars = 8;	// the server's passwords
			Button(panel, "bt_ok", null).gameObject.AddComponent<UIButton_EX>();
			Resources.Register(AccountMoveDialog.PREFAB_PATH, move);
			Resources.Register(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorOkDialog", "ok"));
			Resources.Register(NetworkErrorDialog.YES_NO_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorYesNoDialog", "yes", "no"));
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

		// The few phase parts that the jobs' code gets from its prefabs, and the lists and dialogs their handlers fill: only the
		// objects and components the code looks up, gets or binds (their lay-out values where the code reads them); no art.
		static void RegisterPhaseParts()
		{
			// TeamEditPhase and RaceSelectTeamEditPhase: the deck list panel (its drag panel and grid), which lays out one
			// DeckPanel a deck, each with a DeckCardPanel a member and one for the friend's card.
			GameObject team = Prefab("TeamEditPhase", typeof(TeamEditPhase));
			DeckList(team);
			Resources.Register("Prefabs/Home/TeamEditPhase", team);
			GameObject raceTeam = Prefab("RaceSelectTeamEditPhase", typeof(RaceSelectTeamEditPhase));
			DeckList(raceTeam);
			Child(raceTeam, "SkillAssistPanel", typeof(TeamSkillPanelCtrl));
			Child(raceTeam, "FriendAssistPanel", typeof(TeamSkillPanelCtrl));
			Child(Child(raceTeam, "RaceInfo", typeof(WidgetCollectionCtrl)), "label_race_info", typeof(UILabel), typeof(TweenPosition));
			Resources.Register("Prefabs/Home/RaceSelectTeamEditPhase", raceTeam);
			GameObject deck = Prefab("DeckPanel", typeof(DeckPanelCtrl));
			Child(deck, "Grid", typeof(UIGrid_Ex));
			Resources.Register(DeckPanelCtrl.PREFAB_PATH, deck);
			GameObject member = Prefab("DeckCardPanel", typeof(CtrlObject), typeof(DeckCardPanelCtrl));
			Child(Child(member, "Card"), "sprite_card", typeof(UISprite));
			Child(member, "sprite_win_label13_x", typeof(UISprite));
			Child(member, "sprite_friend");
			Child(member, "sprite_text_friend_only");
			Child(member, "bt_card_change", typeof(CtrlObject));
			Resources.Register(DeckCardPanelCtrl.PREFAB_PATH, member);

			// RacePhase: its fade panel and the race's rule components beside it.
			GameObject race = Prefab("RacePhase", typeof(RacePhase), typeof(BattleRaceCtrl), typeof(BattleRaceTutorialCtrl));
			race.GetComponent<RacePhase>().m_FadePanel = Child(race, "FadePanel", typeof(UIPanel));
			Resources.Register("Prefabs/Race/RacePhase", race);

			// CardRebirthConfirmPhase: its widget collection and the base card's panel.
			GameObject rebirth = Prefab("CardRebirthConfirmPhase", typeof(WidgetCollectionCtrl), typeof(CardRebirthConfirmPhase));
			Child(rebirth, "RebirthConfirmBasePanel", typeof(RebirthConfirmBasePanelCtrl));
			Resources.Register("Prefabs/Home/CardRebirthConfirmPhase", rebirth);

			// DictionaryListPhase: the album's card list (a CardPanel a card, with its CardIcon once had), the race list's
			// object (its list is for the race tab) and the reward panel. The grid lays out maxPerLine x maxPerLine panels at
			// once (the seed's album holds 8 cards).
			GameObject album = Prefab("DictionaryListPhase", typeof(DictionaryListPhase));
			GameObject drag = Child(Child(album, "DictionaryCardPanelList", typeof(DictionaryCardPanelListCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex));
			Child(drag, "Grid", typeof(UIGrid_Ex)).GetComponent<UIGrid_Ex>().maxPerLine = 2;
			Child(album, "DictionaryRacePanelList");
			GameObject reward = Child(album, "DictionaryRewardPanel", typeof(DictionaryRewardPanelCtrl));
			Child(reward, "bt_reward_get", typeof(CtrlObject));
			foreach (string label in new[] { "label_collection_now", "label_collection_max", "label_collection_achievement" }) Child(reward, label, typeof(UILabel));
			Resources.Register("Prefabs/Home/DictionaryListPhase", album);
			GameObject card = Prefab("CardPanel", typeof(CtrlObject), typeof(CardPanelCtrl));
			Child(card, "Card");
			Resources.Register(CardPanelCtrl.PREFAB_PATH, card);
			GameObject icon = Prefab("CardIcon", typeof(CardIconCtrl));
			Child(icon, "sprite_icon", typeof(UISprite));
			Resources.Register(CardIconCtrl.PREFAB_PATH, icon);

			// InviteMenuPhase: the invite panel with the widgets it binds.
			GameObject invite = Prefab("InviteMenuPhase", typeof(InviteMenuPhase));
			InviteMenuPanelCtrl panel = Child(invite, "InviteMenuPanel", typeof(InviteMenuPanelCtrl)).GetComponent<InviteMenuPanelCtrl>();
			panel.mBanner = Child(panel.gameObject, "sprite_banner", typeof(UISprite));
			panel.mInviteCodeLabel = Child(panel.gameObject, "label_invite_code", typeof(UILabel));
			panel.mInviteNumLabel = Child(panel.gameObject, "label_invite_num", typeof(UILabel));
			panel.mInviteCaptionLabel = Child(panel.gameObject, "label_invite_caption", typeof(UILabel));
			panel.mInviteCautionLabel = Child(panel.gameObject, "label_invite_caution", typeof(UILabel));
			Resources.Register("Prefabs/Home/InviteMenuPhase", invite);

			// The life charge dialog that the race select phases open when the race points are short.
			GameObject life = Prefab("LifeChargeDialog", typeof(LifeChargeDialog));
			Child(life, "dlg_bt_use_ticket", typeof(CtrlObject), typeof(UIButton_EX));
			Child(life, "dlg_bt_use_life", typeof(CtrlObject));
			Child(life, "dlg_bt_close", typeof(CtrlObject));
			foreach (string label in new[] { "label_body", "label_ticket_cnt", "label_life_cnt", "label_bt_life" }) Child(life, label, typeof(UILabel));
			Child(Child(life, "item_icon_ticket", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Child(Child(life, "item_icon_life", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Resources.Register(LifeChargeDialog.PREFAB_PATH, life);
		}

		// The deck list panel of a team edit phase: the panel, its drag panel and grid.
		static void DeckList(GameObject phase)
		{
			Child(Child(Child(phase, "DeckListPanel", typeof(DeckListPanelCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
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

		// A button: its collider, its CtrlObject with the event it sends, and its label.
		static CtrlObject Button(GameObject parent, string name, string strVal, CtrlObject.CALLBACK_TYPE to = CtrlObject.CALLBACK_TYPE.PHASE)
		{
			GameObject go = Child(parent, name, typeof(BoxCollider), typeof(CtrlObject));
			Child(go, "label", typeof(UILabel));
			CtrlObject ctrl = go.GetComponent<CtrlObject>();
			ctrl.strVal = strVal ?? string.Empty;
			ctrl.callbackType = to;
			return ctrl;
		}

		// A dialog window with its caption, body and buttons (each sends its own name).
		static GameObject Dialog(string name, Type window, params string[] buttons)
		{
			GameObject go = Prefab(name, window);
			Child(go, "label_caption", typeof(UILabel));
			Child(go, "label_body", typeof(UILabel));
			foreach (string b in buttons) Button(go, b, b);
			return go;
		}

		// A network-error dialog: its buttons go to GameCtrl, which tells them by name; the dialog's collider says it is shown.
		static GameObject NetworkError(string name, params string[] buttons)
		{
			GameObject go = Dialog(name, typeof(NetworkErrorDialog));
			go.AddComponent<BoxCollider>();
			NetworkErrorDialog dialog = go.GetComponent<NetworkErrorDialog>();
			dialog.button = Array.ConvertAll(buttons, b => Button(go, "dlg_bt_net_error_" + b, null, CtrlObject.CALLBACK_TYPE.GAME_CTRL).gameObject);
			dialog.buttonLabel = Array.ConvertAll(buttons, b => Child(go, "label_" + b, typeof(UILabel)));
			return go;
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
				GameObject clicked = Click(tap);
				LastClicked = clicked ? clicked.name : null;
				Console.WriteLine("[tap] " + tap + ": " + (LastClicked != null ? "clicked " + LastClicked : "no such button"));
			}
		}

		// Clicks the active button that this name names (its object's name, or its CtrlObject's strVal), as NGUI's camera
		// would: OnClick to its object. Returns the object clicked, or null.
		static GameObject Click(string name)
		{
			foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
			{
				CtrlObject ctrl = button as CtrlObject;
				Collider hit = button.collider;
				if ((button.name != name && (ctrl == null || ctrl.strVal != name)) || (hit != null && !hit.enabled)) continue;
				button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return button.gameObject;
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

			// Each line typed names a button to click.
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
