using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J20 campaigns (serial codes, beginner missions, review) and J21 invites.
	public class CampaignTests
	{
		// J20: CampaignSerialInputPhase (as HomeManager builds it) reads the running campaigns' banners in its startPhase; a
		// serial typed into its field and sent with its button shows the server's result and its present arrives; sent again,
		// the phase shows the server's refusal and nothing more arrives.
		[Fact]
		public void SerialGivesItsRewardOnce()
		{
			NewPlayer();
			CampaignSerialInputPhase phase = InHome<CampaignSerialInputPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			Assert.Equal(new List<string> { "banner_serial_01" }, Field<List<string>>(phase, "mBannerFileList"));

			int presents = PresentCount();
			Tap("input_serial=welcome2015");
			Tap("bt_send");
			SerialInputCompleteDialog done = null;
			// The dialog opens before the reply fills its body; wait for both.
			World.Until(() => (done = CommonUiDialogCtrl.Instance.getDialog<SerialInputCompleteDialog>(Field<int>(phase, "mSerialInputCompleteDialogId"))) != null && done.body != "");
			Assert.EndsWith("をプレゼントBOXに送りました", done.body);
			Assert.Equal(presents + 1, PresentCount());

			Tap("CampaignSerialInputPhase_DialogSerialInputOk");	// its OK goes on to the presents; then the serial phase again
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is PresentListPhase list && list.isFinishEntryAnime && !Net.isRequestApi());
			phase = InHome<CampaignSerialInputPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			// The same serial in capitals is refused as already received, so the serial matches
			// regardless of case.
			Tap("input_serial=WELCOME2015");
			Tap("bt_send");
			Assert.StartsWith("このシリアルコードの報酬は受け取り済みです", ErrorDialog(phase).body);
			// The refusal sends no second present.
			Assert.Equal(presents + 1, PresentCount());
		}

		// J20: CampainBeginnerListPhase (as HomeManager builds it) reads the missions in its startPhase; a mission's button (the
		// review mission's item in its list) writes the review while the mission is not clear; pressed again, it receives the reward once (the phase's result
		// dialog says so) and the list read again shows it received.
		[Fact]
		public void BeginnerMissionRewardAfterReview()
		{
			NewPlayer();
			CampainBeginnerListPhase phase = InHome<CampainBeginnerListPhase>();
			// The lambda reads the field on every call, so it sees the list the phase reads again,
			// not a stale copy.
			Func<PlayerBegginerAchievement> review = () => Field<List<PlayerBegginerAchievement>>(phase, "mAchievementList").Find(a => a.scene_type == PlayerBegginerAchievement.SCENE_TYPE.REVIEW);
			World.Until(() => review() != null);
			Assert.False(review().is_clear);

			int presents = PresentCount();
			// the review mission's button in the list the phase laid out
			CtrlObject button = null;
			// The mission's button is matched by its name and by intVal holding the mission's
			// achievement id.
			World.Until(() => (button = Array.Find(phase.GetComponentsInChildren<CtrlObject>(), b => b.name == "bt_get" && b.intVal == review().achievement_id)) != null);
			// receiver is run as the button's press would run it.
			phase.StartCoroutine(phase.receiver(button.gameObject));
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			// The first press only clears the mission; no reward is sent yet.
			Assert.True(review().is_clear && !review().is_receive);
			Assert.Equal(presents, PresentCount());

			phase.StartCoroutine(phase.receiver(button.gameObject));
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			// The second press receives the reward; the phase's result dialog reports it.
			Assert.EndsWith("をプレゼントBOXに送りました", CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(phase, "mDialogIdx")).body);
			Assert.True(review().is_receive);
			Assert.Equal(presents + 1, PresentCount());
		}

		// InviteMenuPhase as HomeManager builds it, once its startPhase has registered its dialogs and read the invite data.
		static InviteMenuPhase InviteMenu()
		{
			InviteMenuPhase phase = InHome<InviteMenuPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			return phase;
		}

		// J21: InviteMenuPhase keeps the player's invite data and shows the code on its panel; a friend's code, sent as the
		// phase's send button sends it (with its invite id) into its handler, gives both players the reward and shows the
		// server's message in the phase's dialog; the inviter's phase then keeps the invited player, whom the invited list shows.
		[Fact]
		public void InviteCodeRewardsBoth()
		{
			string inviter = NewPlayer();
			InviteMenuPhase phase = InviteMenu();
			string code = Field<InviteMenuPhase.InviteData>(phase, "mInviteData").invite_code;
			Assert.Contains(code, phase.GetComponentInChildren<InviteMenuPanelCtrl>().mInviteCodeLabel.GetComponent<UILabel>().text);
			// sInvitePlayerList is static; a new inviter starts with it empty.
			Assert.Empty(InviteListPhase.sInvitePlayerList);
			int inviterPresents = PresentCount();

			string invited = NewPlayer();
			phase = InviteMenu();
			int presents = PresentCount();
			int inviteId = Field<InviteMenuPhase.InviteData>(phase, "mInviteData").invite_id;
			// The invited player's own invite id is sent with the inviter's code into the phase's
			// handler.
			RequestAPItoMSGP got = (RequestAPItoMSGP)World.Call(cb => NetworkCtrl.Instance.event_input_invite(cb + Handler(phase, "requestEventInputInviteCodeSuccess"), inviteId, code));
			Assert.Equal(got.response["result_message"].ToString(), CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(phase, "mOkDialogIdx")).body);
			Assert.Equal(presents + 1, PresentCount());

			LoginAs(inviter);
			// The inviter gets a present too.
			Assert.Equal(inviterPresents + 1, PresentCount());
			// The menu's startPhase reads the invite data before the list phase shows it.
			InviteMenu();
			InviteListPhase list = InHome<InviteListPhase>();
			World.Until(() => list.isFinishEntryAnime);
			Assert.Equal(invited, Assert.Single(list.GetComponentsInChildren<InvitedCardPanelCtrl>()).playerSimple.user_id);
		}
	}
}
