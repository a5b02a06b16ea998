/*
 * Lists the player's cards so one can be chosen as the base card for strengthening. The sort type
 * is loaded from local data when the phase starts and saved when it exits. Entering from outside
 * the strengthen flow and card detail resets the base index and the shared material list. Cards
 * that are already materials or fully maxed are dimmed; tapping an undimmed card stores
 * selectBaseCardIdx and moves to the confirm phase, while holding any card opens its detail. The
 * sort button opens a dialog that is registered on first use, and a chosen sort re-sorts the list
 * and updates the header icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CardStrengthenSelectBasePhase : BaseHomePhase
{
	public const string PHASE_NAME = "CardStrengthenSelectBasePhase";
	
	private const string CARD_HEADER_NAME = "Card_";
	
	private const string LOCAL_DATA_KEY_SORT_TYPE = "CardStrengthenSelectBasePhase_sort_type";
	
	// PHASE内で全体のStart要求用リスト
	private List<BaseUiTween> mUiSlideList;
	
	private WidgetCollectionCtrl widgetCtrl;
	private CardListPanelCtrl mCardListCtrl;
	
	/// <summary>
	/// Stays NONE until startPhase reads the saved value.
	/// </summary>
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
	/// <summary>
	/// -1 until the sort dialog is first registered.
	/// </summary>
	private int mSortDialogId = -1;
	
	/// <summary>
	/// Static and shared with the confirm phase; -1 means no base card is chosen.
	/// </summary>
	public static long selectBaseCardIdx = -1;
	
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(CommonUiHeaderCtrl.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		widgetCtrl.scanWidgets(gameObject);

		mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
		
		yield return StartCoroutine(base.initPhase());
	}
	
	public override IEnumerator startPhase()
	{
		// Falls back to CARD_LEVEL_HIGH when no sort type has been saved yet.
		mSortType = (SortDialog.SORT_TYPE)DataFrameCtrl.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)SortDialog.SORT_TYPE.CARD_LEVEL_HIGH);

		CommonUiHeaderCtrl.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_STRENGTHEN_SELECTBASE);
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(mSortType);

		// 初期化してから前のフェイズが違う場合は、素材をクリアする
		if( !GameCtrl.Instance.currentManager.isOldPhase("CardDetailPhase")
		&&  !GameCtrl.Instance.currentManager.isOldPhase("CardStrengthenConfirmPhase")
		&&  !GameCtrl.Instance.currentManager.isOldPhase(PHASE_NAME)
		&&  !GameCtrl.Instance.currentManager.isOldPhase("CardStrengthenSelectMaterialPhase")
		)
		{
			// Reached only when the previous phase is none of detail, confirm, this phase or
			// material selection; the material list is replaced with a new instance rather than
			// cleared.
			selectBaseCardIdx = -1;
			CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList = new List<long>();
		}

		// The card list is copied so this phase works on its own list.
		List<CardBag> card_list = new List<CardBag>(DataFrameCtrl.Instance.getCardList(mSortType));
		updateCardListCtrl(card_list);

		CommonUiFooterCtrl.Instance.playIn();
		mUiSlideList.ForEach(x => x.playIn());
		while(mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}
		
		yield return StartCoroutine(base.startPhase());
	}
	
	public override IEnumerator exitPhase()
	{
		// Saving here lets the next startPhase restore the same order.
		DataFrameCtrl.Instance.localData.setData(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		DataFrameCtrl.Instance.localData.save();
		
		// Dialogs are released on exit, so the next sort tap checks isRegistDialog and registers
		// the dialog again if needed.
		CommonUiDialogCtrl.Instance.releaseDialogAll();

		mUiSlideList.ForEach(x => x.playOut());
		while(mUiSlideList.FindIndex(x => x.isPlay) >= 0 || CommonUiFooterCtrl.Instance.isPlay)
		{
			yield return null;
		}
		yield return StartCoroutine(base.exitPhase());
	}
	
	public override IEnumerator receiver(GameObject obj)
	{
		// 順番関係あり
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = GameCtrl.Instance.currentManager;

		// The back and sort buttons are matched by name first and leave with yield break, so they
		// never reach the card-name test below.
		switch(ctrl.name)
		{
		case "bt_com_back":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			yield break;
			
			// ソートダイアログ表示
		case "bt_com_sort":
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			if(!CommonUiDialogCtrl.Instance.isRegistDialog(mSortDialogId))
			{
				mSortDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
			}
			CommonUiDialogCtrl.Instance.playInDialog(mSortDialogId, true);
			yield break;
		}

		// An IndexOf result of 0 means the name starts with "Card_", which marks a card panel.
		if(ctrl.name.IndexOf(CARD_HEADER_NAME) == 0)
		{
			CardPanelCtrl card_ctrl=obj.GetComponent<CardPanelCtrl>();
			long card_idx = card_ctrl.cardBag.card_idx;

			// 詳細
			if(ctrl.isHold)
			{
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);

				if(mCardListCtrl.isSelectedCardIdx(card_idx)
				|| selectBaseCardIdx == card_idx
				|| CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList.Exists(x => x==card_idx)
				)
				{
					CardDetailPhase.setDetailCard(DataFrameCtrl.Instance.getBagCard(card_idx));
				}
				else
				{
					CardDetailPhase.setDetailCard(DataFrameCtrl.Instance.getBagCard(card_idx));
				}
				manager.changePhase(CardDetailPhase.PHASE_NAME);
			}
			// ベース選択
			else
			{
				// A dimmed card ignores the tap with no sound and no phase change.
				if(mCardListCtrl.isDimmedCardIdx(card_idx))
				{
					// 選択不可
				}
				else
				{
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					
					selectBaseCardIdx = card_idx;
					
					manager.changePhase(CardStrengthenConfirmPhase.PHASE_NAME);
				}
			}
			
		}
		else{
			// Other controls are matched by strVal; the two sort cases come from the sort dialog.
			switch(ctrl.strVal)
			{
			case "SortDialogClose":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				CommonUiDialogCtrl.Instance.playOutDialog(mSortDialogId);
				break;
				
			case "Sort":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// The chosen sort type is carried in the control's intVal.
				sort((SortDialog.SORT_TYPE)ctrl.intVal);
				CommonUiDialogCtrl.Instance.playOutDialog(mSortDialogId);
				break;
				
			default:
				yield return StartCoroutine(base.receiver(obj));
				break;
			}
		}
	}
	
	// ソートする(一緒にUIも更新する)
	private void sort(SortDialog.SORT_TYPE sort_type)
	{
		// The new type is kept here and written to local data on exit.
		mSortType = sort_type;
		
		mCardListCtrl.sort(sort_type);
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(sort_type);
	}
	
	// カードリスト作成
	private void updateCardListCtrl(List<CardBag> card_list)
	{
		mCardListCtrl.init(card_list, mSortType, false);

		// The dimmed list starts with the current materials so a card already used as a material
		// cannot also be picked as the base.
		List<long> dimmed_card_idx = new List<long>();
		foreach(long x in CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList)
		{
			dimmed_card_idx.Add(x);
		}
		foreach(CardBag card_bag in card_list)
		{
			MstItemCard card_base = DataFrameCtrl.Instance.mstItemCardAll.getData(card_bag.item_id);
			
			bool is_dimmed = false;
			// Only cards at max level can be dimmed: one at level_max without an assist skill is
			// dimmed, one whose assist skill is also at its max level is dimmed, and one at
			// level_max whose skill is still below its max stays selectable.
			if(card_bag.level == card_base.level_max)
			{
				if(!card_base.have_assist_skill)
				{
					is_dimmed = true;
				}
				else
				{
					MstSkillAssist skill_base = DataFrameCtrl.Instance.mstSkillAssistAll.getData(card_base.assist_skill_id);
					
					if(card_bag.assist_skill_lv == skill_base.assist_skill_lv_max)
					{
						is_dimmed = true;
					}
				}
				
			}
			
			if(is_dimmed)
			{
				dimmed_card_idx.Add(card_bag.card_idx);
			}
		}
		// The list panel receives the combined material and maxed card indexes in a single call.
		mCardListCtrl.setDimmedCardList(dimmed_card_idx);
	}
}
