// Stand-in for the Unity player (the host): the tutorial's prefab content.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The tutorial opening phase and the tutorial's dialogs that TutorialCtrl registers.
		static void RegisterTutorial()
		{
			// TutorialOpeningPhase: the reward and deck animations it plays and the panel it slides in. The deck's team clips end
			// with the event TutorialDeckAnimation waits for (onRecieveMessage: deck_1_in, deck_2_in), which lets the OK go on.
			GameObject opening = Prefab("TutorialOpeningPhase", typeof(TutorialOpeningPhase));
			// The reward and deck animations the opening phase plays, and the panel it slides in.
			Child(opening, "RewardAnimation", typeof(Animation));
			GameObject deck = Child(opening, "DeckAnimation", typeof(Animation), typeof(TutorialDeckAnimation));
			Clip(deck, "tutorial_deck_main1", (1f, "onRecieveMessage", "deck_1_in"));
			Clip(deck, "tutorial_deck_main2", (1f, "onRecieveMessage", "deck_2_in"));
			Child(opening, "SlideIn", typeof(UiSlideIn));
			Resources.Register("Prefabs/Home/TutorialOpeningPhase", opening);

			// The tutorial's dialogs: the window that the whole-window "next" taps, OK dialogs (the review one too), the name
			// input with its text field (the server's names) and error label, and the windows without a button. The "next" and
			// OK windows take every touch around them while shown (their own collider, which BaseWindow turns on in playIn); the
			// windows without a button let the touches through to the screen under them.
			GameObject next = TutorialDialog("NextTutorialWindow", typeof(NextTutorialWindow));
			// The "next" window's own collider takes every touch around it while it is shown.
			next.AddComponent<BoxCollider>();
			GameObject window = next.transform.Find("window").gameObject;
			window.AddComponent<BoxCollider>();
			window.AddComponent<CtrlObject>();
			Resources.Register(NextTutorialWindow.PREFAB_PATH, next);
			foreach ((string path, string okName) in new[] { (OkTutorialDialog.PREFAB_PATH, "OkTutorialDialog"), (OkTutorialDialog.L_PREFAB_PATH, "OkTutorialLDialog"), (OkTutorialDialog.REVIEW_PREFAB_PATH, "ReviewTutorialDialog") })
			{
				GameObject ok = TutorialDialog(okName, typeof(OkTutorialDialog), DialogWindow.DLG_BT_OK);
				ok.AddComponent<BoxCollider>();
				Resources.Register(path, ok);
			}
			// The window without a button has no collider of its own, so touches reach the screen
			// under it.
			Resources.Register(TutorialWindow.PREFAB_PATH, TutorialDialog("TutorialWindow", typeof(TutorialWindow)));
			Resources.Register(TutorialWindow.NOT_TAP_PREFAB_PATH, TutorialDialog("NotTapTutorialWindow", typeof(TutorialWindow)));
			GameObject name = Dialog("InputPlayerNameDialog", typeof(InputPlayerNameDialog), DialogWindow.DLG_BT_OK);
			name.transform.Find(DialogWindow.DLG_BT_OK).gameObject.AddComponent<UIButton_EX>();
			Child(name, "InputPlayerName", typeof(UIInput), typeof(BoxCollider)).GetComponent<UIInput>().maxChars = GameServer.Server.PlayerNameMax;
			Child(name, "label_error_text", typeof(UILabel));
			Resources.Register(InputPlayerNameDialog.PREFAB_PATH, name);
		}

		// A tutorial window: caption, body and buttons, its window (moved to the positions it holds, one a DIALOG_POSITION)
		// and the tween that an arrow is attached to, which scales it in from nothing to its full size.
		static GameObject TutorialDialog(string name, Type window, params string[] buttons)
		{
			GameObject go = Dialog(name, window, buttons);
			Child(go, "window", typeof(UiScale)).GetComponent<UiScale>().scaleTo = Vector3.one;
			TutorialCtrl.DIALOG_POSITION[] positions = (TutorialCtrl.DIALOG_POSITION[])Enum.GetValues(typeof(TutorialCtrl.DIALOG_POSITION));
			go.GetComponent<TutorialWindow>().positionTransforms = Array.ConvertAll(positions, p => Child(go, p.ToString()).transform);
			return go;
		}
	}
}
