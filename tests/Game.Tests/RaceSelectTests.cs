using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// The race flow's steps as the race select phases take them (their screens are prefab content): fresh racers, the
	// supporter, the team and race_start, then the Race scene. Shared by the race tests (J9-J11).
	static class Racing
	{
		// Two new accounts as TitlePhase makes them; the second (the racer) is logged in, the first has logged in just before.
		// friends: the racer's friend request, agreed, makes them friends (the supporter list's startPhase reloads the friends).
		public static (string device, string user, string other) NewRacers(bool friends = false)
		{
			World.Login();
			string[] devices = new string[2], users = new string[2];
			// Two fresh accounts, made as TitlePhase makes them.
			for (int i = 0; i < 2; i++) (devices[i], users[i]) = NewAccount();
			// Set on the server, so neither account starts in the tutorial.
			Edit(store => { foreach (string u in users) store.Player(u)["is_tutorial_finish"] = true; });	// past the tutorial
			// The order matters: the first account logs in first, so the racer is the one left
			// logged in.
			World.Login(devices[0]);
			World.Login(devices[1]);
			if (friends)
			{
				// The racer sends the request, the other account agrees to it under its own
				// session, and then the racer's session is taken back.
				World.Call(cb => Net.player_send_friend(cb, users[0], ""));
				SessionAs(DeviceOf(users[0]));
				World.Call(cb => Net.player_agree_friend(cb, users[1], ""));
				SessionAs(DeviceOf(users[1]));
			}
			// The second account races; the first becomes its supporter.
			return (devices[1], users[1], users[0]);
		}

		// RaceSelectFriendListPhase as HomeManager builds it for the race picked on a race list: the friends and the supporter
		// list its startPhase reads (the list into its handler) and lays out, an item a supporter; the item of this user tapped
		// makes it the race supporter and goes on to the team edit.
		public static PlayerSupport Supporter(string userId, int raceId = 1)
		{
			// The race id is set before the phase is built, because its startPhase reads it.
			Data.setCurrentRaceId(raceId);
			RaceSelectFriendListPhase phase = InHome<RaceSelectFriendListPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			// The first item whose user id matches; tapping it goes to the team edit.
			phase.receiver(phase.GetComponentsInChildren<RaceSelectFriendItem>().First(x => x.user_id == userId).gameObject);
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is RaceSelectTeamEditPhase);
			return Data.raceSupporter;
		}

		// RaceSelectTeamEditPhase's "go", the phase that the supporter's item opened: its deck list (with the supporter's card)
		// laid out by its startPhase, the deck focused with its arrow button, the leader (if any) moved to the front as the member
		// select does, then the deck_set that its Update sends on its start button (no prefab content: the code never looks it
		// up), into its handler; that sends race_start into the next, which on a start changes to the Race scene.
		public static RaceSelectTeamEditPhase Start(int deckIdx, int leader = 0)
		{
			RaceSelectTeamEditPhase phase = (RaceSelectTeamEditPhase)GameCtrl.Instance.currentManager.currentPhase;
			DeckListPanelCtrl panel = Field<DeckListPanelCtrl>(phase, "mDeckListPanelCtrl");
			World.Until(() => panel.getDeckList() != null);
			// Each right arrow moves the focus one deck further.
			for (int i = 0; i < deckIdx; i++) World.Tap("bt_arrow_right");
			Deck deck = panel.getFocusDeckObj().GetComponent<DeckPanelCtrl>().deckData;
			// Find gives null when no card has the leader's id, and the deck is then left as it
			// is.
			CardDeck moved = deck.card_list.Find(c => c.card.item_id == leader);
			if (moved)
			{
				CardBag card = moved.card;
				// Swap: the leader's old slot takes the current ace, and the ace's slot takes the
				// leader.
				deck.setCard(moved.deck_order, deck.getAce());
				deck.setCard(CardDeck.ACE_DECK_ORDER, card);
			}
			// Every deck is sent, the edited one with its swap among them.
			List<ChangeDeck> decks = panel.getDeckList().Select(d => new ChangeDeck(d)).ToList();
			// cb runs before the handler, so Call returns as the handler sends race_start; the
			// next line waits for that request too.
			World.Call(cb => Net.deck_set(cb + Handler(phase, "requestDeckSetSuccess"), deck.deck_idx, decks));
			World.Until(() => !Net.isRequestApi());
			return phase;
		}

		// The Race scene that race_start's handler changes to: RaceManager sets the race up from race_start's data. RacePhase's
		// init takes its rule and battle components from its prefab (the start's registered race) and its race begins.
		public static RaceManager InRace()
		{
			World.Until(() => GameCtrl.Instance.currentManager is RaceManager race && race.currentPhase is RacePhase);
			return (RaceManager)GameCtrl.Instance.currentManager;
		}

		// Race 1 with a fresh racer's team 0 led by 1002 (ace skill 3: criticals +100%) and the other fresh player's ace 1001
		// (ace skill 1: own attack +20% for 3 battles) as the supporter, set up as RacePhase does to stage 1's battle 2:
		// a hill goal sprint against boss 1, a climber.
		public static RaceManager BossBattle(bool friends = false)
		{
			(string device, string user, string other) = NewRacers(friends);
			Supporter(other);
			Start(0, 1002);
			RaceManager race = InRace();
			// Stage data first, then battle index 1, the second battle, where the boss is.
			race.InitStageData(race.StageNum);
			race.BattleNum = 1;
			race.InitBattleData(race.BattleNum);
			return race;
		}

		// The boss battle with one racer in the given weather, picked through the BattleManager of RacePhase's prefab as the
		// player picks: no assists, then the ace dropped on the ace's place while it asks for the ace.
		public static bool KnocksOutBoss(RaceManager race, int ace, RaceBattleData.WEATHER_TYPE weather)
		{
			RacePhase phase = (RacePhase)race.currentPhase;
			// The weather is set on the battle data before the pick, so the judgement uses it.
			race.BattleData.g_WeatherType = weather;
			// The action turn is reset, so repeated calls on the same race each start fresh.
			race.PlayerData.ResetActionTurn();
			phase.BattleManager.EndAssistNumSelect(0);
			// The state the picker is in when it asks for the ace, set directly instead of through
			// its screen.
			SetField(phase.BattleManager, "m_PlayerAttackState", BattleManager.PLAYER_ATTACK_STATE.ACE_SELECT);
			phase.BattleManager.SelectRacer(ace);
			return phase.BattleRace.JudgeKnockOutBoss(ace);
		}
	}

	// J9: race select: the race lists, supporter, team and race start.
	public class RaceSelectTests
	{
		// J9: a supporter picked, the team edited and the race started: the race's points are spent, the edited team is the
		// current deck, and the Race scene opens.
		[Fact]
		public void RaceStartSpendsRacePoints()
		{
			(string device, string user, string other) = Racing.NewRacers();
			PlayerSupport supporter = Racing.Supporter(other);
			Assert.Equal(1001, supporter.ace_card.item_id);
			int points = Data.player.race_point;

			Racing.Start(2, 1002);
			// The points spent are exactly race 1's race_point.
			Assert.Equal(points - Data.mstRaceAll.getData(1).race_point, Data.player.race_point);
			// The deck the race started with becomes the current deck.
			Assert.Equal(2, Data.player.current_deck_idx);
			Assert.Equal(1002, Data.getDeck(2).getAce().item_id);
			Assert.Equal(1, Racing.InRace().RaceId);
		}

		// race_start refused for lack of race points: RaceSelectTeamEditPhase's handler opens the life charge dialog with the
		// player's points and the race's cost, and stays; nothing is spent.
		[Fact]
		public void RaceStartRefusedForLackOfPoints()
		{
			(string device, string user, string other) = Racing.NewRacers();
			Racing.Supporter(other, 2);
			int cost = Data.mstRaceAll.getData(2).race_point;
			// One point short of the cost, so race_start is refused.
			Edit(s => s.Player(user)["race_point"] = cost - 1);
			Data.startRequestPlayerData();
			World.Until(() => !Net.isRequestApi());

			RaceSelectTeamEditPhase phase = Racing.Start(0);
			LifeChargeDialog dialog = CommonUiDialogCtrl.Instance.getDialog<LifeChargeDialog>(Field<int>(phase, "mDialogIdx"));
			// The dialog shows the points going below zero: a cost of 5 gives "4→-1".
			Assert.Contains((cost - 1) + "→-1", dialog.widgetCtrl.getLabel("label_body").text);
			Assert.Same(phase, GameCtrl.Instance.currentManager.currentPhase);
			Assert.Equal(cost - 1, Data.player.race_point);
			// The server's count is unchanged too, not just the client's.
			lock (World.Server.Store) Assert.Equal(cost - 1, World.Server.Store.Player(user).Int("race_point"));
		}

		// Each race list phase as HomeManager builds it asks in its startPhase for its own race type and shows those races: the
		// normal, week and event races apart. The tutorial list's startPhase first waits for the tutorial's dialogs (a player in
		// the tutorial); its request, into its handler, holds both races TutorialCtrl picks from, newest first.
		[Fact]
		public void EachRaceSelectPhaseListsItsRaces()
		{
			Racing.NewRacers();
			Assert.Equal(new[] { 1 }, Shown<RaceSelectNormalRaceListPhase>());
			Assert.Equal(new[] { 2 }, Shown<RaceSelectWeekRaceListPhase>());
			Assert.Equal(new[] { 4 }, Shown<RaceSelectEventRaceListPhase>());
			RaceSelectTutorialRaceListPhase tutorial = Phase<RaceSelectTutorialRaceListPhase>();
			// Sent directly, because the tutorial list's startPhase first waits for the tutorial's
			// dialogs.
			World.Call(cb => Net.race_get_list(tutorial.raceType, false, cb + Handler(tutorial, "requestRaceGetListSuccess")));
			// Newest first: 10002 comes before 10001.
			Assert.Equal(new[] { 10002, 10001 }, Field<List<UserRace>>(tutorial, "mUserRaceList").Select(x => x.race_id));
		}

		// The race list phase as HomeManager builds it, once its startPhase has laid the races out: their ids as its list shows them.
		static int[] Shown<T>() where T : RaceSelectRaceListBasePhase
		{
			T phase = InHome<T>();
			World.Until(() => phase.isFinishEntryAnime);
			// Sorted by object name, so the result does not depend on the order of the children.
			return Field<RaceListCtrl>(phase, "mRaceListCtrl").gridObj.GetComponentsInChildren<RaceSelectRaceItem>().OrderBy(x => x.name).Select(x => x.race_id).ToArray();
		}
	}
}
