using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// A state-NG reply goes to NetworkCtrl's error handling: requestFailure files it under its error level, checkRequestError
	// hands it to GameCtrl.registErrorDialog (whose dialog is prefab content), and the dialog's button reaches GameCtrl.receiver.
	public class NetworkErrorTests
	{
		// The error level under which NetworkCtrl holds the failed request, once its error check has run.
		static NetworkCtrl.ERROR_LEVEL FiledLevel(Head.ERROR_CODE code)
		{
			IDictionary filed = Field<IDictionary>(Net, "mErrorRequestDic");
			NetworkCtrl.ERROR_LEVEL? level = null;
			World.Until(() =>
			{
				foreach (DictionaryEntry e in filed)
					foreach (RequestBase r in (IList)e.Value)
						if (r.head.err_code == code) level = (NetworkCtrl.ERROR_LEVEL)e.Key;
				return level != null;
			});
			PlayerLoop.Step();
			return level.Value;
		}

		// The error dialog that GameCtrl opened: its text on the OK button, then the OK tapped.
		static void PressOk(string text)
		{
			Assert.Equal(text, GameObject.Find("label_ok").GetComponent<UILabel>().text);
			Tap("dlg_bt_net_error_ok");
		}

		// J25: SESSION_EXPIRED is UNRECOVARY: its OK resets the session and starts again from Splash.
		[Fact]
		public void ExpiredSessionGoesBackToTheStart()
		{
			GameCtrl game = World.Login();
			World.Server.FailNext("player_get_data", (int)Head.ERROR_CODE.SESSION_EXPIRED);
			Data.startRequestPlayerData();
			Assert.Equal(NetworkCtrl.ERROR_LEVEL.UNRECOVARY, FiledLevel(Head.ERROR_CODE.SESSION_EXPIRED));

			List<string> loaded = new List<string>();
			Application.levelLoaded += loaded.Add;
			try
			{
				PressOk("トップへ");
				World.Until(() => loaded.Contains("Title") && game.currentManager.currentPhase is TitlePhase);
			}
			finally { Application.levelLoaded -= loaded.Add; }
			Assert.Equal(new[] { "Splash", "Title" }, loaded);
			Assert.Equal(string.Empty, NetworkCtrl.sessionId);
			Assert.False(Net.isRequestApi());
		}

		// Any other server error is RETRY: its OK sends the same request again, and its handler then runs.
		[Fact]
		public void AFailedRequestIsRetriedAndSucceeds()
		{
			GameCtrl game = World.Login();
			Data.updateCardList(new CardBag[0], 0, 0);
			World.Server.FailNext("player_get_card_list", (int)Head.ERROR_CODE.SYSTEM);
			Data.startRequestGetCardList();
			Assert.Equal(NetworkCtrl.ERROR_LEVEL.RETRY, FiledLevel(Head.ERROR_CODE.SYSTEM));
			Assert.Equal(0, Data.cardNum);

			PressOk("リトライ");
			World.Until(() => !Net.isRequestApi());
			Assert.Equal(10, Data.cardNum);
			Assert.NotEqual(string.Empty, NetworkCtrl.sessionId);
		}

		// A session reset with more requests queued than NetworkCtrl starts at once drops the unstarted ones without counting
		// them as ended connections: after a new login a failure still shows its dialog, and its retry lands.
		[Fact]
		public void SessionResetWithQueuedRequestsKeepsTheErrorCheck()
		{
			World.Login();
			for (int i = 0; i <= NetworkCtrl.CONNECTION_COUNT_MAX; i++)
				Data.startRequestGetFriendList();
			PlayerLoop.Step();
			Net.sessionReset();
			World.SessionAs("seed-device-1");
			World.Server.FailNext("player_get_card_list", (int)Head.ERROR_CODE.SYSTEM);
			Data.startRequestGetCardList();
			Assert.Equal(NetworkCtrl.ERROR_LEVEL.RETRY, FiledLevel(Head.ERROR_CODE.SYSTEM));

			PressOk("リトライ");
			World.Until(() => !Net.isRequestApi());
		}

		// KILL is PASS: its yes/no dialog shows the server's error title and body.
		[Fact]
		public void KilledRequestShowsItsErrorInAYesNoDialog()
		{
			GameCtrl game = World.Login();
			World.Server.FailNext("player_get_card_list", (int)Head.ERROR_CODE.KILL);
			Data.startRequestGetCardList();
			Assert.Equal(NetworkCtrl.ERROR_LEVEL.PASS, FiledLevel(Head.ERROR_CODE.KILL));

			NetworkErrorDialog dialog = CommonUiDialogCtrl.Instance.getDialog<NetworkErrorDialog>(Field<int>(game, "networkErrorDialogIdx"));
			Assert.Equal("エラー", dialog.caption);
			Assert.Contains("エラーコード -2", dialog.body);
			Assert.Equal("はい", GameObject.Find("label_yes").GetComponent<UILabel>().text);
		}

		// MAINTENANCE is MAINTE: on the Title (here at its login) it needs no dialog: the session is reset and the
		// maintenance page opens.
		[Fact]
		public void MaintenanceOnTheTitleOpensTheMaintenancePage()
		{
			GameCtrl game = World.Boot();
			Data.localData.deviceId = "seed-device-1";
			Data.localData.save();
			World.Server.FailNext("account_login", (int)Head.ERROR_CODE.MAINTENANCE);
			Tap("tapScreen");
			WebViewObject page = WebViewCtrl.Instance.GetComponent<WebViewObject>();
			World.Until(() => page.visibility);

			Assert.Contains("webto.php?target=maintenance", page.url);
			Assert.True(game.currentManager.uiRootCommonObject.collider.enabled);
			Assert.Equal(string.Empty, NetworkCtrl.sessionId);
		}
	}
}
