// Stand-in for the Unity player (the host): the dialog layer and the dialogs' prefab content.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The dialog layer and the dialogs that the code registers.
		static void RegisterDialogs()
		{
			// The dialog layer: its background fade and the parent of the dialogs.
			GameObject dialogs = Prefab("CommonUiDialog", typeof(CommonUiDialogCtrl));
			Child(dialogs, "BgFade", typeof(UiFade));
			Child(dialogs, "DialogRoot");
			// Resources.Register is part of this stub only. Unity's Resources has no such method:
			// Resources.Load reads prefabs from the built game's assets. Here each object is built
			// in code and stored under the path that the loading code asks for.
			Resources.Register(CommonUiDialogCtrl.PREFAB_PATH, dialogs);
			// The dialogs that TitlePhase, GameCtrl and the jobs' handlers open: caption, body and their buttons.
			Resources.Register(FrameWindow.PREFAB_PATH, Dialog("FrameWindow", typeof(FrameWindow)));
			Resources.Register(OkDialog.PREFAB_PATH, Dialog("OkDialog", typeof(OkDialog), DialogWindow.DLG_BT_OK));
			Resources.Register(YesNoDialog.PREFAB_PATH, Dialog("YesNoDialog", typeof(YesNoDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO));
			Resources.Register(SerialInputCompleteDialog.PREFAB_PATH, Dialog("SerialInputCompleteDialog", typeof(SerialInputCompleteDialog), DialogWindow.DLG_BT_OK));
			GameObject move = Dialog("AccountMoveDialog", typeof(AccountMoveDialog), DialogWindow.DLG_BT_NO);
			TakeoverCodeInput(move);
			Resources.Register(AccountMoveDialog.PREFAB_PATH, move);
			Resources.Register(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorOkDialog", "ok"));
			Resources.Register(NetworkErrorDialog.YES_NO_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorYesNoDialog", "yes", "no"));

			// The greeting's and the card sale's dialogs: their sub body (friend points, money) under the body.
			GameObject greet = Dialog("FriendGreetCompleteDialog", typeof(FriendGreetCompleteDialog), DialogWindow.DLG_BT_OK);
			Child(greet, "label_body_sub", typeof(UILabel));
			Resources.Register(FriendGreetCompleteDialog.PREFAB_PATH, greet);
			GameObject sale = Dialog("CardSaleConfirmDialog", typeof(CardSaleConfirmDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO);
			Child(sale, "label_body_sub", typeof(UILabel));
			Resources.Register(CardSaleConfirmDialog.PREFAB_PATH, sale);
			// InviteMenuPhase's invite text dialog: the text field it fills and reads.
			GameObject invite = Dialog("InputInviteTextDialog", typeof(InputInviteTextDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO);
			Child(invite, "InputInviteText", typeof(UIInput), typeof(BoxCollider));
			Resources.Register(InputInviteTextDialog.PREFAB_PATH, invite);
			// The shop's "caption none" dialogs (the shop sets their caption, mostly empty): the sub body where the class has one.
			Resources.Register(YesNoCaptionNoneDialog.PREFAB_PATH, Dialog("YesNoCaptionNoneDialog", typeof(YesNoCaptionNoneDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO));
			Resources.Register(OkCaptionNoneDialog.PREFAB_PATH, Dialog("OkCaptionNoneDialog", typeof(OkCaptionNoneDialog), DialogWindow.DLG_BT_OK));
			GameObject yesNoSub = Dialog("YesNoCaptionNoneSubbodyDialog", typeof(YesNoCaptionNoneSubbodyDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO);
			Child(yesNoSub, "label_sub_body", typeof(UILabel));
			Resources.Register(YesNoCaptionNoneSubbodyDialog.PREFAB_PATH, yesNoSub);
			GameObject okSub = Dialog("OkCaptionNoneSubBodyDialog", typeof(OkCaptionNoneSubBodyDialog), DialogWindow.DLG_BT_OK);
			Child(okSub, "label_sub_body", typeof(UILabel));
			Resources.Register(OkCaptionNoneSubBodyDialog.PREFAB_PATH, okSub);
			// The race's retire question (RacePhase gets a YesNoDialog from it; its receiver takes the yes and no by the value
			// "retire", RacePhase.cs:1031,1060, which no code sets: the buttons carry it) and its continue question: the item
			// pictures and counts it binds through its fields, and its retire button (RacePhase.cs:1086).
			GameObject retire = Dialog("RetireDialog", typeof(YesNoDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO);
			foreach (CtrlObject button in retire.GetComponentsInChildren<CtrlObject>(true)) button.strVal = "retire";
			Resources.Register("Prefabs/Race/Dialog/RetireDialog", retire);
			GameObject cont = Dialog("ContinueCheckDialog", typeof(ContinueCheckDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO, "dlg_bt_retire");
			ContinueCheckDialog check = cont.GetComponent<ContinueCheckDialog>();
			check.m_TicketItemSprite = Child(cont, "sprite_ticket_item", typeof(UISprite));
			check.m_ContinueItemSprite = Child(cont, "sprite_continue_item", typeof(UISprite));
			check.m_TicketNumText = Child(cont, "label_ticket_num", typeof(UILabel));
			check.m_ContinueNumText = Child(cont, "label_continue_num", typeof(UILabel));
			Resources.Register("Prefabs/Race/Dialog/ContinueCheckDialog", cont);
			// The gacha's play questions: the gacha's name as caption, the ticket's (and the purchase's) texts and buttons.
			GameObject play = GachaPlay("GachaPlayConfirmDialog", typeof(GachaPlayConfirmDialog));
			Child(Button(play, GachaPlayConfirmDialog.DLG_BT_PURCHASE, null).gameObject, "label_bt_use_purchase", typeof(UILabel));
			Child(play, "label_purchase_body", typeof(UILabel));
			Resources.Register(GachaPlayConfirmDialog.PREFAB_PATH, play);
			Resources.Register(GachaPlayTicketConfirmDialog.PREFAB_PATH, GachaPlay("GachaPlayTicketConfirmDialog", typeof(GachaPlayTicketConfirmDialog)));
			// HomePhase's bonus window: caption, body, its close button and the list whose item it copies a reward.
			GameObject scroll = Dialog("InScrollWindow", typeof(InScrollWindow), DialogWindow.DLG_BT_NO);
			GameObject item = Child(Child(Child(scroll, "ListPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex)), "Item", typeof(WidgetCollectionCtrl));
			Child(item, "label_title", typeof(UILabel));
			Child(item, "sprite_thumb", typeof(UISprite));
			Resources.Register(InScrollWindow.PREFAB_PATH, scroll);
			// The card detail's large picture and its back button.
			GameObject expand = Prefab("CardDetailExpandDialog", typeof(CardDetailExpandDialog));
			Child(expand, "sprite_card", typeof(UISprite));
			Button(expand, "dlg_bt_back", null);
			Resources.Register(CardDetailExpandDialog.PREFAB_PATH, expand);
			// The sort dialog of the card and team lists: a button an order (its value the order), and its close button.
			GameObject sort = Prefab("SortDialog", typeof(SortDialog));
			Button(sort, "dlg_bt_close", SortDialog.DLG_BT_SORT_CLOSE);
			for (SortDialog.SORT_TYPE t = SortDialog.SORT_TYPE.FAVORITE; t <= SortDialog.SORT_TYPE.SPRINTER_HIGH; t++)
				Button(sort, "dlg_bt_sort_" + t.ToString().ToLower(), SortDialog.DLG_BT_SORT_SELECT).intVal = (int)t;
			Resources.Register(SortDialog.PREFAB_PATH, sort);
			// TeamEditPhase's recommended team dialog: its four buttons (told by name) and its close button.
			GameObject recommend = Prefab("TeamRecommendDialog", typeof(TeamRecommendDialog));
			Button(recommend, "dlg_bt_close", null);
			for (int i = 0; i < 4; i++) Button(recommend, "RecommendDialogButton" + i, null);
			Resources.Register(TeamRecommendDialog.PREFAB_PATH, recommend);
			// The footer's menu: its buttons (their value the menu item) and close button send to the dialog, which hands them to
			// CommonUiFooterCtrl.
			GameObject menu = Prefab("FooterMenuDialog", typeof(FooterMenuDialog));
			GameObject buttons = Child(menu, "Buttons");
			for (int i = 0; i < (int)FooterMenuDialog.BUTTON_TYPE.MAX; i++)
				ToDialog(Button(buttons, "Button" + i, FooterMenuDialog.MENU_BT_NAME, CtrlObject.CALLBACK_TYPE.TARGET), menu).intVal = i;
			ToDialog(Button(menu, FooterMenuDialog.MENU_CLOSE_BT_NAME, FooterMenuDialog.MENU_CLOSE_BT_NAME, CtrlObject.CALLBACK_TYPE.TARGET), menu);
			Resources.Register(FooterMenuDialog.PREFAB_PATH, menu);
		}

		// A gacha play question: its caption, ticket texts, close button and ticket button (which the question enables).
		static GameObject GachaPlay(string name, Type window)
		{
			GameObject go = Prefab(name, window);
			Child(go, "label_caption", typeof(UILabel));
			Child(go, "label_ticket_body", typeof(UILabel));
			Child(go, "label_ticket_cost", typeof(UILabel));
			Button(go, "dlg_bt_close", null);
			GameObject ticket = Button(go, "dlg_bt_ticket", null).gameObject;
			ticket.AddComponent<UIButton_EX>();
			Child(ticket, "label_bt_use_ticket", typeof(UILabel));
			return go;
		}

		// A button that sends to this object itself (a dialog, a header window, the footer).
		static CtrlObject ToDialog(CtrlObject button, GameObject dialog)
		{
			button.target = dialog;
			return button;
		}

		// The takeover code input panel (in AccountMoveDialog and TakeoverCodeInputPhase): the user id and password fields and
		// the OK button it enables.
		static void TakeoverCodeInput(GameObject parent)
		{
			GameObject panel = Child(parent, "TakeoverCodeInputPanel", typeof(TakeoverCodeInputPanelCtrl));
			Child(panel, "input_user_id", typeof(UIInput), typeof(BoxCollider));
			Child(panel, "input_password", typeof(UIInput), typeof(BoxCollider)).GetComponent<UIInput>().maxChars = 8;	// the server's passwords
			Button(panel, "bt_ok", null).gameObject.AddComponent<UIButton_EX>();
		}

		// A dialog window with its caption, body and buttons (each sends its own name, with the label DialogWindow sets).
		static GameObject Dialog(string name, Type window, params string[] buttons)
		{
			GameObject go = Prefab(name, window);
			Child(go, "label_caption", typeof(UILabel));
			Child(go, "label_body", typeof(UILabel));
			foreach (string b in buttons) Child(Button(go, b, b).gameObject, "label", typeof(UILabel));
			return go;
		}

		// A network-error dialog: its buttons go to GameCtrl, which tells them by name; the dialog's collider says it is shown.
		static GameObject NetworkError(string name, params string[] buttons)
		{
			GameObject go = Dialog(name, typeof(NetworkErrorDialog));
			go.AddComponent<BoxCollider>();
			NetworkErrorDialog dialog = go.GetComponent<NetworkErrorDialog>();
			dialog.button = Array.ConvertAll(buttons, b => Button(go, "dlg_bt_net_error_" + b, null, CtrlObject.CALLBACK_TYPE.GAME_CTRL).gameObject);
			dialog.buttonLabel = Array.ConvertAll(buttons, b => Child(go, "label_" + b, typeof(UILabel)));
			return go;
		}
	}
}
