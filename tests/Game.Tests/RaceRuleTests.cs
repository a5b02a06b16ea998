using System.Linq;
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
			Assert.Equal(new[] { 1002, 1001, 1003, 1004, 1005, 1001 }, System.Array.ConvertAll(team.g_CharaData, c => c.g_CardId));
			Assert.Equal(MstSkillAce.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP, team.g_AceSkillData.g_SkillEffectType);
			Assert.Equal(MstSkillAce.SKILL_EFFECT_TYPE.ATTACK_UP, team.g_FreindSkillData.g_SkillEffectType);

			Assert.True(Racing.KnocksOutBoss(race, 0, WEATHER.SUNNY));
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
			InAppPurchaseCtrl.AvailableGoods goods = iap.mAvailableGoodsList.FindAll(x => x.mShopGoods.mItemType == 2).OrderBy(x => x.mShopGoods.mNum).First();
			SetField(phase, "m_PurchaseGoods", goods);
			InAppPurchase.testPays = World.Server.testVerifies = true;
			try
			{
				World.Call(cb => Net.shop_purchase_check(Handler(phase, "requestShopPurchaseCheck") + cb, goods.mShopGoods.mProductID));
				Assert.Equal(RacePhase.STATE.CONTINUE_PURCHASE_WAIT, phase.m_State);
				typeof(BasePhase).GetProperty("isFinishEntryAnime").SetValue(phase, true);
				World.Until(() => race.IsUseContinue);
			}
			finally { InAppPurchase.testPays = World.Server.testVerifies = false; }

			Assert.Equal(0, Data.player.charge_race_retry);
			lock (World.Server.Store) Assert.Equal(0, ((GameServer.Row)World.Server.Store.Player(Data.player.user_id)["charge_race_retry_item"]).Int("num"));
			race.InitStageData(race.StageNum);
			Assert.Equal(race.PlayerData.g_CharaData[0].g_StaminaMax, race.PlayerData.g_CharaData[0].g_Stamina);
		}
	}
}
