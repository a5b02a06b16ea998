using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J11: the race result. RacePhase's own steps report the race (race_result), StageResultPhase ends it, and
	// RaceResultResultPhase takes the player on to the supporter: a friend request or a comment.
	public class RaceResultTests
	{
		// Race 1 won at its boss: the boss knocked out and its card drawn, first place in the battle, then the race over
		// and reported as RacePhase does at its last stage result; then on to StageResultPhase.
		static RaceManager WinRace(bool friends = false)
		{
			RaceManager race = Racing.BossBattle(friends);
			RacePhase phase = (RacePhase)race.currentPhase;
			// The ace must win in sunshine before the boss can be knocked out for the result.
			Assert.True(Racing.KnocksOutBoss(race, 0, RaceBattleData.WEATHER_TYPE.SUNNY));
			phase.BattleRace.KnockBoss();
			phase.BattleRace.JudgeGetRareCard();
			race.PlayerRanking = 1;
			Invoke(phase, "ProcGetBattleBonusPoint");
			// With StageNum at its max, CreateResultData treats this as the last stage's result.
			race.StageNum = race.StageNumMax;
			// The result data has to exist before RequestRaceResult sends it.
			Invoke(phase, "CreateResultData");
			Invoke(phase, "RequestRaceResult");
			// race_result's reply is handled before the phase changes.
			World.Until(() => phase.m_State == RacePhase.STATE.RESULT_CONNECT_END);
			race.changePhase(StageResultPhase.PHASE_NAME);
			World.Until(() => GameCtrl.Instance.currentManager is HomeManager home && home.currentPhase is RaceResultResultPhase);
			return race;
		}

		// J11: the reported race: money, exp and the boss's card go to the player (marked new only if the player never had
		// it), the supporter's friend points too, as RaceResultResultPhase's startPhase reloads them; the race's record, as
		// the race list phase (as HomeManager builds it) reads it, shows it cleared with its battle points, its rank and the
		// boss reward got.
		[Fact]
		public void ReportedRaceRewardsThePlayerAndKeepsTheRecord()
		{
			WinRace();
			// JudgeGetRareCard's draw decides between the rare and the normal reward, so the test
			// follows whichever list got the id.
			bool rare = Data.getRaceBossRareRewardIdList().Count > 0;
			int rewardId = rare ? Data.getRaceBossRareRewardIdList()[0] : Data.getRaceBossRewardIdList()[0];
			int item = rare ? Data.mstRaceBossRareRewardAll.getDataList(1).Find(x => x.reward_id == rewardId).item_id
				: Data.mstRaceBossRewardAll.getDataList(1).Find(x => x.reward_id == rewardId).item_id;
			// 6 = the five starting cards + the boss's card.
			World.Until(() => Data.cardNum == 6 && !Net.isRequestApi());	// the five first cards and the boss's
			List<int> won = Data.getCardList(SortDialog.SORT_TYPE.TYPE_LOW).Select(c => c.item_id).ToList();
			// Each starting card is taken out once; whatever is left must be exactly the boss's
			// card.
			foreach (int start in new[] { 1001, 1002, 1003, 1004, 1005 }) Assert.True(won.Remove(start));
			Assert.Equal(new[] { item }, won);
			// The starting cards are 1001 to 1005, so only a card outside them is new.
			Assert.Equal(item > 1005 ? new[] { item } : new int[0], Data.getRaceNewCardIdList());
			// preMoney and preExp are what the phase kept from before the race's rewards were
			// added.
			Assert.Equal(RaceResultResultPhase.preMoney + Data.raceGetMoney, Data.player.money);
			Assert.Equal(RaceResultResultPhase.preExp + Data.raceGetExp, Data.player.exp);
			Assert.Equal(Data.raceSupporter.add_friend_point, Data.player.friend_point);

			RaceSelectNormalRaceListPhase races = InHome<RaceSelectNormalRaceListPhase>();
			World.Until(() => races.isFinishEntryAnime);
			UserRace record = Field<List<UserRace>>(races, "mUserRaceList").Find(x => x.race_id == 1);
			// Race 1, stage 1, index 1: the second battle, the boss battle that BossBattle sets up
			// with BattleNum = 1.
			int points = Data.mstRaceStageBattleAll.getDataAll(1, 1)[1].get_battle_point1;
			Assert.True(record.is_clear);
			Assert.Equal(points, record.clear_battle_point);
			Assert.Equal(points, record.getStageClearBattlePoint(1));
			Assert.True(record.isGetReward(rare ? UserRace.REWARD_TYPE.BOSS_RARE : UserRace.REWARD_TYPE.BOSS_NORMAL, rewardId));
			// This race's one clear was at rank C.
			Assert.Equal(1, record.getCleaerNum(MstRaceRank.RANK.C));
		}

		// The result's screens (as the start registers them, their clips' events driving them): the first counts the race's
		// money up to the player's and brings its next button in; that button closes it and the second brings in its buttons,
		// whose "next" leads to the supporter: a friend's to a comment (its handler's dialog shows the greeting's friend points),
		// anyone else's to a friend request; what is sent there reaches the supporter, as the supporter's comment history and
		// pending list (as HomeManager builds them) show it on their panels once their startPhase has read it.
		[Theory, InlineData(false), InlineData(true)]
		public void ResultLeadsToTheSupporter(bool friends)
		{
			WinRace(friends);
			string user = Data.player.user_id, supporter = Data.raceSupporter.user_id;
			BasePhase result = GameCtrl.Instance.currentManager.currentPhase;
			RaceResultResult1 screen1 = null;
			// The lookup is repeated each frame until the screen exists and next_bt_in has moved
			// its button to y = -300; the long limit covers the money count-up.
			World.Until(() => (screen1 = result.GetComponentInChildren<RaceResultResult1>()).nextBtObj.transform.localPosition == Vector3.up * -300, 3000);	// its next_bt_in
			Assert.Equal((RaceResultResultPhase.preMoney + Data.raceGetMoney).ToString(), Util.findChildRecursion(screen1.transform, "label_total_money").GetComponent<UILabel>().text);
			World.Tap("bt_next");
			RaceResultResult2 screen2 = result.GetComponentInChildren<RaceResultResult2>();
			// The second screen's buttons are in once they reach the origin.
			World.Until(() => screen2.buttonsObj.transform.localPosition == Vector3.zero, 900);
			// Until next_bt is tapped, the result phase stays current.
			Assert.IsType<RaceResultResultPhase>(GameCtrl.Instance.currentManager.currentPhase);
			World.Tap("next_bt");
			World.Until(() => !(GameCtrl.Instance.currentManager.currentPhase is RaceResultResultPhase));
			BasePhase phase = GameCtrl.Instance.currentManager.currentPhase;

			if (friends)
			{
				Assert.IsType<RaceResultFriendCommentPhase>(phase);
				int points = Data.player.friend_point;
				// The phase's handler runs before cb, so Call only returns once the handler has
				// run.
				World.Call(cb => Net.player_send_comment(Handler(phase, "requestSendCommentSuccess") + cb, supporter, "ありがとう"));
				FriendGreetCompleteDialog done = CommonUiDialogCtrl.Instance.getDialog<FriendGreetCompleteDialog>(Field<int>(phase, "mDialogIdx"));
				Assert.True(Data.player.friend_point > points);
				// The dialog's text ends with "points before→points after", for example "0→10".
				Assert.EndsWith(points + "→" + Data.player.friend_point, done.widgetCtrl.getLabel("label_body_sub").text);
				// From here the session is the supporter's, so the supporter's own lists are read.
				SessionAs(DeviceOf(supporter));
				FriendGreetHistoryListPhase history = InHome<FriendGreetHistoryListPhase>();
				World.Until(() => history.isFinishEntryAnime);
				Comment comment = Assert.Single(history.GetComponentsInChildren<FriendGreetPanelCtrl>()).comment;
				Assert.Equal(user, comment.player.user_id);
				Assert.Equal("ありがとう", comment.text);
			}
			else
			{
				Assert.IsType<RaceResultFriendRequestPhase>(phase);
				// The friend request must be accepted with no error code before the supporter's
				// side is checked.
				Assert.Equal(Head.ERROR_CODE.NONE, World.Call(cb => Net.player_send_friend(Handler(phase, "requestSendFriendSuccess") + cb, supporter, "ありがとう")).head.err_code);
				SessionAs(DeviceOf(supporter));
				FriendPendingListPhase pending = InHome<FriendPendingListPhase>();
				World.Until(() => pending.isFinishEntryAnime);
				FriendRequest request = Assert.Single(pending.GetComponentsInChildren<FriendPendingPanelCtrl>()).friendRequest;
				Assert.Equal(user, request.player.user_id);
				Assert.Equal("ありがとう", request.text);
			}
		}
	}
}
