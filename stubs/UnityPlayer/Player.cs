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
			RegisterPhaseParts();

			Application.LoadLevel("Splash");
			PlayerLoop.Step();
			GameObject obj = new GameObject("GameCtrl");
			obj.SetActive(false);
			GameCtrl ctrl = obj.AddComponent<GameCtrl>();
			ctrl.systemCtrlList.AddRange(SystemCtrlList);
			obj.SetActive(true);
			return ctrl;
		}

		// The few phase parts that the jobs' code gets from its prefabs, and the lists and dialogs their handlers fill: only the
		// objects and components the code looks up, gets or binds (their lay-out values where the code reads them); no art.
		public static void RegisterPhaseParts()
		{
			// TeamEditPhase and RaceSelectTeamEditPhase: the deck list panel (its drag panel and grid), which lays out one
			// DeckPanel a deck, each with a DeckCardPanel a member and one for the friend's card.
			GameObject team = Prefab("TeamEditPhase", typeof(TeamEditPhase));
			DeckList(team);
			Resources.Register("Prefabs/Home/TeamEditPhase", team);
			GameObject raceTeam = Prefab("RaceSelectTeamEditPhase", typeof(RaceSelectTeamEditPhase));
			DeckList(raceTeam);
			Part(raceTeam, "SkillAssistPanel", typeof(TeamSkillPanelCtrl));
			Part(raceTeam, "FriendAssistPanel", typeof(TeamSkillPanelCtrl));
			Part(Part(raceTeam, "RaceInfo", typeof(WidgetCollectionCtrl)), "label_race_info", typeof(UILabel), typeof(TweenPosition));
			Resources.Register("Prefabs/Home/RaceSelectTeamEditPhase", raceTeam);
			GameObject deck = Prefab("DeckPanel", typeof(DeckPanelCtrl));
			Part(deck, "Grid", typeof(UIGrid_Ex));
			Resources.Register(DeckPanelCtrl.PREFAB_PATH, deck);
			GameObject member = Prefab("DeckCardPanel", typeof(CtrlObject), typeof(DeckCardPanelCtrl));
			Part(Part(member, "Card"), "sprite_card", typeof(UISprite));
			Part(member, "sprite_win_label13_x", typeof(UISprite));
			Part(member, "sprite_friend");
			Part(member, "sprite_text_friend_only");
			Part(member, "bt_card_change", typeof(CtrlObject));
			Resources.Register(DeckCardPanelCtrl.PREFAB_PATH, member);

			// RacePhase: its fade panel and the race's rule components beside it.
			GameObject race = Prefab("RacePhase", typeof(RacePhase), typeof(BattleRaceCtrl), typeof(BattleRaceTutorialCtrl));
			race.GetComponent<RacePhase>().m_FadePanel = Part(race, "FadePanel", typeof(UIPanel));
			Resources.Register("Prefabs/Race/RacePhase", race);

			// CardRebirthConfirmPhase: its widget collection and the base card's panel.
			GameObject rebirth = Prefab("CardRebirthConfirmPhase", typeof(WidgetCollectionCtrl), typeof(CardRebirthConfirmPhase));
			Part(rebirth, "RebirthConfirmBasePanel", typeof(RebirthConfirmBasePanelCtrl));
			Resources.Register("Prefabs/Home/CardRebirthConfirmPhase", rebirth);

			// DictionaryListPhase: the album's card list (a CardPanel a card, with its CardIcon once had), the race list's
			// object (its list is for the race tab) and the reward panel. The grid lays out maxPerLine x maxPerLine panels at
			// once (the seed's album holds 8 cards).
			GameObject album = Prefab("DictionaryListPhase", typeof(DictionaryListPhase));
			GameObject drag = Part(Part(album, "DictionaryCardPanelList", typeof(DictionaryCardPanelListCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex));
			Part(drag, "Grid", typeof(UIGrid_Ex)).GetComponent<UIGrid_Ex>().maxPerLine = 2;
			Part(album, "DictionaryRacePanelList");
			GameObject reward = Part(album, "DictionaryRewardPanel", typeof(DictionaryRewardPanelCtrl));
			Part(reward, "bt_reward_get", typeof(CtrlObject));
			foreach (string label in new[] { "label_collection_now", "label_collection_max", "label_collection_achievement" }) Part(reward, label, typeof(UILabel));
			Resources.Register("Prefabs/Home/DictionaryListPhase", album);
			GameObject card = Prefab("CardPanel", typeof(CtrlObject), typeof(CardPanelCtrl));
			Part(card, "Card");
			Resources.Register(CardPanelCtrl.PREFAB_PATH, card);
			GameObject icon = Prefab("CardIcon", typeof(CardIconCtrl));
			Part(icon, "sprite_icon", typeof(UISprite));
			Resources.Register(CardIconCtrl.PREFAB_PATH, icon);

			// InviteMenuPhase: the invite panel with the widgets it binds.
			GameObject invite = Prefab("InviteMenuPhase", typeof(InviteMenuPhase));
			InviteMenuPanelCtrl panel = Part(invite, "InviteMenuPanel", typeof(InviteMenuPanelCtrl)).GetComponent<InviteMenuPanelCtrl>();
			panel.mBanner = Part(panel.gameObject, "sprite_banner", typeof(UISprite));
			panel.mInviteCodeLabel = Part(panel.gameObject, "label_invite_code", typeof(UILabel));
			panel.mInviteNumLabel = Part(panel.gameObject, "label_invite_num", typeof(UILabel));
			panel.mInviteCaptionLabel = Part(panel.gameObject, "label_invite_caption", typeof(UILabel));
			panel.mInviteCautionLabel = Part(panel.gameObject, "label_invite_caution", typeof(UILabel));
			Resources.Register("Prefabs/Home/InviteMenuPhase", invite);

			// The life charge dialog that the race select phases open when the race points are short.
			GameObject life = Prefab("LifeChargeDialog", typeof(LifeChargeDialog));
			Part(life, "dlg_bt_use_ticket", typeof(CtrlObject), typeof(UIButton_EX));
			Part(life, "dlg_bt_use_life", typeof(CtrlObject));
			Part(life, "dlg_bt_close", typeof(CtrlObject));
			foreach (string label in new[] { "label_body", "label_ticket_cnt", "label_life_cnt", "label_bt_life" }) Part(life, label, typeof(UILabel));
			Part(Part(life, "item_icon_ticket", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Part(Part(life, "item_icon_life", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Resources.Register(LifeChargeDialog.PREFAB_PATH, life);
		}

		// The deck list panel of a team edit phase: the panel, its drag panel and grid.
		static void DeckList(GameObject phase)
		{
			Part(Part(Part(phase, "DeckListPanel", typeof(DeckListPanelCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
		}

		// A prefab's root, inactive while it is built so that nothing wakes.
		static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		// A child in a prefab's tree holding these components.
		static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			foreach (Type t in components) go.AddComponent(t);
			return go;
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
