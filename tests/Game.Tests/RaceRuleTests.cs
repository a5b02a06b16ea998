using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;
using WEATHER = RaceBattleData.WEATHER_TYPE;

namespace Game.Tests
{
	// J10: the race. RaceManager builds the two sides from race_start's data (the player's team from the deck's cards and
	// the supporter's ace, the boss from the master data) and BattleRaceCtrl's rules decide the battles.
	public class RaceRuleTests
	{
		// J10: the race set up from race_start's data; the same ace against the same boss wins in sunshine, where its
		// leader's skill makes every hit critical, and loses in a strong wind, which blows criticals away.
		[Fact]
		public void WeatherDecidesTheBossBattle()
		{
			RaceManager race = Racing.BossBattle();
			RacePlayerData team = race.PlayerData;
			// The leader 1002 comes first, then the rest of deck 0; the sixth racer is the
			// supporter's ace 1001, the index 5 used below.
			Assert.Equal(new[] { 1002, 1001, 1003, 1004, 1005, 1001 }, System.Array.ConvertAll(team.g_CharaData, c => c.g_CardId));
			Assert.Equal(MstSkillAce.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP, team.g_AceSkillData.g_SkillEffectType);
			Assert.Equal(MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_UP, team.g_FreindSkillData.g_SkillEffectType);

			Assert.True(Racing.KnocksOutBoss(race, 0, WEATHER.SUNNY));
			// Each call resets the action turn, so both weathers are tried against the same race.
			Assert.False(Racing.KnocksOutBoss(race, 0, WEATHER.STRONG_WIND));
		}

		// The friend's ace skill lifts its own attack for 3 battles: the friend's racer beats the boss while it lasts
		// and loses once the third battle has ended.
		[Fact]
		public void AceSkillHoldsForItsBattles()
		{
			RaceManager race = Racing.BossBattle();
			for (int battle = 1; battle <= 3; battle++)
			{
				Assert.True(Racing.KnocksOutBoss(race, 5, WEATHER.SUNNY));
				// One battle of the skill's duration used up per pass; after three the friend's
				// attack boost has run out.
				race.PlayerData.ReduceRemainBattleSkill();
			}
			Assert.False(Racing.KnocksOutBoss(race, 5, WEATHER.SUNNY));
		}

		// The continue after a lost stage, bought in the race (the test's own calls set the store stand-in to pay and the
		// server stand-in to take its receipt): from RacePhase's purchase check on, its own steps buy a continue with shop_buy
		// and spend it with race_continue; the race goes on with the team's stamina back to full.
		[Fact]
		public void BoughtContinueResumesTheRace()
		{
			RaceManager race = Racing.BossBattle();
			RacePhase phase = (RacePhase)race.currentPhase;
			race.PlayerData.Damage(0);
			InAppPurchaseCtrl iap = InAppPurchaseCtrl.Instance;
			iap.getGoodsList();
			World.Until(() => !iap.misProccessing);
			// The cheapest goods of item type 2 by count.
			InAppPurchaseCtrl.AvailableGoods goods = iap.mAvailableGoodsList.FindAll(x => x.mShopGoods.mItemType == 2).OrderBy(x => x.mShopGoods.mNum).First();
			SetField(phase, "m_PurchaseGoods", goods);
			// Both flags are cleared in finally, so no other test buys or verifies for free.
			InAppPurchase.testPays = World.Server.testVerifies = true;
			try
			{
				World.Call(cb => Net.shop_purchase_check(Handler(phase, "requestShopPurchaseCheck") + cb, goods.mShopGoods.mProductID));
				Assert.Equal(RacePhase.STATE.CONTINUE_PURCHASE_WAIT, phase.m_State);
				// isFinishEntryAnime has no public setter, so it is set by reflection to let the
				// phase move past its wait.
				typeof(BasePhase).GetProperty("isFinishEntryAnime").SetValue(phase, true);
				World.Until(() => race.IsUseContinue);
			}
			finally { InAppPurchase.testPays = World.Server.testVerifies = false; }

			// The bought continue is spent: the player's count and the server's item count are
			// both back to 0.
			Assert.Equal(0, Data.player.charge_race_retry);
			lock (World.Server.Store) Assert.Equal(0, ((GameServer.Row)World.Server.Store.Player(Data.player.user_id)["charge_race_retry_item"]).Int("num"));
			race.InitStageData(race.StageNum);
			// After the continue, the first racer's stamina is back to its maximum.
			Assert.Equal(race.PlayerData.g_CharaData[0].g_StaminaMax, race.PlayerData.g_CharaData[0].g_Stamina);
		}

		// J10: race 1 (two stages of two battles) run as the session runs it, on RacePhase's registered prefab and its clips'
		// events: each battle started with its button, an assist count of one, the first racer dragged onto the ace's place and
		// the second onto the assist's, the battle result's next; each stage result's next. Every battle gets its rank, the race
		// is reported (race_result: the exp RacePhase made of it goes to the player) and StageResultPhase goes on to the Home
		// scene's result. A fixed seed: the same race each run.
		[Fact]
		public void RaceRunsOnItsTapsAndDrags()
		{
			(string device, string user, string other) = Racing.NewRacers();
			RaceSelectRaceListBasePhase.currentRaceType = MstRace.RACE_TYPE.NOMAL;	// as Home's main race banner sets it (HomePhase.cs:399)
			Racing.Supporter(other);
			Racing.Start(0);
			// Seeded after race_start and before the Race scene, so the race draws the same
			// numbers each run.
			UnityEngine.Random.seed = 28;
			RaceManager race = Racing.InRace();
			int exp = Data.player.exp;
			for (int stage = 0; stage < 2; stage++)
			{
				for (int battle = 0; battle < 2; battle++)
				{
					// The steps must come in this order: each one's button only shows once the one
					// before it has been handled.
					Once("bt_battle_start");
					Once("bt_assist_num_1");
					Once("RacerDrag0>AceRacerPos");
					Once("RacerDrag1>AssistRacerPos");
					Once("bt_next");
				}
				Once("bt_stage_next");
			}
			World.Until(() => GameCtrl.Instance.currentManager is HomeManager home && home.currentPhase is RaceResultResultPhase, 1800);
			for (int stage = 0; stage < 2; stage++)
				for (int battle = 0; battle < 2; battle++) Assert.InRange(race.ResultData.g_ResultRanking[stage, battle], 1, 5);
			Assert.True(Data.raceGetExp > 0);
			Assert.Equal(exp + Data.raceGetExp, Data.player.exp);
		}

		// J10: the retire, at the player's attack: the retire button's question (RetireDialog) and its yes, which RacePhase's
		// receiver takes by the value "retire" (RacePhase.cs:1060): the race left for the Home scene's list of the race's type.
		[Fact]
		public void RetireLeavesTheRaceForItsList()
		{
			(string device, string user, string other) = Racing.NewRacers();
			RaceSelectRaceListBasePhase.currentRaceType = MstRace.RACE_TYPE.NOMAL;
			Racing.Supporter(other);
			Racing.Start(0);
			RacePhase phase = (RacePhase)Racing.InRace().currentPhase;
			Once("bt_battle_start");
			// The retire button is only tapped once the player's attack has begun.
			World.Until(() => phase.m_State == RacePhase.STATE.PLAYER_ATTACK, 1800);
			Once("bt_retire");
			Once("dlg_bt_yes");
			World.Until(() => GameCtrl.Instance.currentManager is HomeManager home && home.currentPhase is RaceSelectNormalRaceListPhase, 1800);
		}

		// A line typed on the touch screen once its button is there (a drag: once its place takes it), tried each frame.
		static void Once(string line)
		{
			// Taps every frame until a tap lands on something, giving up after 1800 tries.
			World.Until(() => { UnityPlayer.Player.Tap(line); PlayerLoop.Step(); return UnityPlayer.Player.LastClicked != null; }, 1800);
		}
	}
}
