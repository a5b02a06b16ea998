using System.Collections.Generic;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J19: the friend phases' requests, answered by the server stand-in, read by the phases' own handlers.
	public class FriendTests
	{
		// Runs a phase's own (private) request handler on a widget-less phase object; returns the phase.
		static T Handle<T>(string handler, RequestBase r) where T : BasePhase
		{
			T phase = Phase<T>();
			Invoke(phase, handler, r);
			return phase;
		}

		static Head.ERROR_CODE Code(RequestBase r) { return r.head.err_code; }

		// The friend list as FriendListPhase reads it into DataFrameCtrl.
		static void ReadFriends()
		{
			Handle<FriendListPhase>("requestPlayerGetFriendListSuccess", World.Call(Net.player_get_friend_list));
		}

		static List<FriendRequest> Pending()
		{
			return Field<List<FriendRequest>>(Handle<FriendPendingListPhase>("requestPlayerGetPendingFriendListSuccess", World.Call(Net.player_get_pending_friend_list)), "mFriendRequestList");
		}

		// J19: search by id and send a request (its dialog says so, from the dialog table); the other sees it pending and agrees; both are friends; a greeting credits the
		// friend points that FriendInfoGreetPanelCtrl announces (FriendInfoPhase's handler takes them) and shows.
		[Fact]
		public void RequestAgreedMakesFriendsAndGreetingShows()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();

			World.Login(aDevice);
			Handle<FriendSearchPhase>("requestPlayerGetSimpleDataSuccess", World.Call(cb => Net.player_get_simple_data(cb, b)));
			PlayerSimple found = FriendSearchResultPhase.foundPlayer;
			Assert.Equal(b, found.user_id);
			FriendSearchResultPhase result = Phase<FriendSearchResultPhase>();
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb + Handler(result, "requestPlayerSendFriendSuccess"), found.user_id, "よろしく"))));
			OkDialog sent = CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(result, "mRequestCompleteDialogId"));
			Assert.Equal(found.player_name + "さんにフレンド申請を送りました", sent.body);	// the dialog table's row, as the handler fills it

			World.Login(bDevice);
			FriendRequest request = Assert.Single(Pending());
			Assert.Equal(a, request.player.user_id);
			Assert.Equal("よろしく", request.text);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_agree_friend(cb, request.player.user_id, ""))));
			ReadFriends();
			Assert.True(DataFrameCtrl.Instance.isFriend(a));
			FriendInfoPhase info = Handle<FriendInfoPhase>("requestEventGetParameterListSuccess", World.Call(Net.event_get_parameter_list));
			int points = DataFrameCtrl.Instance.player.friend_point + DataFrameCtrl.Instance.getEventGetFriendPoint(INFO_SELECTION_TYPE.REQUEST_FRIEND);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_comment(cb + Handler(info, "requestPlayerSendCommentSuccess"), a, "こんにちは"))));
			Assert.Equal(points, DataFrameCtrl.Instance.player.friend_point);

			World.Login(aDevice);
			Assert.True(DataFrameCtrl.Instance.isFriend(b));
			FriendGreetHistoryListPhase history = Handle<FriendGreetHistoryListPhase>("requestPlayerGetCommentListSuccess", World.Call(Net.player_get_comment_list));
			Comment comment = Assert.Single(Field<List<Comment>>(history, "mCommentList"));
			Assert.Equal(b, comment.player.user_id);
			Assert.Equal("こんにちは", comment.text);
		}

		// A search for an unknown id comes as a soft error (state OK) to FriendSearchPhase's handler: it shows the error dialog
		// and stays, no player found.
		[Fact]
		public void SearchOfUnknownIdShowsTheErrorAndStays()
		{
			World.Login();
			FriendSearchResultPhase.foundPlayer = null;
			FriendSearchPhase phase = Phase<FriendSearchPhase>();
			RequestBase refused = World.Call(cb => Net.player_get_simple_data(cb + Handler(phase, "requestPlayerGetSimpleDataSuccess"), "999999999"));
			Assert.Equal(refused.head.err_msg, ErrorDialog(phase).body);
			Assert.Null(FriendSearchResultPhase.foundPlayer);
			Assert.False(GameCtrl.Instance.currentManager.isPhaseChanging);
		}

		// A request to a friend or a second request is refused; a cancelled request can no longer be agreed to;
		// a rejected one leaves nothing pending and no friendship.
		[Fact]
		public void RefusedCancelledAndRejectedRequestsMakeNoFriends()
		{
			World.Login();
			Assert.Equal(Head.ERROR_CODE.FRIEND_ALREADY, Code(World.Call(cb => Net.player_send_friend(cb, "100000002", ""))));
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();

			SessionAs(aDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			Assert.Equal(Head.ERROR_CODE.FRIEND_NOW_REQUESTING, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			FriendRequestListPhase sentList = Handle<FriendRequestListPhase>("requestPlayerGetRequestListSuccess", World.Call(Net.player_get_request_friend_list));
			FriendRequest sent = Assert.Single(Field<List<FriendRequest>>(sentList, "mFriendRequestList"));
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_cancel_friend(cb, sent.player.user_id))));

			SessionAs(bDevice);
			Assert.Empty(Pending());
			Assert.Equal(Head.ERROR_CODE.FRIEND_CANCELED, Code(World.Call(cb => Net.player_agree_friend(cb, a, ""))));

			SessionAs(aDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			SessionAs(bDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_reject_friend(cb, Assert.Single(Pending()).player.user_id))));
			Assert.Empty(Pending());
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
		}

		// FriendInfoPhase's favourite set/unset shows in PlayerFriend.is_favorite; removing a friend ends it on both sides.
		[Fact]
		public void FavouriteAndRemoveFriend()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();
			SessionAs(aDevice);
			World.Call(cb => Net.player_send_friend(cb, b, ""));
			SessionAs(bDevice);
			World.Call(cb => Net.player_agree_friend(cb, a, ""));

			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_set_favorite(cb, a))));
			ReadFriends();
			Assert.True(DataFrameCtrl.Instance.getFriend(a).is_favorite);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_unset_favorite(cb, a))));
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.getFriend(a).is_favorite);

			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_unset_friend(cb, a))));
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
			SessionAs(aDevice);
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(b));
		}
	}
}
