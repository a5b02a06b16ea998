/*
 * Lists the player's cards so one can be chosen as the evolution base. On start it restores the
 * saved sort order, clears the previous selection unless returning from detail, confirm or this
 * phase, builds the list with unusable cards dimmed, then fades in and slides in the UI. A tap on
 * a card that is not dimmed stores its index in the static selectBaseCardIdx, which the confirm
 * and effect phases read, and moves to the confirm phase. A held card opens the detail phase, and
 * the sort dialog re-sorts the list; the sort order is saved on exit.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Cymemex.Server.Response;
using UnityEngine;

/// <summary>
/// おたから進化ベースカード選択フェーズ
/// </summary>
public class CardEvolutionSelectBasePhase : BasePhase
{
	// ======================================================== public functions.

	/// <summary>
	///  フェーズの初期化
	/// </summary>
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		
		// The scan runs over this phase's own object before any widget lookups through widgetCtrl.
		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		widgetCtrl.scanWidgets(gameObject);
		
		mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
		isFinishInit = true;
		
		yield break;
	}
	
	/// <summary>
	///  フェーズ開始
	/// </summary>
	public override IEnumerator startPhase()
	{
		// The sort type is stored as an int, and 1 is used when nothing has been saved yet.
		mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 1);
		
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_EVOLUTION_SELECTBASE);
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(mSortType);

		// A selection of -1 means no base card is selected. The previous selection is kept only
		// when coming back from the detail, confirm or this phase.
		if ((
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardDetailPhase") == false
		) && (
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase(CardEvolutionConfirmPhase.PHASE_NAME) == false
		) && (
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase(CardEvolutionSelectBasePhase.PHASE_NAME) == false
		))
		{
			selectBaseCardIdx = -1;
		}

		// The list is copied before being handed to the card list control.
		List<CardBag> card_list = new List<CardBag>(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType));
		updateCardListCtrl(card_list);

		
		// フェードイン付加
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
		{
			yield return null;
		}
		
		// UIアニメーション
		mUiSlideList.ForEach(x =>
		{
			x.playIn();
		});
		
		// Waits until every tween reports that it is no longer playing.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}
		
		isFinishEntryAnime = true;
	}

	/// <summary>
	///  フェーズ終了
	/// </summary>
	public override IEnumerator exitPhase()
	{
		// The sort order chosen during the phase is saved here, and startPhase restores it next
		// time.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();
		
		// UIアニメーション
		mUiSlideList.ForEach(x =>
		{
			x.playOut();
		});
		
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		// The sort dialog is released on exit, and the next sort press registers a new one.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);
		isFinishEntryAnime = true;
	}

	/// <summary>
	///  ボタンイベントハンドラ
	/// </summary>
	public IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		switch (ctrl.name)
		{
		case "bt_com_back":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
			
		case "bt_com_sort":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The dialog is registered on first use; mSortDialogId starts at -1.
			if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
			{
				mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
			}
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
			break;
			
		default:
			// Buttons inside the dialog share the dlg_bt_ prefix and are told apart by strVal. For
			// the Sort button, intVal carries the sort type.
			if (ctrl.name.IndexOf("dlg_bt_") == 0)
			{
				//ダイアログ内ボタン
				switch (ctrl.strVal)
				{
				case "SortDialogClose":
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
					break;
					
				case "Sort":
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					sort((SortDialog.SORT_TYPE)ctrl.intVal);
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
					break;
				}
			}
			else if (ctrl.name.IndexOf("Card_") == 0)
			{
				// カードボタン
				CardPanelCtrl card_ctrl = obj.GetComponent<CardPanelCtrl>();
				long card_idx = card_ctrl.cardBag.card_idx;
				
				// Holding a card opens its details, even if the card is dimmed.
				if (ctrl.isHold)
				{
					//SE_CO_004
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					
					if (mCardListCtrl.isSelectedCardIdx(card_idx) || (selectBaseCardIdx == card_idx))
					{
						CardDetailPhase.setDetailCard(card_ctrl.cardBag);
					}
					else
					{
						CardDetailPhase.setDetailCard(card_ctrl.cardBag);
					}
					
					manager.changePhase("CardDetailPhase");
				}
				else if (!mCardListCtrl.isDimmedCardIdx(card_idx))
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					
					selectBaseCardIdx = card_idx;
					
					manager.changePhase(CardEvolutionConfirmPhase.PHASE_NAME);
				}
			}
			break;
		}
		
		yield break;
	}
	
	/// <summary>
	///  ソート
	/// </summary>
	private void sort(SortDialog.SORT_TYPE sort_type)
	{
		// The field is updated as well as the list so that exitPhase saves the new order.
		mSortType = sort_type;
		mCardListCtrl.sort(sort_type);
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(sort_type);
	}
	
	private void updateCardListCtrl(List<CardBag> card_list)
	{
		// The dimmed set is every card in any deck plus every other card with no evolution master
		// entry. For example, if deck cards are {10} and the bag holds 10, 11 (no evolution) and
		// 12, the dimmed set is [10, 11].
		mCardListCtrl.init(card_list, mSortType, true);
		
		// カード所持状態更新
		List<long> dimmed_list = new List<long>();
		for (int i = 0; i < SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeckCount(); ++i)
		{
			Deck deck = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck((int)i);
			foreach (CardDeck card_deck in deck.card_list)
			{
				// A card that appears in more than one deck is added only once.
				if (dimmed_list.FindIndex(x => x == card_deck.card.card_idx) < 0)
				{
					dimmed_list.Add(card_deck.card.card_idx);
				}
			}
		}
		
		foreach (CardBag card_bag in card_list)
		{
			if (dimmed_list.FindIndex(x => x == card_bag.card_idx) < 0)
			{
				if (card_bag.getMstItemCardEvolution() == null)
				{
					dimmed_list.Add(card_bag.card_idx);
				}
			}
		}
		
		mCardListCtrl.setDimmedCardList(dimmed_list);
	}

	// ======================================================== public variables.

	public static long selectBaseCardIdx = -1;
		public const string PHASE_NAME = "CardEvolutionSelectBasePhase";
	
	// ======================================================== private variables.
	
	private const string LOCAL_DATA_KEY_SORT_TYPE = "CardEvolutionSelectBasePhase_sort_type";
	
	private List<BaseUiTween> mUiSlideList;
	private WidgetCollectionCtrl widgetCtrl;

	private CardListPanelCtrl mCardListCtrl = null;
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
	/// <summary>
	/// -1 until the sort dialog is first registered.
	/// </summary>
	private int mSortDialogId = -1;
}
