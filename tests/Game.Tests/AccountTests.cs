using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// TitlePhase's account steps (its screen is prefab content): each request as the phase makes it, then the phase's own handler.
	public class AccountTests
	{
		static string NextStep(TitlePhase title) { return Field<object>(title, "mDialogNextStep").ToString(); }

		// A start on a device that keeps no device id: Title, HOST_GET, ACCOUNT_EXISTS (nothing kept), a new unique id.
		static TitlePhase StartNewDevice()
		{
			TitlePhase title = (TitlePhase)World.Boot().currentManager.currentPhase;
			Invoke(title, "requestHostGetUrlSuccess", World.Call(Net.host_get_url));
			Data.localData.deviceId = string.Empty;
			Data.localData.save();
			Assert.True(Data.loadLocalData());
			Assert.Equal(string.Empty, Data.localData.deviceId);
			Invoke(title, "requestAccountGetUniqueIdSuccess", World.Call(Net.account_get_unique_id));
			Assert.Equal("ACCOUNT_MOVE_CONFIRM_DIALOG_INI", Field<object>(title, "mStep").ToString());
			return title;
		}

		// ACCOUNT_LOGIN and MASTER_DATA_ALL_CHECK, then the session's player.
		static Player LogIn(TitlePhase title)
		{
			Invoke(title, "requestAccountLoginSuccess", World.Call(cb => Net.account_login(Data.deviceId, cb)));
			Assert.Equal("MASTER_DATA_ALL_CHECK_INI", Field<object>(title, "mStep").ToString());
			Invoke(title, "requestMasterDataAllHashGetSuccess", World.Call(Net.master_data_all_hash_get));
			Data.startRequestPlayerData();
			World.Until(() => !Net.isRequestApi());
			return Data.player;
		}

		static string CreateAccount(TitlePhase title)
		{
			RequestAPItoMSGP created = (RequestAPItoMSGP)World.Call(cb => Net.account_create(Data.deviceId, cb));
			Invoke(title, "requestAccountCreateSuccess", created);
			Assert.Equal("ACCOUNT_CREATE_SUCCESS_INI", NextStep(title));
			return created.response["user_id"].ToString();
		}

		// J2: a new device gets a unique id and a new account; the next start logs in with the device id kept in LocalData.
		[Fact]
		public void NewAccountLogsInWithTheKeptDeviceId()
		{
			TitlePhase title = StartNewDevice();
			string deviceId = Data.deviceId;
			string userId = CreateAccount(title);

			title = (TitlePhase)World.Boot().currentManager.currentPhase;
			Assert.True(Data.loadLocalData());
			Assert.Equal(deviceId, Data.localData.deviceId);
			Data.setDeviceId(Data.localData.deviceId);
			Assert.Equal(userId, LogIn(title).user_id);
		}

		// J3: the takeover code (user id + account_get_password) moves the account to a new device; the old device's
		// kept id then logs in to nothing and is cleared (TitlePhase goes back to ACCOUNT_EXISTS).
		[Fact]
		public void TakeoverCodeMovesTheAccount()
		{
			TitlePhase title = StartNewDevice();
			string oldDevice = Data.deviceId;
			CreateAccount(title);
			string userId = LogIn(title).user_id;
			TakeoverCodeConfirmPhase confirm = Inactive<TakeoverCodeConfirmPhase>();
			Invoke(confirm, "requestAccountGetPasswordSuccess", World.Call(Net.account_get_password));
			string password = Field<string>(confirm, "mPassword");

			title = StartNewDevice();
			RequestBase moved = World.Call(cb => Net.account_move(userId, password, Data.deviceId, cb));
			Invoke(title, "requestAccountMoveSuccess", moved);
			Assert.Equal(Head.ERROR_CODE.NONE, moved.head.err_code);
			Assert.Equal("ACCOUNT_MOVE_SUCCESS_INI", NextStep(title));
			string newDevice = Data.deviceId;
			Assert.True(Data.loadLocalData());
			Assert.Equal(newDevice, Data.localData.deviceId);
			Assert.Equal(userId, LogIn(title).user_id);

			Data.setDeviceId(oldDevice);
			RequestBase old = World.Call(cb => Net.account_login(oldDevice, cb));
			Assert.Equal(Head.ERROR_CODE.ACCOUNT_NOT_EXSITS, old.head.err_code);
			Invoke(title, "requestAccountLoginSuccess", old);
			Assert.Equal("ACCOUNT_EXISTS_INI", NextStep(title));
			Assert.Equal(string.Empty, Data.localData.deviceId);
		}

		// A wrong password or user id is refused with the code the client knows; TitlePhase shows the server's message
		// and goes back to the code input, keeping no device id.
		[Fact]
		public void AWrongTakeoverCodeIsRefused()
		{
			TitlePhase title = StartNewDevice();
			(string user, string password, Head.ERROR_CODE code)[] wrong = {
				("100000002", "wrongpass", Head.ERROR_CODE.ACCOUNT_INVALID_PASSWORD),
				("999999999", "seedpass2", Head.ERROR_CODE.ACCOUNT_NOT_EXSITS),
			};
			foreach (var w in wrong)
			{
				RequestBase refused = World.Call(cb => Net.account_move(w.user, w.password, Data.deviceId, cb));
				Assert.Equal(w.code, refused.head.err_code);
				Invoke(title, "requestAccountMoveSuccess", refused);
				Assert.Equal("ACCOUNT_MOVE_FAILED_INI", NextStep(title));
				Assert.Equal(refused.head.err_msg, Field<object>(title, "mResponseErrMsg"));
				Assert.True(Data.loadLocalData());
				Assert.Equal(string.Empty, Data.localData.deviceId);
			}
		}
	}
}
