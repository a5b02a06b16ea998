using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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
		// friends: the racer's friend request, agreed, makes them friends.
		public static (string device, string user, string other) NewRacers(bool friends = false)
		{
			World.Login();
			string[] devices = new string[2], users = new string[2];
			for (int i = 0; i < 2; i++) (devices[i], users[i]) = NewAccount();
			Edit(store => { foreach (string u in users) store.Player(u)["is_tutorial_finish"] = true; });	// past the tutorial
			World.Login(devices[0]);
			World.Login(devices[1]);
			if (friends)
			{
				World.Call(cb => Net.player_send_friend(cb, users[0], ""));
				SessionAs(DeviceOf(users[0]));
				World.Call(cb => Net.player_agree_friend(cb, users[1], ""));
				SessionAs(DeviceOf(users[1]));
				Data.startRequestGetFriendList();
				World.Until(() => !Net.isRequestApi());
			}
			return (devices[1], users[1], users[0]);
		}

		// RaceSelectFriendListPhase: the supporter list through its handler, the one tapped becomes the race supporter.
		public static PlayerSupport Supporter(string userId)
		{
			RaceSelectFriendListPhase phase = Phase<RaceSelectFriendListPhase>();
			World.Call(cb => Net.race_get_supporter_list(Handler(phase, "requestRaceGetSupporterListSuccess") + cb));
			PlayerSupport supporter = Field<List<PlayerSupport>>(phase, "mSupporterList").Find(x => x.user_id == userId);
			Data.setRaceSupporter(supporter);
			return supporter;
		}

		// RaceSelectTeamEditPhase's "go": deck_set with the decks as edited (leader: the card moved to the front, if any),
		// then race_start with the focused deck; the replies land as its handlers land them.
		public static RequestAPItoMSGP Start(int raceId, int deckIdx, int leader = 0)
		{
			Data.setCurrentRaceId(raceId);
			List<Deck> decks = Data.getDeckList().Select(d => new Deck(d)).ToList();
			Deck deck = decks.Find(d => d.deck_idx == deckIdx);
			CardDeck moved = deck.card_list.Find(c => c.card.item_id == leader);
			if (moved)
			{
				CardBag card = moved.card;
				deck.setCard(moved.deck_order, deck.getAce());
				deck.setCard(CardDeck.ACE_DECK_ORDER, card);
			}
			RequestAPItoMSGP set = (RequestAPItoMSGP)World.Call(cb => Net.deck_set(cb, deckIdx, decks.Select(d => new ChangeDeck(d)).ToList()));
			Assert.Equal(Head.ERROR_CODE.NONE, set.head.err_code);
			Data.updateDeck(set.response["deck_list"] as IList);
			RequestAPItoMSGP start = (RequestAPItoMSGP)World.Call(cb => Net.race_start(cb, raceId, deckIdx));
			if (start.head.err_code == Head.ERROR_CODE.NONE) Data.player.update(start.response["player"] as IDictionary);
			return start;
		}

		// changeRace: the Race scene; RaceManager sets the race up from race_start's data. RacePhase's panels are prefab
		// content, so its init stops at the first one: the prefab's rule components are taken here as its init takes them.
		public static RaceManager EnterRace(int deckIdx)
		{
			Data.player.setCurrentDeckIdx(deckIdx);
			RaceResultResultPhase.preLevel = Data.player.level;
			RaceResultResultPhase.preExp = Data.player.exp;
			RaceResultResultPhase.preMoney = Data.player.money;
			GameCtrl.Instance.changeScene("Race");
			World.Until(() => GameCtrl.Instance.currentManager is RaceManager race && race.currentPhase is RacePhase);
			RacePhase phase = (RacePhase)GameCtrl.Instance.currentManager.currentPhase;
			typeof(RacePhase).GetProperty("RaceTutorialCtrl").SetValue(phase, phase.gameObject.AddComponent<BattleRaceTutorialCtrl>());
			SetField(phase, "m_BattleRaceCtrl", phase.gameObject.AddComponent<BattleRaceCtrl>());
			return (RaceManager)GameCtrl.Instance.currentManager;
		}

		// Race 1 with a fresh racer's team 0 led by 1002 (ace skill 3: criticals +100%) and the other fresh player's ace 1001
		// (ace skill 1: own attack +20% for 3 battles) as the supporter, set up as RacePhase does to stage 1's battle 2:
		// a hill goal sprint against boss 1, a climber.
		public static RaceManager BossBattle(bool friends = false)
		{
			(string device, string user, string other) = NewRacers(friends);
			Supporter(other);
			Start(1, 0, 1002);
			RaceManager race = EnterRace(0);
			race.InitStageData(race.StageNum);
			race.BattleNum = 1;
			race.InitBattleData(race.BattleNum);
			return race;
		}

		// The boss battle with one racer, the ace the player picked (no assists), in the given weather.
		public static bool KnocksOutBoss(RaceManager race, int ace, RaceBattleData.WEATHER_TYPE weather)
		{
			race.BattleData.g_WeatherType = weather;
			race.PlayerData.ResetActionTurn();
			race.PlayerData.g_AssistRacerNum = 0;
			race.PlayerData.g_AceRacerIdx = ace;
			race.PlayerData.g_CharaData[ace].g_ActionTurn = race.PlayerData.g_AssistRacerNum;
			return ((RacePhase)race.currentPhase).BattleRace.JudgeKnockOutBoss(ace);
		}
	}

	// J9: race select: the race lists, supporter, team and race start.
	public class RaceSelectTests
	{
		// J9: a supporter picked, the team edited and the race started: the race's points are spent and the edited team is
		// the current deck.
		[Fact]
		public void RaceStartSpendsRacePoints()
		{
			(string device, string user, string other) = Racing.NewRacers();
			PlayerSupport supporter = Racing.Supporter(other);
			Assert.Equal(1001, supporter.ace_card.item_id);
			int points = Data.player.race_point;

			RequestAPItoMSGP start = Racing.Start(1, 2, 1002);
			Assert.Equal(Head.ERROR_CODE.NONE, start.head.err_code);
			Assert.Equal(points - Data.mstRaceAll.getData(1).race_point, Data.player.race_point);
			Assert.Equal(2, Data.player.current_deck_idx);
			Assert.Equal(1002, Data.getDeck(2).getAce().item_id);
		}

		// race_start refused when the points are short, with the code RaceSelectTeamEditPhase's handler turns into its
		// "not enough race points" dialog; nothing is spent.
		[Fact]
		public void RaceStartRefusedForLackOfPoints()
		{
			(string device, string user, string other) = Racing.NewRacers();
			int cost = Data.mstRaceAll.getData(2).race_point;
			while (Data.player.race_point >= cost) Assert.Equal(Head.ERROR_CODE.NONE, Racing.Start(2, 0).head.err_code);

			RequestAPItoMSGP refused = Racing.Start(2, 0);
			Assert.Equal(Head.STATE.OK, refused.head.state);
			Assert.Equal(Head.ERROR_CODE.RACE_LACK_RACE_POINT, refused.head.err_code);
			lock (World.Server.Store) Assert.Equal(Data.player.race_point, World.Server.Store.Player(user).Int("race_point"));
		}

		// Each race select phase asks for its own race type and reads the list as UserRace: the normal, week, event and
		// tutorial races apart (the tutorial list holds both races TutorialCtrl picks from), the event's with the player's
		// score, nothing cleared yet.
		[Fact]
		public void EachRaceSelectPhaseListsItsRaces()
		{
			Racing.NewRacers();
			var expected = new Dictionary<RaceSelectRaceListBasePhase, int[]> {
				{ new GameObject("n").AddComponent<RaceSelectNormalRaceListPhase>(), new[] { 1 } },
				{ new GameObject("w").AddComponent<RaceSelectWeekRaceListPhase>(), new[] { 2 } },
				{ new GameObject("e").AddComponent<RaceSelectEventRaceListPhase>(), new[] { 4 } },
				{ new GameObject("t").AddComponent<RaceSelectTutorialRaceListPhase>(), new[] { 10001, 10002 } } };
			foreach (var phase in expected)
			{
				RequestAPItoMSGP r = (RequestAPItoMSGP)World.Call(cb => Net.race_get_list(phase.Key.raceType, false, cb));
				List<UserRace> races = Cymemex.Server.Response.Data.createResponseDataList<UserRace>(r.response["race_list"] as IList);
				Assert.Equal(phase.Value, races.Select(x => x.race_id).OrderBy(x => x));
				Assert.All(races, x => Assert.False(x.is_clear));
				if (phase.Key.raceType == MstRace.RACE_TYPE.EVENT) Assert.Equal("0", ((IDictionary)r.response["race_info"])["score"].ToString());
			}
		}
	}
}
