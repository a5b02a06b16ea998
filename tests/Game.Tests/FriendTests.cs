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

		// FriendInfoPhase as its manager builds it, for the friend picked as FriendListPhase's panel does; its startPhase's own
		// request (the event parameters) answered.
		static FriendInfoPhase Info(PlayerFriend friend)
		{
			FriendInfoPhase.setFriend(friend, friend.is_favorite);
			FriendInfoPhase info = InHome<FriendInfoPhase>();
			World.Until(() => Data.eventParamList.Count > 0 && !Net.isRequestApi());
			return info;
		}

		static List<FriendRequest> Pending()
		{
			return Field<List<FriendRequest>>(Handle<FriendPendingListPhase>("requestPlayerGetPendingFriendListSuccess", World.Call(Net.player_get_pending_friend_list)), "mFriendRequestList");
		}

		// J19: search by id and send a request (its dialog says so, from the dialog table); the other sees it pending and agrees; both are friends; a greeting to the
		// friend picked from the list credits the friend points that FriendInfoGreetPanelCtrl announces: FriendInfoPhase's handler shows them in its dialog.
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
			FriendInfoPhase info = Info(DataFrameCtrl.Instance.getFriend(a));
			int points = DataFrameCtrl.Instance.player.friend_point;
			int credited = points + DataFrameCtrl.Instance.getEventGetFriendPoint(INFO_SELECTION_TYPE.REQUEST_FRIEND);
			World.Call(cb => Net.player_send_comment(cb + Handler(info, "requestPlayerSendCommentSuccess"), a, "こんにちは"));
			FriendGreetCompleteDialog greeted = CommonUiDialogCtrl.Instance.getDialog<FriendGreetCompleteDialog>(Field<int>(info, "mGreetCompleteDialogId"));
			Assert.Equal("フレンドポイント " + points + "→" + credited, greeted.widgetCtrl.getLabel("label_body_sub").text);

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

		// A second request is refused: FriendSearchResultPhase's handler shows the refusal in its error dialog. A cancelled
		// request leaves nothing pending; a rejected one leaves nothing pending and no friendship.
		[Fact]
		public void RefusedCancelledAndRejectedRequestsMakeNoFriends()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();

			SessionAs(aDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			FriendSearchResultPhase search = Phase<FriendSearchResultPhase>();
			RequestBase again = World.Call(cb => Net.player_send_friend(cb + Handler(search, "requestPlayerSendFriendSuccess"), b, ""));
			Assert.Equal(again.head.err_msg, ErrorDialog(search).body);
			FriendRequestListPhase sentList = Handle<FriendRequestListPhase>("requestPlayerGetRequestListSuccess", World.Call(Net.player_get_request_friend_list));
			FriendRequest sent = Assert.Single(Field<List<FriendRequest>>(sentList, "mFriendRequestList"));
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_cancel_friend(cb, sent.player.user_id))));

			SessionAs(bDevice);
			Assert.Empty(Pending());

			SessionAs(aDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			SessionAs(bDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_reject_friend(cb, Assert.Single(Pending()).player.user_id))));
			Assert.Empty(Pending());
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
		}

		// On FriendInfoPhase, a friend made a favourite and back: its handlers show it on the select panel's favourite button.
		// Removed there: its handler says so in its dialog (from the dialog table), and the friend lists (FriendListPhase's
		// handler) of both no longer hold the other.
		[Fact]
		public void FavouriteShowsAndRemovedFriendLeavesBothLists()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();
			SessionAs(aDevice);
			World.Call(cb => Net.player_send_friend(cb, b, ""));
			SessionAs(bDevice);
			World.Call(cb => Net.player_agree_friend(cb, a, ""));
			ReadFriends();
			PlayerFriend friend = DataFrameCtrl.Instance.getFriend(a);
			FriendInfoPhase info = Info(friend);
			UILabel favourite = Util.findChildRecursion(info.transform, "bt_friend_favorite").GetComponentInChildren<UILabel>();
			World.Call(cb => Net.player_set_favorite(cb + Handler(info, "requestPlayerSetFavoriteSuccess"), a));
			Assert.Equal("お気に入り中", favourite.text);
			World.Call(cb => Net.player_unset_favorite(cb + Handler(info, "requestPlayerUnSetFavoriteSuccess"), a));
			Assert.Equal("お気に入りに追加", favourite.text);
			World.Call(cb => Net.player_unset_friend(cb + Handler(info, "requestPlayerUnsetFriendSuccess"), a));
			Assert.Equal(friend.player_name + "さんとのフレンドを解除しました", CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(info, "mReleaseCompleteDialogId")).body);
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
			SessionAs(aDevice);
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(b));
		}
	}
}
