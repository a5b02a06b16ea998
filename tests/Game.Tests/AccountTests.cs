using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// TitlePhase's own account steps from the start: the tap, its dialogs' buttons, the code typed into the takeover dialog.
	public class AccountTests
	{
		/// <summary>
		/// mStep is private and read by reflection, then compared by its enum name, so renaming a
		/// step fails these tests only at run time.
		/// </summary>
		static string Step() { return Field<object>(GameCtrl.Instance.currentManager.currentPhase, "mStep").ToString(); }
		static void UntilStep(string step) { World.Until(() => Step() == step); }

		// The start on a device that keeps no device id, tapped: a new unique id and the account-move question.
		static void StartNewDevice()
		{
			Boot();
			// An empty device id, saved before the tap, makes the start go to the account-move
			// question.
			Data.localData.deviceId = string.Empty;
			Data.localData.save();
			Tap("tapScreen");
			UntilStep("ACCOUNT_MOVE_CONFIRM_DIALOG");
		}

		// The takeover code typed on the device keyboard into the account-move dialog and sent with its OK button.
		static void EnterCode(string userId, string password)
		{
			Tap("input_user_id=" + userId);
			Tap("input_password=" + password);
			PlayerLoop.Step();	// the panel enables its OK button once both are filled in
			Tap(TakeoverCodeInputPanelCtrl.EVENT_BT_OK);
		}

		// J2: a new device answers no to the account move, gets a new account and goes on to the next scene as its player;
		// the next start logs in with the device id kept in LocalData, with no question.
		[Fact]
		public void NewAccountLogsInWithTheKeptDeviceId()
		{
			StartNewDevice();
			Tap(DialogWindow.DLG_BT_NO);
			UntilStep("ACCOUNT_CREATE_SUCCESS");
			Tap(DialogWindow.DLG_BT_OK);
			ToNextScene(GameCtrl.Instance);
			string deviceId = Data.deviceId, userId = Data.player.user_id;
			// The server's account row for this user must hold the same device id the client
			// keeps.
			lock (Server.Store) Assert.Equal(deviceId, Server.Store.Accounts.Find(a => a.Str("user_id") == userId).Str("device_id"));

			// This start keeps the device id saved above, so it logs straight in with no question
			// to wait for.
			Boot();
			Tap("tapScreen");
			ToNextScene(GameCtrl.Instance);
			Assert.Equal(deviceId, Data.localData.deviceId);
			Assert.Equal(userId, Data.player.user_id);
		}

		// J3: the takeover code that TakeoverCodeConfirmPhase (as its manager builds it) shows on its panel (the user id and the
		// password its startPhase asks for), typed on a new device, moves the account there; the old device's kept id then logs
		// in to nothing, is cleared, and TitlePhase asks the account-move question again.
		[Fact]
		public void TakeoverCodeMovesTheAccount()
		{
			string userId = NewPlayer();
			string oldDevice = Data.deviceId;
			TakeoverCodeConfirmPhase confirm = InHome<TakeoverCodeConfirmPhase>();
			World.Until(() => confirm.isFinishEntryAnime);
			TakeoverCodeConfirmPanelCtrl panel = confirm.GetComponentInChildren<TakeoverCodeConfirmPanelCtrl>();
			Assert.Equal("[[ffff00]" + userId + "[ffffff]]", panel.getLabel("label_player_id").text);
			string password = panel.getLabel("label_password").text;

			StartNewDevice();
			Tap(DialogWindow.DLG_BT_YES);
			UntilStep("ACCOUNT_MOVE_INPUT");
			// The label wraps the password in 9 characters of colour on each side, as the user id
			// above is wrapped. For example, "[[ffff00]abc[ffffff]]" is 21 long, and Substring(9,
			// 3) gives "abc".
			EnterCode(userId, password.Substring(9, password.Length - 18));	// the password without its colours
			UntilStep("ACCOUNT_MOVE_SUCCESS");
			Tap(DialogWindow.DLG_BT_OK);
			ToNextScene(GameCtrl.Instance);
			Assert.Equal(userId, Data.player.user_id);
			Assert.NotEqual(oldDevice, Data.localData.deviceId);

			Boot();
			// The old device's id is put back after the move; the server no longer ties it to the
			// account.
			Data.localData.deviceId = oldDevice;
			Data.localData.save();
			Tap("tapScreen");
			UntilStep("ACCOUNT_MOVE_CONFIRM_DIALOG");
			// The assertion below checks LocalData as it is loaded again, not only the copy in
			// memory.
			Assert.True(Data.loadLocalData());
			Assert.Equal(string.Empty, Data.localData.deviceId);
		}

		// A wrong takeover code is refused; TitlePhase shows the reply's message, its OK goes back to the code input, and no
		// device id is kept.
		[Fact]
		public void AWrongTakeoverCodeIsRefused()
		{
			StartNewDevice();
			Tap(DialogWindow.DLG_BT_YES);
			UntilStep("ACCOUNT_MOVE_INPUT");
			EnterCode("100000002", "wrongpass");
			UntilStep("ACCOUNT_MOVE_FAILED");
			// The body is the error's message, a newline, then its code.
			Assert.Equal(GameServer.Err.Message(GameServer.Err.ACCOUNT_INVALID_PASSWORD) + "\nエラーコード " + GameServer.Err.ACCOUNT_INVALID_PASSWORD,
				((OkDialog)Object.FindObjectOfType(typeof(OkDialog))).body);
			Tap(DialogWindow.DLG_BT_OK);
			UntilStep("ACCOUNT_MOVE_INPUT");
			Assert.True(Data.loadLocalData());
			Assert.Equal(string.Empty, Data.localData.deviceId);
		}
	}
}
