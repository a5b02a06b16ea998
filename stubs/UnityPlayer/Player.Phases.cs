// Stand-in for the Unity player (the host): the phase parts that the jobs' code gets from its prefabs.
using System;
using UnityEngine;

namespace UnityPlayer
{
	public static partial class Player
	{
		// The few phase parts that the jobs' code gets from its prefabs, and the lists and dialogs their handlers fill: only the
		// objects and components the code looks up, gets or binds (their lay-out values where the code reads them); no art.
		static void RegisterPhaseParts()
		{
			// TeamEditPhase and RaceSelectTeamEditPhase: the deck list panel (its drag panel and grid), which lays out one
			// DeckPanel a deck, each with a DeckCardPanel a member and one for the friend's card.
			GameObject team = Prefab("TeamEditPhase", typeof(TeamEditPhase));
			DeckList(team);
			Child(team, "TeamSkillPanel", typeof(TeamSkillPanelCtrl));
			Resources.Register("Prefabs/Home/TeamEditPhase", team);
			GameObject raceTeam = Prefab("RaceSelectTeamEditPhase", typeof(RaceSelectTeamEditPhase));
			DeckList(raceTeam);
			Child(raceTeam, "SkillAssistPanel", typeof(TeamSkillPanelCtrl));
			Child(raceTeam, "FriendAssistPanel", typeof(TeamSkillPanelCtrl));
			Child(Child(raceTeam, "RaceInfo", typeof(WidgetCollectionCtrl)), "label_race_info", typeof(UILabel), typeof(TweenPosition));
			Resources.Register("Prefabs/Home/RaceSelectTeamEditPhase", raceTeam);
			GameObject deck = Prefab("DeckPanel", typeof(DeckPanelCtrl));
			Child(deck, "Grid", typeof(UIGrid_Ex));
			Resources.Register(DeckPanelCtrl.PREFAB_PATH, deck);
			GameObject member = Prefab("DeckCardPanel", typeof(BoxCollider), typeof(CtrlObject), typeof(DeckCardPanelCtrl));
			Child(Child(member, "Card"), "sprite_card", typeof(UISprite));
			Child(member, "sprite_win_label13_x", typeof(UISprite));
			Child(member, "sprite_friend");
			Child(member, "sprite_text_friend_only");
			Child(member, "bt_card_change", typeof(BoxCollider), typeof(CtrlObject));
			Resources.Register(DeckCardPanelCtrl.PREFAB_PATH, member);

			// CardRebirthConfirmPhase: its widget collection, the base card's panel (the card before and after) and the material
			// panel, each a button that its Awake makes of it with its change button (their colliders), and the info panel.
			GameObject rebirth = Prefab("CardRebirthConfirmPhase", typeof(WidgetCollectionCtrl), typeof(CardRebirthConfirmPhase));
			GameObject rebirthBase = ChangePanel(rebirth, "RebirthConfirmBasePanel", typeof(RebirthConfirmBasePanelCtrl), "bt_change_base");
			CardInfo(Child(rebirthBase, "BeforePanel", typeof(WidgetCollectionCtrl)), typeof(RebirthCardPanelCtrl));
			CardInfo(Child(rebirthBase, "AfterPanel", typeof(WidgetCollectionCtrl)), typeof(RebirthCardPanelCtrl));
			CardInfo(Child(ChangePanel(rebirth, "RebirthConfirmMaterialPanel", typeof(RebirthConfirmMaterialPanelCtrl), "bt_change_material"), "MaterialPanel", typeof(WidgetCollectionCtrl)), typeof(RebirthCardPanelCtrl));
			MixInfo(rebirth, typeof(RebirthConfirmInfoPanelCtrl));
			Resources.Register("Prefabs/Home/CardRebirthConfirmPhase", rebirth);

			// DictionaryListPhase: the album's card list (a CardPanel a card, with its CardIcon once had), the race tab's race
			// list (as RaceListCtrl's prefabs), the reward panel, and the card and race tabs it binds (each shows its foreground
			// or background, and its button, which the phase enables, sends the tab's change to the phase). The grid lays out
			// maxPerLine x maxPerLine panels at once (the seed's album holds 8 cards).
			GameObject album = Prefab("DictionaryListPhase", typeof(DictionaryListPhase));
			GameObject drag = Child(Child(album, "DictionaryCardPanelList", typeof(DictionaryCardPanelListCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex));
			Child(drag, "Grid", typeof(UIGrid_Ex)).GetComponent<UIGrid_Ex>().maxPerLine = 2;
			RaceList(Child(album, "DictionaryRacePanelList"));
			GameObject reward = Child(album, "DictionaryRewardPanel", typeof(DictionaryRewardPanelCtrl));
			Child(reward, "bt_reward_get", typeof(BoxCollider), typeof(CtrlObject));
			foreach (string label in new[] { "label_collection_now", "label_collection_max", "label_collection_achievement" }) Child(reward, label, typeof(UILabel));
			DictionaryListPhase albumPhase = album.GetComponent<DictionaryListPhase>();
			albumPhase.mTabObjectCard = AlbumTab(album, "bt_tab_card", "OnChangeCheckboxCard");
			albumPhase.mTabObjectRace = AlbumTab(album, "bt_tab_race", "OnChangeCheckboxRace");
			Resources.Register("Prefabs/Home/DictionaryListPhase", album);
			GameObject card = Prefab("CardPanel", typeof(BoxCollider), typeof(CtrlObject), typeof(CardPanelCtrl));
			Child(card, "Card");
			Resources.Register(CardPanelCtrl.PREFAB_PATH, card);
			GameObject icon = Prefab("CardIcon", typeof(CardIconCtrl));
			Child(icon, "sprite_icon", typeof(UISprite));
			Resources.Register(CardIconCtrl.PREFAB_PATH, icon);

			// InviteMenuPhase: the invite panel with the widgets it binds, its buttons (told by value) and the field for another
			// player's invite code, whose submit tells the phase.
			GameObject invite = Prefab("InviteMenuPhase", typeof(InviteMenuPhase));
			InviteMenuPanelCtrl panel = Child(invite, "InviteMenuPanel", typeof(InviteMenuPanelCtrl)).GetComponent<InviteMenuPanelCtrl>();
			panel.mBanner = Child(panel.gameObject, "sprite_banner", typeof(UISprite));
			panel.mInviteCodeLabel = Child(panel.gameObject, "label_invite_code", typeof(UILabel));
			panel.mInviteNumLabel = Child(panel.gameObject, "label_invite_num", typeof(UILabel));
			panel.mInviteCaptionLabel = Child(panel.gameObject, "label_invite_caption", typeof(UILabel));
			panel.mInviteCautionLabel = Child(panel.gameObject, "label_invite_caution", typeof(UILabel));
			foreach (string bt in new[] { "bt_copy", "bt_mail", "bt_facebook", "bt_twitter", "bt_google", "bt_send", "bt_list" }) Button(panel.gameObject, bt, bt);
			UIInput inviteCode = Child(panel.gameObject, "input_invite_code", typeof(UIInput), typeof(BoxCollider)).GetComponent<UIInput>();
			inviteCode.eventReceiver = invite;
			inviteCode.functionName = "OnInviteCodeSubmit";
			Resources.Register("Prefabs/Home/InviteMenuPhase", invite);

			// The friend phases. FriendListPhase: its friend list, a friend's card panel each.
			GameObject friendList = Prefab("FriendListPhase", typeof(FriendListPhase));
			PanelList(friendList, "FriendCardPanelList", typeof(FriendCardPanelListCtrl));
			Resources.Register("Prefabs/Home/FriendListPhase", friendList);
			Resources.Register(FriendCardPanelCtrl.PREFAB_PATH, PlayerCard(Prefab("FriendCardPanel"), typeof(FriendCardPanelCtrl)));
			// The request, pending and greeting lists, and their panels (with the cancel, confirm and greet buttons).
			foreach ((Type phase, Type list, string path, Type item, string button) in new[] {
				(typeof(FriendRequestListPhase), typeof(FriendRequestPanelListCtrl), FriendRequestPanelCtrl.PREFAB_PATH, typeof(FriendRequestPanelCtrl), "bt_cancel"),
				(typeof(FriendPendingListPhase), typeof(FriendPendingPanelListCtrl), FriendPendingPanelCtrl.PREFAB_PATH, typeof(FriendPendingPanelCtrl), "bt_confirm"),
				(typeof(FriendGreetHistoryListPhase), typeof(FriendGreetPanelListCtrl), FriendGreetPanelCtrl.PREFAB_PATH, typeof(FriendGreetPanelCtrl), "bt_greet") })
			{
				GameObject friendLists = Prefab(phase.Name, phase);
				PanelList(friendLists, list.Name.Replace("Ctrl", ""), list);
				Resources.Register("Prefabs/Home/" + phase.Name, friendLists);
				ListPanel(path, item, button);
			}
			// FriendSearchPhase: the search panel (its player id field, the search button and the player's own id).
			GameObject friendSearch = Prefab("FriendSearchPhase", typeof(FriendSearchPhase));
			GameObject friendSearchPanel = Child(friendSearch, "FriendSearchInfoPanel", typeof(FriendSearchInfoPanelCtrl));
			Child(friendSearchPanel, "input_player_id", typeof(UIInput), typeof(BoxCollider)).GetComponent<UIInput>().eventReceiver = friendSearchPanel;
			Button(friendSearchPanel, "bt_search", null).gameObject.AddComponent<UIButton_EX>();
			Child(friendSearchPanel, "label_player_id", typeof(UILabel));
			Resources.Register("Prefabs/Home/FriendSearchPhase", friendSearch);
			// FriendSearchResultPhase and FriendPendingConfirmPhase: the player's card panel, and the panel with the greeting's list
			// and the request button, or the yes and no buttons and the request's text.
			GameObject friendFound = Prefab("FriendSearchResultPhase", typeof(FriendSearchResultPhase));
			RequestPanel(friendFound, "FriendSearchResultPanel");
			Resources.Register("Prefabs/Home/FriendSearchResultPhase", friendFound);
			GameObject friendAsking = Prefab("FriendPendingConfirmPhase", typeof(FriendPendingConfirmPhase));
			PlayerCard(Child(friendAsking, "FriendCardPanel"), typeof(FriendCardPanelCtrl));
			GameObject friendAskingPanel = Child(friendAsking, "FriendPendingConfirmPanel", typeof(FriendPendingConfirmPanelCtrl));
			Child(friendAskingPanel, "PopupList", typeof(UIPopupList));
			Button(friendAskingPanel, "bt_yes", null);
			Button(friendAskingPanel, "bt_no", null);
			Child(friendAskingPanel, "label_body", typeof(UILabel));
			Resources.Register("Prefabs/Home/FriendPendingConfirmPhase", friendAsking);

			// TakeoverCodeConfirmPhase: the panel that shows the player's id and takeover password, and its OK button;
			// TakeoverCodeInputPhase: the code input panel (as in AccountMoveDialog).
			GameObject takeoverCode = Prefab("TakeoverCodeConfirmPhase", typeof(TakeoverCodeConfirmPhase));
			GameObject takeoverCodePanel = Child(takeoverCode, "TakeoverCodeConfirmPanel", typeof(TakeoverCodeConfirmPanelCtrl));
			Button(takeoverCodePanel, "bt_ok", null);
			foreach (string label in new[] { "label_player_id", "label_password" }) Child(takeoverCodePanel, label, typeof(UILabel));
			Resources.Register("Prefabs/Home/TakeoverCodeConfirmPhase", takeoverCode);
			GameObject takeoverInput = Prefab("TakeoverCodeInputPhase", typeof(TakeoverCodeInputPhase));
			TakeoverCodeInput(takeoverInput);
			Resources.Register("Prefabs/Home/TakeoverCodeInputPhase", takeoverInput);

			// CampaignSerialInputPhase: the serial panel (its field and send button) and the banner list, with the banner it lays
			// out a campaign (its picture, faded in turn).
			GameObject serialInput = Prefab("CampaignSerialInputPhase", typeof(CampaignSerialInputPhase));
			GameObject serialInputPanel = Child(serialInput, "CampaignSerialInputPanel", typeof(CampaignSerialInputPanelCtrl));
			Child(serialInputPanel, "input_serial", typeof(UIInput), typeof(BoxCollider)).GetComponent<UIInput>().eventReceiver = serialInputPanel;
			Button(serialInputPanel, "bt_send", null).gameObject.AddComponent<UIButton_EX>();
			Child(serialInput, "CampaignSerialBannerList", typeof(CampaignSerialBannerListCtrl));
			Resources.Register("Prefabs/Home/CampaignSerialInputPhase", serialInput);
			GameObject serialBanner = Prefab("CampaignSerialBanner", typeof(CampaignSerialBannerCtrl), typeof(UiFade));
			Child(serialBanner, "sprite_banner", typeof(UISprite));
			Resources.Register(CampaignSerialBannerCtrl.PREFAB_PATH, serialBanner);

			// InviteListPhase: the invited players' list, a card panel each.
			GameObject inviteList = Prefab("InviteListPhase", typeof(InviteListPhase));
			PanelList(inviteList, "InvitedCardPanelList", typeof(InvitedCardPanelListCtrl));
			Resources.Register("Prefabs/Home/InviteListPhase", inviteList);
			Resources.Register(InvitedCardPanelCtrl.PREFAB_PATH, PlayerCard(Prefab("InvitedCardPanel"), typeof(InvitedCardPanelCtrl)));

			// NewsListPhase's news list: a news panel each (its button and labels).
			GameObject newsPanel = Prefab("NewsPanelCtrl", typeof(BoxCollider), typeof(CtrlObject), typeof(NewsPanelCtrl));
			foreach (string label in new[] { "label_news_title", "label_news_count" }) Child(newsPanel, label, typeof(UILabel));
			Resources.Register(NewsPanelCtrl.PREFAB_PATH, newsPanel);

			// The life charge dialog that the race select phases open when the race points are short.
			GameObject life = Prefab("LifeChargeDialog", typeof(LifeChargeDialog));
			Child(life, "dlg_bt_use_ticket", typeof(BoxCollider), typeof(CtrlObject), typeof(UIButton_EX));
			Child(life, "dlg_bt_use_life", typeof(BoxCollider), typeof(CtrlObject));
			Child(life, "dlg_bt_close", typeof(BoxCollider), typeof(CtrlObject));
			foreach (string label in new[] { "label_body", "label_ticket_cnt", "label_life_cnt", "label_bt_life" }) Child(life, label, typeof(UILabel));
			Child(Child(life, "item_icon_ticket", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Child(Child(life, "item_icon_life", typeof(ItemIconCtrl)), "sprite_icon", typeof(UISprite));
			Resources.Register(LifeChargeDialog.PREFAB_PATH, life);

			// The evolve phases' card panel (the base card before and after, and each material): the card with its picture and
			// the colour it lights, and the badge with the number held.
			GameObject evolve = Prefab("EvolutionCardPanel", typeof(BoxCollider), typeof(CtrlObject), typeof(EvolutionCardPanelCtrl));
			Child(Child(evolve, "Card", typeof(WidgetColorCtrl)), "sprite_card", typeof(UISprite));
			Child(Child(evolve, "BadgeNum", typeof(WidgetColorCtrl)), "label_num", typeof(UILabel));
			Resources.Register(EvolutionCardPanelCtrl.PREFAB_PATH, evolve);

			// The team edit phases' pager: a checkbox a deck.
			Resources.Register(PagerPanelCtrl.PREFAB_PATH, Prefab("PagerPanelItem", typeof(UICheckbox), typeof(BoxCollider)));

			// The card select phases (strengthen, evolution and rebirth bases, rebirth materials): the widget collection their
			// initPhase scans and the card list.
			foreach (Type select in new[] { typeof(CardStrengthenSelectBasePhase), typeof(CardEvolutionSelectBasePhase), typeof(CardRebirthSelectBasePhase), typeof(CardRebirthSelectMaterialPhase) })
				Resources.Register("Prefabs/Home/" + select.Name, CardList(Prefab(select.Name, typeof(WidgetCollectionCtrl), select)));

			// The race list phases: their main slide with the race list's root (and the week list's banner), and the race lists
			// they load: a drag panel, its grid and the race item each race copies (its button and the sprites it sets); the event
			// list's info.
			foreach (Type list in new[] { typeof(RaceSelectNormalRaceListPhase), typeof(RaceSelectWeekRaceListPhase), typeof(RaceSelectEventRaceListPhase), typeof(RaceSelectTutorialRaceListPhase) })
			{
				GameObject phase = Prefab(list.Name, list);
				GameObject slide = Child(phase, "MainSlide", typeof(UiSlideIn));
				Child(slide, "RaceListRoot");
				if (list == typeof(RaceSelectWeekRaceListPhase)) Child(Child(slide, "BannerRoot"), "BannerThumb", typeof(UISprite));
				Resources.Register("Prefabs/Home/" + list.Name, phase);
			}
			foreach (string path in new[] { RaceListCtrl.PREFAB_PATH, RaceListCtrl.S_PREFAB_PATH, RaceListCtrl.EVENT_PREFAB_PATH })
			{
				GameObject races = RaceList(Prefab(path.Substring(path.LastIndexOf('/') + 1)));
				if (path == RaceListCtrl.EVENT_PREFAB_PATH) Child(races, "RaceInfo", typeof(WidgetCollectionCtrl));
				Resources.Register(path, races);
			}
			// RaceSelectRaceInfoPhase (a race held in a race list, a race in the album's race tab): its slide, holding the normal and
			// rare rewards (an icon each, item1..4), the stage infos (Info0..4) and the race's labels that updateRaceInfo sets.
			GameObject raceInfoPhase = Prefab("RaceSelectRaceInfoPhase", typeof(RaceSelectRaceInfoPhase));
			GameObject raceInfoSlide = Child(raceInfoPhase, "MainSlide", typeof(UiSlideIn));
			GameObject rewards = Child(raceInfoSlide, "RewardAll");
			foreach (string kind in new[] { "Reward", "RareReward" })
			{
				GameObject icons = Child(rewards, kind, typeof(RaceSelectReward));
				for (int i = 1; i <= RaceSelectReward.REWARD_NUM_MAX; i++) Child(icons, "item" + i, typeof(UISprite));
			}
			GameObject stages = Child(raceInfoSlide, "StageInfoAll", typeof(RaceSelectStageInfoAllItem));
			for (int i = 0; i < RaceSelectStageInfoAllItem.STAGE_MAX; i++) Child(stages, "Info" + i, typeof(RaceSelectStageInfoItem));
			GameObject raceLabels = Child(raceInfoSlide, "RaceLabel", typeof(WidgetCollectionCtrl));
			foreach (string label in new[] { "label_stage_num", "label_race_point", "label_battle_num", "label_race_info" }) Child(raceLabels, label, typeof(UILabel));
			Resources.Register("Prefabs/Home/RaceSelectRaceInfoPhase", raceInfoPhase);

			// RaceSelectFriendListPhase: the race info (its scrolling info label) and the supporter list (its slide, drag panel, grid
			// and the item each supporter copies: its button, the supporter's view and its icon).
			GameObject supporters = Prefab("RaceSelectFriendListPhase", typeof(RaceSelectFriendListPhase));
			Child(Child(supporters, "RaceInfo", typeof(WidgetCollectionCtrl)), "label_race_info", typeof(UILabel), typeof(TweenPosition));
			GameObject supporterList = Child(Child(supporters, "FriendList", typeof(UiSlideIn)), "ListPanel", typeof(UIDraggablePanel_Ex));
			GameObject supporter = Button(Child(supporterList, "Grid", typeof(UIGrid_Ex)), "Item", "FriendItem").gameObject;
			supporter.AddComponent<RaceSelectFriendItem>();
			Child(supporter, "Icon", typeof(UISprite));
			Resources.Register("Prefabs/Home/RaceSelectFriendListPhase", supporters);

			// FriendInfoPhase: the friend's card panel, its select and greet panels (each slid in) and the switch between them; the
			// select panel's buttons (the favourite button's picture and label show whether the friend is a favourite), the greet
			// panel's greetings and its send and cancel buttons with their captions.
			GameObject friend = Prefab("FriendInfoPhase", typeof(FriendInfoPhase));
			PlayerCard(Child(friend, "FriendCardPanel"), typeof(FriendCardPanelCtrl));
			GameObject friendSelect = Child(friend, "FriendInfoSelectPanel", typeof(FriendInfoSelectPanelCtrl), typeof(UiSlideIn));
			GameObject favorite = Button(friendSelect, "bt_friend_favorite", null).gameObject;
			Child(favorite, "sprite_bt", typeof(UISprite));
			Child(favorite, "label_bt", typeof(UILabel));
			Button(friendSelect, "bt_friend_release", null);
			Button(friendSelect, "bt_friend_greet", null);
			GreetPanel(friend);
			Child(friend, "SwitchPanel", typeof(SwitchPanelCtrl));
			Resources.Register("Prefabs/Home/FriendInfoPhase", friend);
			// RaceResultFriendCommentPhase: its widget collection, the supporter's card panel in its slide, the friend points got
			// (their labels, the yes and no buttons with their captions) and the greet panel, each slid in or out.
			GameObject comment = Prefab("RaceResultFriendCommentPhase", typeof(WidgetCollectionCtrl), typeof(RaceResultFriendCommentPhase));
			PlayerCard(Child(Child(comment, "SlideIn", typeof(UiSlideIn)), "FriendCardPanel"), typeof(FriendCardPanelCtrl));
			GameObject friendPoints = Child(comment, "RaceResultGetFpPanel", typeof(RaceResultGetFpPanelCtrl), typeof(UiSlideIn));
			foreach (string label in new[] { "label_body", "label_sub_body" }) Child(friendPoints, label, typeof(UILabel));
			foreach (string bt in new[] { "bt_yes", "bt_no" }) Child(Button(friendPoints, bt, null).gameObject, "label", typeof(UILabel));
			GreetPanel(comment);
			Resources.Register("Prefabs/Home/RaceResultFriendCommentPhase", comment);
			// RaceResultFriendRequestPhase: in its slide, the supporter's card panel and the request panel (as FriendSearchResultPhase's).
			GameObject request = Prefab("RaceResultFriendRequestPhase", typeof(RaceResultFriendRequestPhase));
			RequestPanel(Child(request, "SlideIn", typeof(UiSlideIn)), "FriendRequestPanel");
			Resources.Register("Prefabs/Home/RaceResultFriendRequestPhase", request);

			// PresentListPhase: its widget collection, the present list (its drag panel and grid), laid out empty first, and the
			// receive-all button (told by name).
			GameObject presents = Prefab("PresentListPhase", typeof(WidgetCollectionCtrl), typeof(PresentListPhase));
			Child(Child(Child(presents, "PresentPanelList", typeof(PresentPanelListCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
			Button(presents, "bt_recieve_all", null);
			Resources.Register("Prefabs/Home/PresentListPhase", presents);
			// A present's panel: its item picture, its receive button and the labels it fills.
			GameObject present = Prefab("PresentPanelCtrl", typeof(PresentPanelCtrl));
			Child(present, "sprite_item", typeof(UISprite));
			Button(present, "bt_receive", null);
			foreach (string label in new[] { "label_present_name", "label_present_description", "label_present_regdate" }) Child(present, label, typeof(UILabel));
			Resources.Register(PresentPanelCtrl.PREFAB_PATH, present);

			// NewsListPhase: its widget collection and the news list (a news panel each, above).
			GameObject newsList = Prefab("NewsListPhase", typeof(WidgetCollectionCtrl), typeof(NewsListPhase));
			PanelList(newsList, "NewsPanelList", typeof(NewsPanelListCtrl));
			Resources.Register("Prefabs/Home/NewsListPhase", newsList);

			// ShopPhase: the ad wall button, the menu's drag panel and grid with the race point charge, continue charge and card
			// bag expansion buttons and the law button (told by name), and the charge labels it binds.
			GameObject shop = Prefab("ShopPhase", typeof(ShopPhase));
			Child(shop, "bt_03_noah");
			GameObject shopMenu = Child(Child(shop, "FlickPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
			foreach (string bt in new[] { "bt_00_racepoint_charge", "bt_01_continue_charge", "bt_02_card_expand" }) Button(shopMenu, bt, null);
			Button(shop, "bt_04_law", null);
			ShopPhase menu = shop.GetComponent<ShopPhase>();
			menu.mReminingRacePointChargeLabelObj = Child(shop, "label_race_point_charge", typeof(UILabel));
			menu.mReminingContinueChargeLabelObj = Child(shop, "label_continue_charge", typeof(UILabel));
			menu.mCardMaxNumLabelObj = Child(shop, "label_card_max_num", typeof(UILabel));
			menu.mCardExpandMaxLabelObj = Child(shop, "label_card_expand_max", typeof(UILabel));
			Resources.Register("Prefabs/Home/ShopPhase", shop);

			// ShopGoodsPhase: the goods list (its drag panel, grid and the goods button each product copies, with its labels and
			// thumbnail).
			GameObject goods = Prefab("ShopGoodsPhase", typeof(ShopGoodsPhase));
			GameObject product = Button(Child(Child(goods, "ListPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex)), "bt_goods", null).gameObject;
			foreach (string label in new[] { "Goods_Label", "Price_Label", "Description_Label" }) Child(product, label, typeof(UILabel));
			Child(product, "Thumb", typeof(UISprite));
			Resources.Register("Prefabs/Home/ShopGoodsPhase", goods);

			// GachaSelectPhase: its info panel (emptied before the gacha list is asked for, then an item a gacha group), the banner
			// list (its drag panel, with the collider a player flicks to turn the banners' page, and grid, a banner a group) and
			// the pager.
			GameObject gacha = Prefab("GachaSelectPhase", typeof(GachaSelectPhase));
			Child(gacha, "GachaSelectInfoPanel", typeof(GachaSelectInfoPanelCtrl));
			Child(Child(Child(gacha, "GachaBannerPanelList", typeof(GachaBannerPanelListCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex), typeof(BoxCollider)), "Grid", typeof(UIGrid_Ex));
			Child(gacha, "PagerPanel", typeof(PagerPanelCtrl));
			Resources.Register("Prefabs/Home/GachaSelectPhase", gacha);
			// A gacha banner: its picture.
			GameObject banner = Prefab("GachaBannerPanel", typeof(GachaBannerPanelCtrl));
			Child(banner, "sprite_banner", typeof(UISprite));
			Resources.Register(GachaBannerPanelCtrl.PREFAB_PATH, banner);
			// A gacha group's info item.
			Resources.Register(GachaSelectInfoPanelItemCtrl.PREFAB_PATH, GachaInfoItem(Prefab("GachaSelectInfoPanelItem")));
			// A gacha's play button in its item: its slide and the button, which the item's gacha enables.
			GameObject gachaPlay = Prefab("GachaSelectInfoButton", typeof(GachaSelectInfoButtonCtrl), typeof(UiSlideIn));
			Button(gachaPlay, "bt_gacha", null).gameObject.AddComponent<UIButton_EX>();
			Resources.Register(GachaSelectInfoButtonCtrl.PREFAB_PATH, gachaPlay);
			// GachaResultPhase (after the gacha's effect): the drawn card's detail panel, the drawn group's info item (its play
			// buttons, for the group's retry gacha), the list (its drag panel and grid) of the other cards of a draw and the sale
			// button (told by name).
			GameObject gachaResult = Prefab("GachaResultPhase", typeof(GachaResultPhase));
			CardDetailPanel(gachaResult);
			Button(gachaResult, "button_sale", null);
			GachaInfoItem(Child(gachaResult, "GachaSelectInfoPanelItem"));
			Child(Child(gachaResult, "DragPanel", typeof(UIDraggablePanel_Ex)), "ResultList", typeof(UIGrid_Ex));
			Resources.Register("Prefabs/Home/GachaResultPhase", gachaResult);

			// CampainBeginnerListPhase: its main slide with the mission list (its drag panel, focused on the first page, the grid it
			// lays out and the item each mission copies: the widget collection with the title, reward and "none" labels and the
			// cleared sprite, the get button with its label and the tips button, both told by value).
			GameObject beginner = Prefab("CampainBeginnerListPhase", typeof(CampainBeginnerListPhase));
			GameObject mission = Child(Child(Child(Child(beginner, "MainSlide", typeof(UiSlideIn)), "FlickPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex)), "Item", typeof(WidgetCollectionCtrl));
			foreach (string label in new[] { "label_title", "label_reward_text", "label_none" }) Child(mission, label, typeof(UILabel));
			Child(mission, "sprite_clear", typeof(UISprite));
			Child(Button(mission, "bt_get", "bt_get").gameObject, "label_bt_get", typeof(UILabel));
			Button(mission, "bt_tips", "bt_tips");
			Resources.Register("Prefabs/Home/CampainBeginnerListPhase", beginner);

			// HomePhase: the slide its entry plays, holding the deck panel (its team header and the grid it lays out a card icon
			// a member in) and the race info panel (its labels, pager, arrows and the carousel of race buttons, each with the
			// background whose depth tells the front one (front, middle left, back, middle right) and the drag item that takes
			// the arrows' move, on a drag panel that takes a flick); the menu buttons it binds, with the badges it sets.
			GameObject home = Prefab("HomePhase", typeof(HomePhase));
			GameObject homeSlide = Child(home, "MainSlide", typeof(UiSlideIn));
			GameObject homeDeck = Child(homeSlide, "HomeDeckPanel", typeof(HomeDeckPanelCtrl));
			Child(homeDeck, "sprite_team_header", typeof(UISprite));
			Child(homeDeck, "Grid", typeof(UIGrid_Ex));
			GameObject raceInfo = Child(homeSlide, "HomeRaceInfoPanel", typeof(HomeRaceInfoPanelCtrl));
			foreach (string label in new[] { "label_race_info", "label_race_point" }) Child(raceInfo, label, typeof(UILabel));
			Child(raceInfo, "PagerPanel", typeof(PagerPanelCtrl));
			foreach (string arrow in new[] { "bt_arrow_left", "bt_arrow_right" }) Button(raceInfo, arrow, null);
			HomeRaceInfoDragCtrl carousel = Child(raceInfo, "DragPanel", typeof(BoxCollider), typeof(HomeRaceInfoDragCtrl)).GetComponent<HomeRaceInfoDragCtrl>();
			carousel.mDragTargetList = new GameObject[4];
			int[] depths = { HomeRaceInfoDragItem.RACE_BUTTON_FRONT, HomeRaceInfoDragItem.RACE_BUTTON_MIDDLE_LEFT, HomeRaceInfoDragItem.RACE_BUTTON_BACK, HomeRaceInfoDragItem.RACE_BUTTON_MIDDLE_RIGHT };
			for (int i = 0; i < carousel.mDragTargetList.Length; i++)
			{
				carousel.mDragTargetList[i] = Button(carousel.gameObject, "bt_race_0" + i, null).gameObject;
				carousel.mDragTargetList[i].AddComponent<HomeRaceInfoDragItem>();
				Child(carousel.mDragTargetList[i], "Background", typeof(UISprite)).GetComponent<UISprite>().depth = depths[i];
			}
			foreach (string bt in new[] { "bt_beginner", "bt_news", "bt_present" }) Child(Child(Button(home, bt, null).gameObject, "BadgeNum"), "label_num", typeof(UILabel));
			Button(home, "bt_info", null);
			Resources.Register("Prefabs/Home/HomePhase", home);
			// The deck panel's card icon: the button that holds the card (its card picture is the CardIcon above).
			Resources.Register(HomeCardIconCtrl.PREFAB_PATH, Prefab("HomeCardIcon", typeof(BoxCollider), typeof(CtrlObject), typeof(HomeCardIconCtrl)));

			// The card phases. CardListPhase: the card list panel that they share (its drag panel and grid, a CardPanel a card).
			Resources.Register("Prefabs/Home/CardListPhase", CardList(Prefab("CardListPhase", typeof(CardListPhase))));
			// CardSaleSelectPhase: the card list and the sale info panel with its release and sale buttons.
			GameObject cardSale = CardList(Prefab("CardSaleSelectPhase", typeof(CardSaleSelectPhase)));
			GameObject cardSaleInfo = Child(cardSale, "SaleInfoPanel", typeof(SaleInfoPanelCtrl));
			Button(cardSaleInfo, "bt_release", null);
			Button(cardSaleInfo, "bt_sale_ok", null);
			Resources.Register("Prefabs/Home/CardSaleSelectPhase", cardSale);
			// CardStrengthenSelectMaterialPhase: the card list and the panel that shows the cost of the materials picked, with its
			// OK and release buttons (their events set by the panel).
			GameObject cardMaterial = CardList(Prefab("CardStrengthenSelectMaterialPhase", typeof(CardStrengthenSelectMaterialPhase)));
			GameObject cardMaterialPanel = Child(cardMaterial, "StrengthenSelectMaterialPanel", typeof(StrengthenSelectMaterialPanelCtrl));
			Button(cardMaterialPanel, "bt_strengthen_ok", null);
			Button(cardMaterialPanel, "bt_release", null);
			Resources.Register("Prefabs/Home/CardStrengthenSelectMaterialPhase", cardMaterial);
			// CardStrengthenConfirmPhase: the base card's panel and the materials' panel with its grid (each a button that its Awake
			// makes of it, with its change button: their colliders), and the info panel.
			GameObject cardStrengthen = Prefab("CardStrengthenConfirmPhase", typeof(CardStrengthenConfirmPhase));
			CardInfo(ChangePanel(cardStrengthen, "StrengthenConfirmBasePanel", typeof(StrengthenConfirmBasePanelCtrl), "bt_change_base"), typeof(StrengthenConfirmCardPanelCtrl));
			Child(ChangePanel(cardStrengthen, "StrengthenConfirmMaterialPanel", typeof(StrengthenConfirmMaterialPanelCtrl), "bt_change_material"), "Grid", typeof(UIGrid_Ex));
			MixInfo(cardStrengthen, typeof(StrengthenConfirmInfoPanelCtrl));
			Resources.Register("Prefabs/Home/CardStrengthenConfirmPhase", cardStrengthen);
			// The strengthen confirm card panel (a button that the panels make of it: its collider): the card icon it replaces.
			GameObject cardStrengthenCard = Prefab("StrengthenConfirmCardPanel", typeof(BoxCollider), typeof(StrengthenConfirmCardPanelCtrl));
			Child(cardStrengthenCard, "CardIcon", typeof(CardIconCtrl));
			Resources.Register(StrengthenConfirmCardPanelCtrl.PREFAB_PATH, cardStrengthenCard);
			// CardEvolutionConfirmPhase: the base card before and after (with the base's change button), the materials' grid and the
			// info panel.
			GameObject cardEvolution = Prefab("CardEvolutionConfirmPhase", typeof(CardEvolutionConfirmPhase));
			GameObject cardEvolutionBase = Child(cardEvolution, "EvolutionBasePanel", typeof(EvolutionBasePanelCtrl));
			Button(cardEvolutionBase, "bt_change_base", null);
			CardInfo(Child(cardEvolutionBase, "BeforePanel", typeof(WidgetCollectionCtrl)), typeof(EvolutionCardPanelCtrl));
			CardInfo(Child(cardEvolutionBase, "AfterPanel", typeof(WidgetCollectionCtrl)), typeof(EvolutionCardPanelCtrl));
			Child(Child(cardEvolution, "EvolutionMaterialPanel", typeof(EvolutionMaterialPanelCtrl)), "Grid", typeof(UIGrid_Ex));
			MixInfo(cardEvolution, typeof(EvolutionInfoPanelCtrl));
			Resources.Register("Prefabs/Home/CardEvolutionConfirmPhase", cardEvolution);
			// The rebirth card panel (a button that the panels make of it: its collider): the card with its picture and the colour it
			// lights.
			GameObject cardRebirthCard = Prefab("RebirthCardPanel", typeof(BoxCollider), typeof(RebirthCardPanelCtrl));
			Child(Child(cardRebirthCard, "Card", typeof(WidgetColorCtrl)), "sprite_card", typeof(UISprite));
			Resources.Register(RebirthCardPanelCtrl.PREFAB_PATH, cardRebirthCard);
			// CardDetailPhase: the detail panel (stamina gauge, racer type, skill panels) and the sub panel's sale, evolution and
			// strengthen buttons, which the card enables.
			GameObject cardDetail = Prefab("CardDetailPhase", typeof(CardDetailPhase));
			CardDetailPanel(cardDetail);
			GameObject cardDetailSub = Child(cardDetail, "CardDetailSubPanel", typeof(CardDetailSubPanelCtrl));
			foreach (string bt in new[] { "bt_sale", "bt_evolution", "bt_strengthen" }) Button(cardDetailSub, bt, null).gameObject.AddComponent<UIButton_EX>();
			Resources.Register("Prefabs/Home/CardDetailPhase", cardDetail);
			// The detail panel's card: its picture and the expand button.
			GameObject cardDetailItem = Prefab("CardDetailPanelItem", typeof(CardDetailPanelItemCtrl));
			Child(cardDetailItem, "sprite_card", typeof(UISprite));
			Button(cardDetailItem, "bt_expand", null);
			Resources.Register(CardDetailPanelItemCtrl.PREFAB_PATH, cardDetailItem);
		}

		// The deck list panel of a team edit phase (the panel, its drag panel and grid), and the deck select panel with its
		// arrows, the deck cost panel and the pager that its startPhase and Update set; its entry and exit slide, which its
		// startPhase and exitPhase play and wait for (TeamEditPhase.cs:70,146,167; RaceSelectTeamEditPhase.cs:59,156,177): the
		// phase stays shown while it plays out, so the coroutine of base.receiver that its receiver returns after a changePhase
		// (TeamEditPhase.cs:350,391) starts on it.
		static void DeckList(GameObject phase)
		{
			Child(phase, "MainSlide", typeof(UiSlideIn));
			Child(Child(Child(phase, "DeckListPanel", typeof(DeckListPanelCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
			GameObject select = Child(phase, "DeckSelectPanel", typeof(DeckSelectPanelCtrl));
			foreach (string arrow in new[] { "bt_arrow_left", "bt_arrow_right" }) Button(select, arrow, arrow).gameObject.AddComponent<UIButton>();
			Button(phase, "bt_deck_select", "bt_deck_select");
			Child(phase, "BottomDeckInfoPanel", typeof(BottomDeckInfoPanelCtrl));
			Child(phase, "PagerPanel", typeof(PagerPanelCtrl));
		}

		// A race list (RaceListCtrl's prefabs, the album's race list): its drag panel, its grid and the race item each race copies
		// (its button, told by value and race id, and the sprites it sets).
		static GameObject RaceList(GameObject races)
		{
			races.AddComponent<RaceListCtrl>();
			GameObject item = Button(Child(Child(races, "FlickPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex)), "Item", null).gameObject;
			item.AddComponent<RaceSelectRaceItem>();
			foreach (string sprite in new[] { "sprite_tapwin_card4_x", "sprite_win_label10_x", "sprite_win_label11_x", "sprite_win_label12_x" }) Child(item, sprite, typeof(UISprite));
			return races;
		}

		// An album tab: its foreground and background, and its button that sends the tab's change to the phase.
		static GameObject AlbumTab(GameObject phase, string name, string change)
		{
			GameObject tab = Message(phase, name, phase, change);
			Child(tab, "Foreground");
			Child(tab, "Background");
			return tab;
		}

		// A gacha group's info item (GachaSelectPhase's, one a group, and GachaResultPhase's): the cost panel it slides in, the law
		// button and the cost label and its background that it shows or hides.
		static GameObject GachaInfoItem(GameObject item)
		{
			item.AddComponent<GachaSelectInfoPanelItemCtrl>();
			Child(item, "GachaSelectInfoCost", typeof(UiSlideIn));
			Button(item, "bt_law", null);
			Child(item, "label_have_cost", typeof(UILabel));
			Child(item, "label_bg");
			return item;
		}

		// A card's detail panel (CardDetailPhase's, GachaResultPhase's drawn card): the stamina gauge, racer type and skill panels.
		static void CardDetailPanel(GameObject phase)
		{
			GameObject panel = Child(phase, "CardDetailPanel", typeof(CardDetailPanelCtrl));
			Child(Child(panel, "StaminaScaleGauge", typeof(ScaleGaugeCtrl)), "BaseScale");
			Child(panel, "sprite_racer_type", typeof(UISprite));
			Child(panel, "SkillPassivePanel", typeof(TeamSkillPanelCtrl));
			Child(panel, "SkillActivePanel", typeof(TeamSkillPanelCtrl));
		}

		// The greet panel (FriendInfoPhase, RaceResultFriendCommentPhase): its slide, its greetings and its send and cancel buttons
		// with their captions.
		static void GreetPanel(GameObject phase)
		{
			GameObject greet = Child(phase, "FriendInfoGreetPanel", typeof(FriendInfoGreetPanelCtrl), typeof(UiSlideIn));
			Child(greet, "PopupList", typeof(UIPopupList));
			foreach (string bt in new[] { "bt_greet_send", "bt_greet_cancel" }) Child(Button(greet, bt, null).gameObject, "label", typeof(UILabel));
		}

		// A player's card panel (FriendListPhase's friends, the friend on FriendInfoPhase, the player found or asking, an invited
		// player): its button, the stamina gauge, the card button its ace's icon goes in and the name it shows.
		static GameObject PlayerCard(GameObject card, Type ctrl)
		{
			card.AddComponent<BoxCollider>();
			card.AddComponent<CtrlObject>();
			card.AddComponent(ctrl);
			Child(Child(card, "StaminaScaleGauge", typeof(ScaleGaugeCtrl)), "BaseScale");
			Child(card, "Card", typeof(BoxCollider), typeof(CtrlObject));
			Child(card, "label_name", typeof(UILabel));
			return card;
		}

		// A player's card panel and the friend request panel (FriendSearchResultPhase, RaceResultFriendRequestPhase): the panel with
		// the greeting's list and the request button.
		static void RequestPanel(GameObject parent, string panel)
		{
			PlayerCard(Child(parent, "FriendCardPanel"), typeof(FriendCardPanelCtrl));
			GameObject request = Child(parent, panel, typeof(FriendSearchResultPanelCtrl));
			Child(request, "PopupList", typeof(UIPopupList));
			Button(request, "bt_request", null);
		}

		// A list of panels (its drag panel and grid, and the message it shows when empty), and a list's panel: its button, the
		// card button its ace's icon goes in, its own button and the name it shows.
		static void PanelList(GameObject phase, string name, Type ctrl)
		{
			GameObject list = Child(phase, name, ctrl);
			Child(Child(list, "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
			Child(list, "label_empty_msg", typeof(UILabel));
		}
		static void ListPanel(string path, Type ctrl, string button)
		{
			GameObject panel = Prefab(path.Substring(path.LastIndexOf('/') + 1), typeof(BoxCollider), typeof(CtrlObject), ctrl);
			Child(panel, "Card", typeof(BoxCollider), typeof(CtrlObject));
			Button(panel, button, null);
			Child(panel, "label_name", typeof(UILabel));
			Resources.Register(path, panel);
		}

		// A card phase's card list panel: its drag panel and grid.
		static GameObject CardList(GameObject phase)
		{
			Child(Child(Child(phase, "CardList", typeof(CardListPanelCtrl)), "DragPanel", typeof(UIDraggablePanel_Ex)), "Grid", typeof(UIGrid_Ex));
			return phase;
		}

		// A confirm phase's card info: the card panel holding the card it replaces, and the stamina gauge (its base scale).
		static void CardInfo(GameObject panel, Type card)
		{
			Child(Child(panel, "CardPanel"), card.Name.Replace("Ctrl", string.Empty), card);
			Child(Child(panel, "StaminaScaleGauge", typeof(ScaleGaugeCtrl)), "BaseScale");
		}

		// A confirm phase's card panel that its Awake makes a button of, with its change button (found by name, made a button
		// too): their colliders.
		static GameObject ChangePanel(GameObject phase, string name, Type ctrl, string change)
		{
			GameObject panel = Child(phase, name, typeof(BoxCollider), ctrl);
			Child(panel, change, typeof(BoxCollider));
			return panel;
		}

		// A confirm phase's info panel: the start button, the cost and the warning (its colour) it shows.
		static void MixInfo(GameObject phase, Type info)
		{
			GameObject panel = Child(phase, info.Name.Replace("Ctrl", string.Empty), info);
			Button(panel, "bt_start", null);
			Child(panel, "label_use_money", typeof(UILabel));
			Child(panel, "label_warning_msg", typeof(UILabel), typeof(WidgetColorCtrl));
		}
	}
}
