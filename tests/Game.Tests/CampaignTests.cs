using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J20 campaigns (serial codes, beginner missions, review) and J21 invites.
	public class CampaignTests
	{
		// A new account (the server's account_create), logged in as World.Login does; returns its user id.
		internal static string NewPlayer()
		{
			string device = "event-" + Guid.NewGuid().ToString("N");
			string userId;
			lock (World.Server.Store) userId = World.Server.Store.CreateAccount(device).Str("user_id");
			World.Login(device);
			return userId;
		}

		internal static void LoginAs(string userId)
		{
			World.Login(World.Server.Store.Accounts.Find(a => a.Str("user_id") == userId).Str("device_id"));
		}

		// A component on an inactive object: its methods run, its Update and Start do not (their widgets are prefab content).
		internal static T Inactive<T>() where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		// A phase on its own object, initialised by its own initPhase.
		internal static T Phase<T>() where T : BasePhase
		{
			T phase = new GameObject(typeof(T).Name).AddComponent<T>();
			phase.StartCoroutine(phase.initPhase());
			World.Until(() => phase.isFinishInit);
			return phase;
		}

		internal static object Run(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		internal static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		internal static int PresentCount()
		{
			RequestAPItoMSGP got = (RequestAPItoMSGP)World.Call(NetworkCtrl.Instance.player_get_present_list);
			return Cymemex.Server.Response.Data.createResponseDataList<Present>(got.response["present_list"] as IList).Count;
		}

		static Head.ERROR_CODE inputSerial(string code)
		{
			return World.Call(cb => NetworkCtrl.Instance.event_input_serial(cb, code)).head.err_code;
		}

		// J20: the serial banner list holds the running campaigns; a serial gives its reward once, then is refused.
		[Fact]
		public void SerialGivesItsRewardOnce()
		{
			string other = NewPlayer();
			NewPlayer();
			CampaignSerialInputPhase phase = Phase<CampaignSerialInputPhase>();
			Run(phase, "requestEventGetSerialDataSuccess", World.Call(NetworkCtrl.Instance.event_get_serial_data));
			Assert.Equal(new List<string> { "banner_serial_01" }, Get<List<string>>(phase, "mBannerFileList"));

			int presents = PresentCount();
			RequestAPItoMSGP got = (RequestAPItoMSGP)World.Call(cb => NetworkCtrl.Instance.event_input_serial(cb, "welcome2015"));
			Assert.Equal(Head.ERROR_CODE.NONE, got.head.err_code);
			Assert.NotEmpty(got.response["result_message"].ToString());
			Assert.Equal(presents + 1, PresentCount());

			Assert.Equal(Head.ERROR_CODE.SERIAL_RECEIVED, inputSerial("WELCOME2015"));
			Assert.Equal(Head.ERROR_CODE.SERIAL_INVALID, inputSerial("NOSUCHCODE"));
			Assert.Equal(Head.ERROR_CODE.SERIAL_TIME_OVER, inputSerial("OLDCAMPAIGN"));
			Assert.Equal(presents + 1, PresentCount());

			LoginAs(other);
			Assert.Equal(Head.ERROR_CODE.SERIAL_USED, inputSerial("WELCOME2015"));
		}

		// J20: a mission's button writes the review while the mission is not clear; the reward is then received once.
		[Fact]
		public void BeginnerMissionRewardAfterReview()
		{
			NewPlayer();
			CampainBeginnerListPhase phase = new GameObject("CampainBeginnerListPhase").AddComponent<CampainBeginnerListPhase>();
			typeof(CampainBeginnerListPhase).GetField("mItemObjList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(phase, new List<GameObject>());
			Func<PlayerBegginerAchievement> review = () => Get<List<PlayerBegginerAchievement>>(phase, "mAchievementList").Find(a => a.scene_type == PlayerBegginerAchievement.SCENE_TYPE.REVIEW);
			Run(phase, "requestBegginerAchievementList");
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			Assert.False(review().is_clear);

			int presents = PresentCount();
			CtrlObject button = new GameObject("bt_get").AddComponent<CtrlObject>();
			button.strVal = "bt_get";
			button.intVal = review().achievement_id;
			phase.StartCoroutine(phase.receiver(button.gameObject));
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			Assert.True(review().is_clear && !review().is_receive);
			Assert.Equal(presents, PresentCount());

			// the reward request as the phase makes it (its result dialog is prefab content)
			int id = review().achievement_id;
			Assert.Equal(Head.ERROR_CODE.NONE, World.Call(cb => NetworkCtrl.Instance.player_beginner_achievement_get_reward(cb, id)).head.err_code);
			Run(phase, "requestBegginerAchievementList");
			World.Until(() => !NetworkCtrl.Instance.isRequestApi());
			Assert.True(review().is_receive);
			Assert.Equal(presents + 1, PresentCount());
		}

		// J21: a friend's invite code gives both players the reward, once; one's own code is refused.
		[Fact]
		public void InviteCodeRewardsBoth()
		{
			string inviter = NewPlayer();
			RequestAPItoMSGP data = (RequestAPItoMSGP)World.Call(NetworkCtrl.Instance.event_get_invite_data);
			string code = data.response["invite_code"].ToString();
			int inviteId = int.Parse(data.response["invite_id"].ToString());
			int inviterPresents = PresentCount();

			string invited = NewPlayer();
			int presents = PresentCount();
			string own = ((RequestAPItoMSGP)World.Call(NetworkCtrl.Instance.event_get_invite_data)).response["invite_code"].ToString();
			Assert.Equal(Head.ERROR_CODE.INVITE_MYSELF, World.Call(cb => NetworkCtrl.Instance.event_input_invite(cb, inviteId, own)).head.err_code);
			Assert.Equal(Head.ERROR_CODE.NONE, World.Call(cb => NetworkCtrl.Instance.event_input_invite(cb, inviteId, code)).head.err_code);
			Assert.Equal(Head.ERROR_CODE.INVITE_ALREADY_GET_REWARD, World.Call(cb => NetworkCtrl.Instance.event_input_invite(cb, inviteId, code)).head.err_code);
			Assert.Equal(presents + 1, PresentCount());

			LoginAs(inviter);
			Assert.Equal(inviterPresents + 1, PresentCount());
			data = (RequestAPItoMSGP)World.Call(NetworkCtrl.Instance.event_get_invite_data);
			List<PlayerSimple> list = Cymemex.Server.Response.Data.createResponseDataList<PlayerSimple>(data.response["event_invite_success_list"] as IList);
			Assert.Equal(invited, Assert.Single(list).user_id);
		}
	}
}
