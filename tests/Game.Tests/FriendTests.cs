using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J19: the friend phases as their manager builds them: their startPhase's requests answered by the server stand-in, the
	// replies in the phases' own handlers, and what their panels show.
	public class FriendTests
	{
		static Head.ERROR_CODE Code(RequestBase r) { return r.head.err_code; }

		// The current phase once it is a T whose startPhase has run to its end (its own requests answered); Shown: the phase as
		// its manager builds it, opened anew (not the one shown before).
		static T Current<T>() where T : BasePhase
		{
			T phase = null;
			// Waits for no request in flight, so the phase's own startPhase replies have reached
			// their handlers.
			World.Until(() => (phase = GameCtrl.Instance.currentManager.currentPhase as T) != null && phase.isFinishEntryAnime && !Net.isRequestApi());
			return phase;
		}

		static T Shown<T>() where T : BasePhase
		{
			World.PastLoginBonus();
			// The phase shown before is kept, so the wait below needs a new instance even when a T
			// was already showing.
			BasePhase before = GameCtrl.Instance.currentManager.currentPhase;
			GameCtrl.Instance.changeScene(HomeManager.SCENE_NAME, typeof(T).Name);
			World.Until(() => !ReferenceEquals(GameCtrl.Instance.currentManager.currentPhase, before));
			return Current<T>();
		}

		// FriendListPhase shown: its startPhase reads the friend list into DataFrameCtrl.
		static void ReadFriends() { Shown<FriendListPhase>(); }

		// FriendInfoPhase for the friend picked on FriendListPhase: the friend's card panel tapped.
		static FriendInfoPhase Info()
		{
			ReadFriends();
			Tap(FriendCardPanelCtrl.EVENT_CARD_PANEL);
			return Current<FriendInfoPhase>();
		}

		// FriendSearchPhase with this id typed into its field (the keyboard's Done enables its search button) and searched.
		static FriendSearchPhase Search(string userId)
		{
			FriendSearchPhase search = Shown<FriendSearchPhase>();
			Tap("input_player_id=" + userId);
			Tap("bt_search");
			return search;
		}

		// FriendSearchResultPhase for the player of this id, as FriendSearchPhase's search finds it.
		static FriendSearchResultPhase Found(string userId)
		{
			Search(userId);
			return Current<FriendSearchResultPhase>();
		}

		// The requests that FriendPendingListPhase shows on its panels.
		static List<FriendRequest> Pending()
		{
			return Shown<FriendPendingListPhase>().GetComponentsInChildren<FriendPendingPanelCtrl>().Select(p => p.friendRequest).ToList();
		}

		// J19: the player found by id (on the result's card panel) gets a request with the greeting picked there (its dialog
		// says so, from the dialog table); the other confirms it from the pending list; both are friends; a greeting sent to
		// the friend picked from the list credits the friend points that its dialog announces, and shows in the history.
		[Fact]
		public void RequestAgreedMakesFriendsAndGreetingShows()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();

			World.Login(aDevice);
			FriendSearchResultPhase result = Found(b);
			FriendCardPanelCtrl card = result.GetComponentInChildren<FriendCardPanelCtrl>();
			Assert.Equal(b, card.playerSimple.user_id);
			Tap(FriendSearchResultPanelCtrl.EVENT_BT_REQUEST);
			// The reply has to reach the handler before its dialog can be read.
			World.Until(() => !Net.isRequestApi());
			OkDialog sent = CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(result, "mRequestCompleteDialogId"));
			Assert.Equal(card.getLabel("label_name").text + "さんにフレンド申請を送りました", sent.body);	// the dialog table's row, as the handler fills it

			World.Login(bDevice);
			// Exactly one request is pending: the one sent above.
			FriendRequest request = Assert.Single(Pending());
			Assert.Equal(a, request.player.user_id);
			Assert.Equal("よろしく！", request.text);	// the result panel's greeting (comment type 1)
			Tap(FriendPendingPanelCtrl.EVENT_BT_CONFIRM);
			Current<FriendPendingConfirmPhase>();
			Tap(FriendPendingConfirmPanelCtrl.EVENT_BT_YES);
			World.Until(() => !Net.isRequestApi());
			Tap("FriendDialogAgreeOk");	// its dialog's OK: back to the pending list
			Current<FriendPendingListPhase>();
			FriendInfoPhase info = Info();
			Assert.True(DataFrameCtrl.Instance.isFriend(a));
			int points = DataFrameCtrl.Instance.player.friend_point;
			// Points plus the event amount for REQUEST_FRIEND, both read before the greeting is
			// sent.
			int credited = points + DataFrameCtrl.Instance.getEventGetFriendPoint(INFO_SELECTION_TYPE.REQUEST_FRIEND);
			Tap(FriendInfoSelectPanelCtrl.EVENT_BT_GREET);
			UiSlideIn greet = info.GetComponentInChildren<FriendInfoGreetPanelCtrl>().GetComponent<UiSlideIn>();
			// Send is tapped only once the slide-in has stopped.
			World.Until(() => greet.isIn && !greet.isPlay);	// the greet panel slid in
			Tap(FriendInfoGreetPanelCtrl.EVENT_BT_SEND);
			World.Until(() => !Net.isRequestApi());
			FriendGreetCompleteDialog greeted = CommonUiDialogCtrl.Instance.getDialog<FriendGreetCompleteDialog>(Field<int>(info, "mGreetCompleteDialogId"));
			Assert.Equal("フレンドポイント " + points + "→" + credited, greeted.widgetCtrl.getLabel("label_body_sub").text);

			World.Login(aDevice);
			Assert.True(DataFrameCtrl.Instance.isFriend(b));
			List<Comment> comments = Shown<FriendGreetHistoryListPhase>().GetComponentsInChildren<FriendGreetPanelCtrl>().Select(p => p.comment).ToList();
			Assert.All(comments, c => Assert.Equal(b, c.player.user_id));
			// Oldest first: the request's greeting, then the confirmation's.
			Assert.Equal(new[] { "よろしく！", "ありがとう！" }, comments.Select(c => c.text));	// the greeting, then the confirm panel's (type 2)
		}

		// A search for an unknown id comes as a soft error (state OK) to FriendSearchPhase's handler: it shows the error dialog
		// and stays, no player found.
		[Fact]
		public void SearchOfUnknownIdShowsTheErrorAndStays()
		{
			World.Login();
			// Cleared first, so the null check below depends on this search and not on one made
			// earlier.
			FriendSearchResultPhase.foundPlayer = null;
			FriendSearchPhase phase = Search("999999999");
			Assert.StartsWith("ユーザーが存在しません", ErrorDialog(phase).body);
			Assert.Null(FriendSearchResultPhase.foundPlayer);
			// No phase change has started: the search phase stays.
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
			// A first request goes out directly, so the one sent through the result phase is the
			// second.
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			FriendSearchResultPhase search = Found(b);
			RequestBase again = World.Call(cb => Net.player_send_friend(cb + Handler(search, "requestPlayerSendFriendSuccess"), b, ""));
			Assert.Equal(again.head.err_msg, ErrorDialog(search).body);
			FriendRequest sent = Assert.Single(Shown<FriendRequestListPhase>().GetComponentsInChildren<FriendRequestPanelCtrl>()).friendRequest;
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_cancel_friend(cb, sent.player.user_id))));

			SessionAs(bDevice);
			// The cancel leaves nothing pending on the receiving side.
			Assert.Empty(Pending());

			SessionAs(aDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_send_friend(cb, b, ""))));
			SessionAs(bDevice);
			Assert.Equal(Head.ERROR_CODE.NONE, Code(World.Call(cb => Net.player_reject_friend(cb, Assert.Single(Pending()).player.user_id))));
			Assert.Empty(Pending());
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
		}

		// On FriendInfoPhase, the favourite button makes the friend a favourite and back: its handlers show it on the button.
		// Removed there: its handler says so in its dialog (from the dialog table), and the friend lists (FriendListPhase's
		// startPhase) of both no longer hold the other.
		[Fact]
		public void FavouriteShowsAndRemovedFriendLeavesBothLists()
		{
			World.Login();
			(string aDevice, string a) = NewAccount();
			(string bDevice, string b) = NewAccount();
			SessionAs(aDevice);
			// The request and its agreement are made directly, without the pending list's panels.
			World.Call(cb => Net.player_send_friend(cb, b, ""));
			SessionAs(bDevice);
			World.Call(cb => Net.player_agree_friend(cb, a, ""));
			FriendInfoPhase info = Info();
			PlayerFriend friend = DataFrameCtrl.Instance.getFriend(a);
			UILabel favourite = Util.findChildRecursion(info.transform, "bt_friend_favorite").GetComponentInChildren<UILabel>();
			Tap(FriendInfoSelectPanelCtrl.EVENT_BT_FAVORITE);
			World.Until(() => favourite.text == "お気に入り中");
			Tap(FriendInfoSelectPanelCtrl.EVENT_BT_FAVORITE);
			World.Until(() => favourite.text == "お気に入りに追加");
			// The unset reply goes through the info phase's own handler, which fills the dialog
			// checked next.
			World.Call(cb => Net.player_unset_friend(cb + Handler(info, "requestPlayerUnsetFriendSuccess"), a));
			Assert.Equal(friend.player_name + "さんとのフレンドを解除しました", CommonUiDialogCtrl.Instance.getDialog<OkDialog>(Field<int>(info, "mReleaseCompleteDialogId")).body);
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(a));
			// The removal is checked from the other side too.
			SessionAs(aDevice);
			ReadFriends();
			Assert.False(DataFrameCtrl.Instance.isFriend(b));
		}
	}
}
