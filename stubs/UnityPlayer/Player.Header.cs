// Stand-in for the Unity player (the host): the common header's prefab content.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The common header and the header windows that setHeaderWindow loads into it.
		static void RegisterHeader()
		{
			// The common header: the widget collection its Awake scans and the slide that holds the header windows.
			GameObject header = Prefab("CommonUiHeader", typeof(CommonUiHeaderCtrl), typeof(WidgetCollectionCtrl));
			Child(header, "UiSlide (Top)");
			Resources.Register(CommonUiHeaderCtrl.PREFAB_PATH, header);

			// The home screen's header: the player's name and info panels that updateInfo fills.
			GameObject home = Prefab("HeaderHome", typeof(HeaderHome));
			Child(Child(home, "HeaderPlayerNamePanel", typeof(HeaderPlayerNamePanelCtrl)), "label_player_name", typeof(UILabel));
			PlayerInfo(home);
			Resources.Register(HeaderHome.PREFAB_PATH, home);
			// The frame header: its caption and back button.
			Resources.Register(HeaderFrame.PREFAB_PATH, Frame("HeaderFrame", typeof(HeaderFrame)));
			// The card lists' header: the frame with the sort button, whose sprite shows the order.
			GameObject sort = Frame("HeaderSort", typeof(HeaderSort));
			HeaderBt(sort, HeaderSort.EVENT_BT_SORT);
			Resources.Register(HeaderSort.PREFAB_PATH, sort);
			// The race lists' header: the frame with the left and right race type buttons and the player's info panel.
			GameObject race = Frame("HeaderRaceSelect", typeof(HeaderRaceSelect));
			HeaderBt(race, HeaderRaceSelect.HEADER_LEFT_BT_NAME);
			HeaderBt(race, HeaderRaceSelect.HEADER_RIGHT_BT_NAME);
			PlayerInfo(race);
			Resources.Register(HeaderRaceSelect.PREFAB_PATH, race);
			// The tutorial race list's header: the frame with the player's info panel.
			GameObject tutorial = Frame("HeaderRaceSelectTutorial", typeof(HeaderRaceSelectTutorial));
			PlayerInfo(tutorial);
			Resources.Register(HeaderRaceSelectTutorial.PREFAB_PATH, tutorial);
			// The card detail's header: the frame with the card's high school name.
			GameObject detail = Frame("HeaderCardDetail", typeof(HeaderCardDetail));
			Child(detail, "label_high_school_name", typeof(UILabel));
			Resources.Register(HeaderCardDetail.PREFAB_PATH, detail);
		}

		// A frame header window: its caption and its back button. The header's buttons send to their window, which hands them
		// on to the current phase (BaseHeaderWindow.receiver): the window stays from phase to phase.
		static GameObject Frame(string name, Type window)
		{
			GameObject go = Prefab(name, window);
			Child(go, "label_caption", typeof(UILabel));
			ToDialog(Button(go, "bt_com_back", null, CtrlObject.CALLBACK_TYPE.TARGET), go);
			return go;
		}

		// A header button: it sends its own name to its window (BaseHeaderWindow.receiver hands it to the current phase), its
		// UIButton is enabled or not, and its HeaderButton sets its sprite.
		static void HeaderBt(GameObject window, string name)
		{
			GameObject go = ToDialog(Button(window, name, name, CtrlObject.CALLBACK_TYPE.TARGET), window).gameObject;
			go.AddComponent<UIButton>();
			go.AddComponent<UISprite>();
			go.AddComponent<HeaderButton>();
		}

		// The player's info panel: level and experience, race points and their recovery time.
		static void PlayerInfo(GameObject window)
		{
			GameObject info = Child(window, "HeaderPlayerInfoPanel", typeof(HeaderPlayerInfoPanelCtrl));
			foreach (string label in new[] { "label_player_level", "label_player_next_level_exp", "label_race_point_now", "label_race_point_recovery_count", "label_race_point_recovery_time" }) Child(info, label, typeof(UILabel));
			foreach (string slider in new[] { "slider_exp", "slider_stamina" }) Child(info, slider, typeof(UISlider));
		}

		// The common footer: its slide (the tween it plays in and out) holding the app banner and the shortcut buttons, which
		// send their own name to CommonUiFooterCtrl.receiver.
		static void RegisterFooter()
		{
			GameObject footer = Prefab("CommonUiFooter", typeof(CommonUiFooterCtrl));
			GameObject slide = Child(footer, "UiSlide (Bottom)", typeof(UiSlideIn));
			slide.GetComponent<UiSlideIn>().slideDir = UiSlideIn.SLIDE_DIR.BOTTOM;
			Child(slide, "sprite_banner", typeof(UISprite));
			foreach (string bt in new[] { "com_bt_00_home", "com_bt_01_deck", "com_bt_02_gacha", "com_bt_03_shop", "com_bt_04_menu" })
				ToDialog(Button(slide, bt, bt, CtrlObject.CALLBACK_TYPE.TARGET), footer);
			Resources.Register(CommonUiFooterCtrl.PREFAB_PATH, footer);
		}
	}
}
