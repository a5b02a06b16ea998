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
			Resources.Register(CommonUiDialogCtrl.PREFAB_PATH, dialogs);
			// The dialogs that TitlePhase, GameCtrl and the jobs' handlers open: caption, body and their buttons.
			Resources.Register(FrameWindow.PREFAB_PATH, Dialog("FrameWindow", typeof(FrameWindow)));
			Resources.Register(OkDialog.PREFAB_PATH, Dialog("OkDialog", typeof(OkDialog), DialogWindow.DLG_BT_OK));
			Resources.Register(YesNoDialog.PREFAB_PATH, Dialog("YesNoDialog", typeof(YesNoDialog), DialogWindow.DLG_BT_YES, DialogWindow.DLG_BT_NO));
			Resources.Register(SerialInputCompleteDialog.PREFAB_PATH, Dialog("SerialInputCompleteDialog", typeof(SerialInputCompleteDialog), DialogWindow.DLG_BT_OK));
			GameObject move = Dialog("AccountMoveDialog", typeof(AccountMoveDialog), DialogWindow.DLG_BT_NO);
			GameObject panel = Child(move, "TakeoverCodeInputPanel", typeof(TakeoverCodeInputPanelCtrl));
			Child(panel, "input_user_id", typeof(UIInput));
			Child(panel, "input_password", typeof(UIInput)).GetComponent<UIInput>().maxChars = 8;	// the server's passwords
			Button(panel, "bt_ok", null).gameObject.AddComponent<UIButton_EX>();
			Resources.Register(AccountMoveDialog.PREFAB_PATH, move);
			Resources.Register(NetworkErrorDialog.OK_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorOkDialog", "ok"));
			Resources.Register(NetworkErrorDialog.YES_NO_DIALOG_PREFAB_PATH, NetworkError("NetworkErrorYesNoDialog", "yes", "no"));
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
