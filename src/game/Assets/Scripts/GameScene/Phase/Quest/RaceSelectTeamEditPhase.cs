/*
 * Runs the race team-edit screen. It loads the player's decks, or the tutorial decks, into a
 * pageable list and shows the focused deck's ace skill, the supporter's ace skill, the deck cost
 * and the race info. When the player confirms a deck, it sends a deck-set request, then a
 * race-start request, and then switches to the Race scene. mStep gates both receiver input and the
 * per-frame work in Update, and the dialog coroutines hold it at DIALOG_ANIM while they animate.
 * Static fields carry the chosen deck and slot to the member-select phase and back, and
 * mIsDeckUpdate decides whether startPhase reloads the decks or applies the returned choice. If
 * the race start reports too few race points, a charge dialog offers recovery requests, and the
 * race starts after one of them succeeds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RaceSelectTeamEditPhase : BaseHomePhase
{

	public const string PHASE_NAME = "RaceSelectTeamEditPhase";

	/// <summary>
	/// IDLE takes normal input. GO_RACE is set by the confirm button and used up by the next
	/// Update. REQUEST and DIALOG_ANIM match no receiver branch, so input is ignored while a
	/// request or a dialog animation runs. TUTORIAL_NEXT makes Update advance the tutorial dialog.
	/// DIALOG_INPUT takes only tutorial input.
	/// </summary>
	private enum STEP
	{
		IDLE,
		GO_RACE,
		REQUEST,
		NONE,
		TUTORIAL_NEXT,
		DIALOG_INPUT,
		DIALOG_ANIM
	}

	/// <summary>
	/// Holds the header's tweens together with this phase's own, so they all slide in and out
	/// together and can be polled to tell when the animations have ended.
	/// </summary>
	private List<BaseUiTween> mUiSlideList;

	/// <summary>
	/// Working deck set shown in the list panel. Slot edits are made to these objects and reach the
	/// server only when GO_RACE sends them.
	/// </summary>
	private List<Deck> mDeckList;

	private DeckListPanelCtrl mDeckListPanelCtrl;

	private DeckSelectPanelCtrl mDeckSelectPanelCtrl;

	private BottomDeckInfoPanelCtrl mBottomDeckInfoPanelCtrl;

	private PagerPanelCtrl mPagerPanelCtrl;

	private TeamSkillPanelCtrl mTeamSkillPanelCtrl;

	private TeamSkillPanelCtrl mFriendSkillPanelCtrl;

	/// <summary>
	/// When true, startPhase rebuilds mDeckList from DataFrameCtrl. It is cleared before leaving
	/// for member select or card detail, so unsent edits survive the round trip. startPhase sets it
	/// back to true.
	/// </summary>
	private bool mIsDeckUpdate;

	private GameObject mRaceInfoObj;

	private STEP mStep;

	/// <summary>
	/// Handle of the dialog now shown, or -1 when there is none.
	/// </summary>
	private int mDialogIdx;

	/// <summary>
	/// deck_idx of the deck whose slot is being replaced. This is the deck's own id, not its
	/// position in the list. -1 means no pending member choice.
	/// </summary>
	public static int selectTeamEditDeckIdx;

	/// <summary>
	/// deck_order of the slot being replaced, taken from the pressed button's intVal; -1 when
	/// unset.
	/// </summary>
	public static int selectTeamEditMemberOrder;

	public RaceSelectTeamEditPhase()
		: base()
	{
	}

	public  override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		// Header tweens are included so the shared header slides with this phase and is waited on
		// with it.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(base.transform.GetComponentsInChildren<BaseUiTween>());
		mDeckListPanelCtrl = base.transform.GetComponentInChildren<DeckListPanelCtrl>();
		mDeckSelectPanelCtrl = base.transform.GetComponentInChildren<DeckSelectPanelCtrl>();
		mBottomDeckInfoPanelCtrl = base.transform.GetComponentInChildren<BottomDeckInfoPanelCtrl>();
		mPagerPanelCtrl = base.transform.GetComponentInChildren<PagerPanelCtrl>();
		GameObject gameObject = Util.findChildRecursion(base.gameObject.transform, "SkillAssistPanel");
		mTeamSkillPanelCtrl = gameObject.GetComponent<TeamSkillPanelCtrl>();
		gameObject = Util.findChildRecursion(base.gameObject.transform, "FriendAssistPanel");
		mFriendSkillPanelCtrl = gameObject.GetComponent<TeamSkillPanelCtrl>();
		mRaceInfoObj = Util.findChildRecursion(base.gameObject.transform, "RaceInfo");
		WidgetCollectionCtrl race_info_widget = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		// Scans the widget collection once here, before startPhase and exitPhase look up its
		// label_race_info label.
		race_info_widget.scanWidgets(mRaceInfoObj);
		mDeckList = new List<Deck>();
		mIsDeckUpdate = true;
		// Both start at -1 so the first startPhase skips the member-swap step.
		selectTeamEditDeckIdx = -1;
		selectTeamEditMemberOrder = -1;
		mStep = STEP.IDLE;
		base.isFinishInit = true;
		yield break;
	}

	public  override IEnumerator startPhase()
	{
		mStep = STEP.IDLE;
		int race_id = SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId;
		MstRace mst_race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(race_id);
		// In the tutorial the back button is disabled and no dialog is open yet.
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.TEAM_EDIT);
			(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame).setEnableBtBack(false);
			mDialogIdx = -1;
		}
		else
		{
			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.TEAM_EDIT);
			HeaderFrame headerFrame = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME) as HeaderFrame;
			// Routes the back button to receiver with a value that matches its
			// HeaderFrame_EventButtonBack branch.
			headerFrame.backButtonFunctionName = "receiver";
			headerFrame.backButtonStrValue = "HeaderFrame_EventButtonBack";
			string label_caption;
			// If no race master row is found, the caption is left empty.
			if (mst_race)
			{
				label_caption = mst_race.race_name;
			}
			else
			{
				label_caption = string.Empty;
			}
			headerFrame.setLabelCaption(label_caption);
		}
		DataFrameCtrl instance = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		int current_deck_idx = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.current_deck_idx;
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			mDeckList = SingletonMonoBehaviour<TutorialCtrl>.Instance.getDeckList();
		}
		else if (mIsDeckUpdate)
		{
			// Rebuilds the list from the stored decks, creating a new Deck from each one.
			mDeckList.Clear();
			for (int i = 0; i < instance.getDeckCount(); i++)
			{
				mDeckList.Add(new Deck(instance.getDeckList()[i]));
			}
		}
		else
		{
			mIsDeckUpdate = true;
			// Applies the card chosen in member select as a swap. Example: order 0 holds A and
			// order 1 holds B, slot 0 is edited and B is picked. cardDeck is found at order 1, so
			// order 1 gets A and order 0 gets B. The deck then still holds each card once. If the
			// picked card is not in the deck, only the edited slot changes.
			if (selectTeamEditDeckIdx >= 0 && selectTeamEditMemberOrder >= 0 && RaceSelectTeamMemberSelectPhase.selectCardIdx >= 0)
			{
				Deck deck = mDeckList.Find((Deck x) => x.deck_idx == selectTeamEditDeckIdx);
				CardBag card = deck.card_list.Find((CardDeck x) => x.deck_order == selectTeamEditMemberOrder).card;
				CardBag bagCard = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(RaceSelectTeamMemberSelectPhase.selectCardIdx);
				CardDeck cardDeck = deck.card_list.Find((CardDeck x) => x.card.card_idx == bagCard.card_idx);
				if (cardDeck)
				{
					deck.setCard(cardDeck.deck_order, card);
				}
				deck.setCard(selectTeamEditMemberOrder, bagCard);
			}
			// Refocuses on the deck just edited rather than the player's current deck.
			if (selectTeamEditDeckIdx >= 0)
			{
				current_deck_idx = selectTeamEditDeckIdx;
			}
		}
		mDeckListPanelCtrl.init(mDeckList, current_deck_idx, instance.raceSupporter.ace_card);
		mBottomDeckInfoPanelCtrl.init();
		mPagerPanelCtrl.init(mDeckList.Count, current_deck_idx);
		setFriendSkillInfo();
		WidgetCollectionCtrl race_info_widget = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		TweenPosition race_info_tween = race_info_widget.getLabel("label_race_info").GetComponent<TweenPosition>();
		// Rewinds the race info tween before new text is set, so the label starts its motion from
		// the start.
		race_info_tween.Reset();
		race_info_widget.setLabel("label_race_info", SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceInfoText(SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId));
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			// In the tutorial, the next Update opens the first tutorial dialog.
			mStep = STEP.TUTORIAL_NEXT;
		}
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
		foreach (BaseUiTween mUiSlide in mUiSlideList)
		{
			mUiSlide.playIn();
		}
		// Waits until no slide tween and no footer animation is playing before it marks the entry
		// animation as finished.
		while (mUiSlideList.FindIndex((BaseUiTween x) => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
		{
			yield return null;
		}
		base.isFinishEntryAnime = true;
	}

	public  override IEnumerator exitPhase()
	{
		mUiSlideList.ForEach(delegate(BaseUiTween x)
		{
			x.playOut();
		});
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
		WidgetCollectionCtrl race_info_widget = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		TweenPosition race_info_tween = race_info_widget.getLabel("label_race_info").GetComponent<TweenPosition>();
		race_info_tween.Reset();
		// Waits for the slide-out, the footer and the dialog fade to end before the dialog is
		// released.
		while (mUiSlideList.FindIndex((BaseUiTween x) => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mDialogIdx);
		mDialogIdx = -1;
		base.isFinishEntryAnime = true;
	}

	private void Update()
	{
		// Skipped until initPhase has found the panels.
		if (base.isFinishInit)
		{
			// Example: with 3 pages, page 0 enables only the right arrow, page 2 enables only the
			// left arrow, and page 1 enables both.
			if (mDeckListPanelCtrl.pageMaxCount > 1)
			{
				mDeckSelectPanelCtrl.setEnableLeftArrow(mDeckListPanelCtrl.pageIndex > 0);
				mDeckSelectPanelCtrl.setEnableRightArrow(mDeckListPanelCtrl.pageIndex < mDeckListPanelCtrl.pageMaxCount - 1);
				mDeckSelectPanelCtrl.setLabelGoRaceBt(mDeckListPanelCtrl.pageIndex);
				mPagerPanelCtrl.setPager(mDeckListPanelCtrl.pageIndex);
			}
			else
			{
				mDeckSelectPanelCtrl.setEnableLeftArrow(false);
				mDeckSelectPanelCtrl.setEnableRightArrow(false);
				mDeckSelectPanelCtrl.setLabelGoRaceBt(mDeckListPanelCtrl.pageIndex);
			}
			GameObject focusDeckObj = mDeckListPanelCtrl.getFocusDeckObj();
			DeckPanelCtrl focus_deck_ctrl = focusDeckObj.GetComponent<DeckPanelCtrl>();
			// The cost is the sum of the master cost of each card's item in the focused deck,
			// shown against the player's deck_cost_max.
			if (focus_deck_ctrl.deckData)
			{
				set1stSkillInfo(focus_deck_ctrl.deckData.deck_idx);
				int cost = 0;
				focus_deck_ctrl.deckData.card_list.ForEach(delegate(CardDeck x)
				{
					cost += SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(x.card.item_id).cost;
				});
				mBottomDeckInfoPanelCtrl.setDeckCost(cost, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max);
			}
			// Moving to REQUEST before sending makes sure one GO_RACE sends one request. Every
			// deck in the list panel is sent, along with the focused deck's idx.
			if (mStep == STEP.GO_RACE)
			{
				mStep = STEP.REQUEST;
				List<ChangeDeck> list = new List<ChangeDeck>();
				foreach (Deck deck in mDeckListPanelCtrl.getDeckList())
				{
					list.Add(new ChangeDeck(deck));
				}
				SingletonMonoBehaviour<NetworkCtrl>.Instance.deck_set(requestDeckSetSuccess, focus_deck_ctrl.deckData.deck_idx, list);
			}
		}
		// createDialog returning -1 means there are no more tutorial dialogs. In that case any
		// open dialog is faded out and mStep ends at NONE. Otherwise the new dialog replaces the
		// old one or plays in, and mStep ends at DIALOG_INPUT. addIdx runs in every case.
		if (mStep == STEP.TUTORIAL_NEXT)
		{
			int old_dialog_idx = mDialogIdx;
			mDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
			STEP next_step = STEP.DIALOG_INPUT;
			if (mDialogIdx == -1)
			{
				if (old_dialog_idx != -1)
				{
					StartCoroutine(playOutDialog(old_dialog_idx, STEP.NONE));
				}
				else
				{
					mStep = STEP.NONE;
				}
			}
			else if (old_dialog_idx != -1)
			{
				StartCoroutine(changeDialog(old_dialog_idx, mDialogIdx, next_step));
			}
			else
			{
				StartCoroutine(playInDialog(mDialogIdx, next_step));
			}
			SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
		}
	}

	/// <summary>
	/// Looks up the deck by deck_idx in mDeckList and shows its ace card's ace skill, or "-" for
	/// both texts when that card has none.
	/// </summary>
	private void set1stSkillInfo(int deck_idx)
	{
		Deck deck = mDeckList.Find((Deck x) => x.deck_idx == deck_idx);
		MstItemCard mst_item_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(deck.getAce().item_id);
		string skill_name = "-";
		string skill_desc = "-";
		if (mst_item_ace.have_ace_skill)
		{
			MstSkillAce mst_skill_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(mst_item_ace.ace_skill_id);
			skill_name = mst_skill_ace.skill_name;
			skill_desc = mst_skill_ace.getDescription();
		}
		mTeamSkillPanelCtrl.init(skill_name, skill_desc, string.Empty);
	}

	/// <summary>
	/// Same lookup as set1stSkillInfo, but for the race supporter's ace card and the friend panel.
	/// </summary>
	private void setFriendSkillInfo()
	{
		PlayerSupport raceSupporter = SingletonMonoBehaviour<DataFrameCtrl>.Instance.raceSupporter;
		CardBase ace_card = raceSupporter.ace_card;
		MstItemCard mst_item_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(ace_card.item_id);
		string skill_name = "-";
		string skill_desc = "-";
		if (mst_item_ace.have_ace_skill)
		{
			MstSkillAce mst_skill_ace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(mst_item_ace.ace_skill_id);
			skill_name = mst_skill_ace.skill_name;
			skill_desc = mst_skill_ace.getDescription();
		}
		mFriendSkillPanelCtrl.init(skill_name, skill_desc, string.Empty);
	}

	public override IEnumerator receiver(GameObject obj)
	{
		// Buttons are told apart by the strVal of their CtrlObject.
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager currentManager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		if (mStep == STEP.IDLE)
		{
			if ("bt_deck_select".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// Only flags the step here; Update sends the deck-set request on its next frame.
				mStep = STEP.GO_RACE;
			}
			else if ("HeaderFrame_EventButtonBack".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				currentManager.backPhase();
			}
			else if ("bt_arrow_left".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// Clamped to 0, so the left arrow on the first page stays on it.
				int new_page_index = mDeckListPanelCtrl.pageIndex - 1;
				if (new_page_index < 0)
				{
					new_page_index = 0;
				}
				mDeckListPanelCtrl.setPageForcus(new_page_index, true);
			}
			else if ("bt_arrow_right".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// Clamped to the last page; for example, with 3 pages, index 2 stays 2.
				int new_page_index = mDeckListPanelCtrl.pageIndex + 1;
				if (new_page_index >= mDeckListPanelCtrl.pageMaxCount)
				{
					new_page_index = mDeckListPanelCtrl.pageMaxCount - 1;
				}
				mDeckListPanelCtrl.setPageForcus(new_page_index, true);
			}
			else if ("bt_card_change".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				GameObject focusDeckObj = mDeckListPanelCtrl.getFocusDeckObj();
				DeckPanelCtrl focus_deck_ctrl = focusDeckObj.GetComponent<DeckPanelCtrl>();
				int deck_idx = focus_deck_ctrl.deckData.deck_idx;
				// Records which deck and slot to refill and shares the mDeckList reference with
				// the member-select phase. startPhase applies the choice on return.
				selectTeamEditDeckIdx = deck_idx;
				selectTeamEditMemberOrder = ctrl.intVal;
				RaceSelectTeamMemberSelectPhase.teamMemberSelectDeckList = mDeckList;
				mIsDeckUpdate = false;
				currentManager.changePhase("RaceSelectTeamMemberSelectPhase");
			}
			else if ((ctrl.strVal).IndexOf("DeckCard_") == 0)
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				DeckCardPanelCtrl deckCardPanelCtrl = NGUITools.FindInParents<DeckCardPanelCtrl>(obj);
				if (deckCardPanelCtrl.friendCard == null)
				{
					CardDetailPhase.setDetailCard((CardBase)deckCardPanelCtrl.cardBag);
				}
				else
				{
					CardDetailPhase.setDetailCard(deckCardPanelCtrl.friendCard);
				}
				mIsDeckUpdate = false;
				currentManager.changePhase("CardDetailPhase");
			}
			else if ("LifeChangeDialog_EventButtonClose".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				StartCoroutine(playOutDialog(mDialogIdx, STEP.IDLE));
			}
			else if ("LifeChangeDialog_EventButtonUseItemTicket".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
				mDialogIdx = -1;
				mStep = STEP.REQUEST;
				// The second argument is true for the ticket button here and false for the credit
				// button below.
				SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, true);
			}
			else if ("LifeChangeDialog_EventButtonUseLifeCredit".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// With no charge race points left, the credit button opens the shop instead of
				// sending a request.
				if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point > 0)
				{
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mDialogIdx);
					mDialogIdx = -1;
					mStep = STEP.REQUEST;
					SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, false);
				}
				else
				{
					currentManager.changePhase("ShopPhase");
				}
			}
			else if ("bt_close_response_error".Equals(ctrl.strVal))
			{
				StartCoroutine(playOutDialog(mDialogIdx, STEP.IDLE));
			}
		}
		else if (mStep == STEP.DIALOG_INPUT && SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			// The tutorial starts the race directly, with no deck-set or race-start request.
			if ("bt_deck_select".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				GameObject focusDeckObj = mDeckListPanelCtrl.getFocusDeckObj();
				DeckPanelCtrl focus_deck_ctrl = focusDeckObj.GetComponent<DeckPanelCtrl>();
				SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx(focus_deck_ctrl.deckData.deck_idx);
				changeRace();
			}
			else if ("bt_arrow_right".Equals(ctrl.strVal))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				int new_page_index = mDeckListPanelCtrl.pageIndex + 1;
				if (new_page_index >= mDeckListPanelCtrl.pageMaxCount)
				{
					new_page_index = mDeckListPanelCtrl.pageMaxCount - 1;
				}
				mDeckListPanelCtrl.setPageForcus(new_page_index, true);
				// Returning to TUTORIAL_NEXT lets Update show the next tutorial dialog.
				mStep = STEP.TUTORIAL_NEXT;
			}
		}
		return base.receiver(obj);
	}

	/// <summary>
	/// Saves the level, exp and money from before the race for the result phase. In the tutorial,
	/// level and exp come from TutorialCtrl. It then sets the focused deck as current, hides the
	/// footer, fades out and loads the Race scene.
	/// </summary>
	private void changeRace()
	{
		if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial)
		{
			RaceResultResultPhase.preLevel = SingletonMonoBehaviour<TutorialCtrl>.Instance.userLevel;
			RaceResultResultPhase.preExp = SingletonMonoBehaviour<TutorialCtrl>.Instance.userExp;
			RaceResultResultPhase.preMoney = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money;
		}
		else
		{
			RaceResultResultPhase.preLevel = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.level;
			RaceResultResultPhase.preExp = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.exp;
			RaceResultResultPhase.preMoney = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money;
		}
		GameObject focusDeckObj = mDeckListPanelCtrl.getFocusDeckObj();
		DeckPanelCtrl focus_deck_ctrl = focusDeckObj.GetComponent<DeckPanelCtrl>();
		int deck_idx = focus_deck_ctrl.deckData.deck_idx;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx(deck_idx);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOutAndBanner();
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene("Race");
	}

	/// <summary>
	/// Shows the charge dialog with the player's race points, the race's cost, the ticket and
	/// charge counts and their item ids. After the dialog plays in, mStep returns to IDLE so the
	/// dialog's buttons reach the IDLE branch of receiver.
	/// </summary>
	private void openLackRacePpointDialog()
	{
		MstRace mst_race = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId);
		mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/LifeChargeDialog");
		LifeChargeDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<LifeChargeDialog>(mDialogIdx);
		dialog.init(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.race_point, mst_race.race_point, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_num, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_item.item_id, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point_item.item_id);
		StartCoroutine(playInDialog(mDialogIdx, STEP.IDLE));
	}

	/// <summary>
	/// Blocks input with DIALOG_ANIM for the length of the animation, then moves to next_step.
	/// </summary>
	private IEnumerator playInDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine(playInOutDialog(dialog_idx, false));
		mStep = next_step;
	}

	/// <summary>
	/// Releases the dialog only after its fade-out has finished.
	/// </summary>
	private IEnumerator playOutDialog(int dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		yield return StartCoroutine(playInOutDialog(dialog_idx, true));
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_idx);
		mStep = next_step;
	}

	/// <summary>
	/// Touch stays disabled across both animations, and it waits for any header animation after
	/// each step before setting next_step.
	/// </summary>
	private IEnumerator changeDialog(int out_dialog_idx, int in_dialog_idx, STEP next_step)
	{
		mStep = STEP.DIALOG_ANIM;
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();
		yield return StartCoroutine(playOutDialog(out_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}
		yield return StartCoroutine(playInDialog(in_dialog_idx, STEP.DIALOG_ANIM));
		while (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay)
		{
			yield return null;
		}
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();
		mStep = next_step;
	}

	/// <summary>
	/// Touch is disabled until CommonUiDialogCtrl reports that no dialog is playing.
	/// </summary>
	private IEnumerator playInOutDialog(int dialog_idx, bool is_out)
	{
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();
		if (is_out)
		{
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx, !SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial);
		}
		else
		{
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx, !SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial);
		}
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();
	}

	/// <summary>
	/// On success, saves the server's deck_list and chains the race-start request for the focused
	/// deck, so mStep stays REQUEST. On an error, mStep goes back to IDLE.
	/// </summary>
	private void requestDeckSetSuccess(RequestBase nobj)
	{
		if (nobj.head.err_code == Head.ERROR_CODE.NONE)
		{
			RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateDeck(request.response["deck_list"] as IList);
			GameObject focusDeckObj = mDeckListPanelCtrl.getFocusDeckObj();
			DeckPanelCtrl focus_deck_ctrl = focusDeckObj.GetComponent<DeckPanelCtrl>();
			SingletonMonoBehaviour<NetworkCtrl>.Instance.race_start(requestRaceStartSuccess, SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId, focus_deck_ctrl.deckData.deck_idx);
		}
		else
		{
			mStep = STEP.IDLE;
			requestFailure(nobj);
		}
	}

	/// <summary>
	/// On success, updates the player and enters the race. Too few race points opens the charge
	/// dialog, and mStep leaves REQUEST only when that dialog's play-in ends. Any other error goes
	/// back to IDLE.
	/// </summary>
	private void requestRaceStartSuccess(RequestBase nobj)
	{
		if (nobj.head.err_code == Head.ERROR_CODE.NONE)
		{
			RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(request.response["player"] as IDictionary);
			changeRace();
		}
		else if (nobj.head.err_code == Head.ERROR_CODE.RACE_LACK_RACE_POINT)
		{
			openLackRacePpointDialog();
		}
		else
		{
			mStep = STEP.IDLE;
			requestFailure(nobj);
		}
	}

	/// <summary>
	/// On success, stores the refreshed player data and starts the race. The race-start request is
	/// not sent again here.
	/// </summary>
	private void requestRaceRecoverRacePointSuccess(RequestBase nobj)
	{
		if (nobj.head.err_code == Head.ERROR_CODE.NONE)
		{
			RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer(request.response["player"] as IDictionary);
			changeRace();
		}
		else
		{
			mStep = STEP.IDLE;
			requestFailure(nobj);
		}
	}
}
