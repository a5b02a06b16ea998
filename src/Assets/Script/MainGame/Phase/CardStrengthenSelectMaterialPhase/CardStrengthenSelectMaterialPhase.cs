/*
 * Screen phase for choosing up to MAX_CARD_SELECT material cards for the base card held in
 * CardStrengthenSelectBasePhase.selectBaseCardIdx. initPhase collects the slide tweens, finds the
 * card list and footer panel controls, and resets the static selectMaterialCardIdxList. startPhase
 * restores the saved sort type and sets up the sort header. It rebuilds the list unless it is
 * returning from CardDetailPhase with an unchanged card count, then waits for the slide-in.
 * receiver dispatches UI events by CtrlObject name. Confirming copies the current selection into
 * the static list and goes back, which is how the chosen materials reach other phases. exitPhase
 * saves the sort type, releases the dialogs and waits for the slide-out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ================================================================================
// CardStrengthenSelectMaterialPhase
// ================================================================================
/// <summary>
/// CardStrengthenSelectMaterialPhase
/// </summary>
public class CardStrengthenSelectMaterialPhase : BasePhase
{
	/// <summary>
	/// フェイズ名
	/// </summary>
	public const string PHASE_NAME = "CardStrengthenSelectMaterialPhase";

	/// <summary>
	/// ソート種別保存用ローカルデータキー
	/// </summary>
	private const string LOCAL_DATA_KEY_SORT_TYPE = "CardStrengthenSelectMaterialPhase_sort_type";
	/// <summary>
	/// 素材カードの最大選択数
	/// </summary>
	public const int MAX_CARD_SELECT = 10;
	/// <summary>
	/// UI用スライド演出
	/// </summary>
	private List<BaseUiTween> mUiSlideList;
	/// <summary>
	/// カードリストコントロール
	/// </summary>
	private CardListPanelCtrl mCardListCtrl;
	/// <summary>
	/// 強化実行素材選択画面コントロール
	/// </summary>
	private StrengthenSelectMaterialPanelCtrl mStrengthenSelectMaterialPanelCtrl;
	/// <summary>
	/// ソート種別
	/// </summary>
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
	/// <summary>
	/// ソート操作ダイアログID
	/// </summary>
	private int mSortDialogId = -1;
	/// <summary>
	/// 選択された素材カードIDXリスト
	/// </summary>
	public static List<long> selectMaterialCardIdxList = new List<long>();

	/// <summary>
	/// Phase初期化
	/// </summary>
	/// <returns>The phase.</returns>
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		// The tweens from both the shared header and this phase go into one list, so that playIn,
		// playOut and the wait loops cover both.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

		mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
		mStrengthenSelectMaterialPanelCtrl = transform.GetComponentInChildren<StrengthenSelectMaterialPanelCtrl>();

		// Init is flagged finished before the selection list is reset; both happen in the same
		// frame because the coroutine ends right after.
		this.isFinishInit = true;

		// リストを新規作成
		selectMaterialCardIdxList = new List<long>();
		yield break;
	}
	
	/// <summary>
	/// Phase開始
	/// </summary>
	/// <returns>The phase.</returns>
	public override IEnumerator startPhase()
	{
		// Sort type 1 is used when no value has been saved under the key.
		mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData(LOCAL_DATA_KEY_SORT_TYPE, 1 );

		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.SORT,
			CommonUiHeaderCtrl.CAPTION_TYPE.CARD_STRENGTHEN_SELECTMATERIAL);

		// ソートアイコン設定※Panelをプレハブ化してHeader窓に設定しているのでここで要求データを渡す必要がある
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		// The sort button icon must match the sort type that was just loaded.
		header.setSpriteBtSort(mSortType);

		// ソートしたカード情報を参照
		List<CardBag> nowCardList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType);
		// The list is rebuilt unless the previous phase was CardDetailPhase and the card count has
		// not changed. Returning from a detail view therefore keeps the current list and selection
		// as they were.
		if (!SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase ("CardDetailPhase") || 
				nowCardList.Count != mCardListCtrl.cardListCount)
		{
			// 所持カード一覧をリストとして作成
			var card_list = new List<CardBag>(nowCardList);
			// updateCardListCtrl must run before updateStrengthenPanel, because the footer reads
			// selectCardCount from the rebuilt list.
			updateCardListCtrl(card_list);
			updateStrengthenPanel();
		}

		mUiSlideList.ForEach(x => x.playIn());
		// The phase waits until no tween in the list is still playing before flagging the entry
		// animation done.
		while (mUiSlideList.FindIndex(x=>x.isPlay==true) >= 0)
		{
			yield return null;
		}

		this.isFinishEntryAnime = true;
	}

	/// <summary>
	/// Phase終了
	/// </summary>
	/// <returns>The phase.</returns>
	public override IEnumerator exitPhase()
	{
		// ローカルデータに設定
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData(LOCAL_DATA_KEY_SORT_TYPE,(int)mSortType);
		// ローカルデータセーブ
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

		//各ダイアログが再び開けなくなるので解放しておく
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialogAll();

		mUiSlideList.ForEach(x => x.playOut());
		// Exit also waits for the common footer's animation, not only this phase's tweens.
		while(mUiSlideList.FindIndex(x=>x.isPlay==true) >= 0 ||
			SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
		{
			yield return null;
		}

		this.isFinishEntryAnime = true;
	}

	/// <summary>
	/// UI操作受信
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void receiver(GameObject obj)
	{
		// Every object routed here must carry a CtrlObject, whose name picks the case below.
		var ctrlObject = obj.GetComponent<CtrlObject>();
		BaseManager mgr = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		switch (ctrlObject.name)
		{
		case "bt_com_back":
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				// 戻る
				mgr.backPhase();
				break;
			}
		case "bt_com_sort":
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// ソート
				if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId))
				{
					// The sort dialog is registered lazily and again whenever the dialog
					// controller no longer reports the id as registered, e.g. after
					// releaseDialogAll in exitPhase.
					mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
				}
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
				break;
			}
		case ("bt_strengthen_ok"):
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// 素材カードの選択を確定
				var select_card_list = mCardListCtrl.getSelectedCardIdxList();
				// 値をコピーするにはコンストラクタを呼ぶ
				selectMaterialCardIdxList = new List<long>(select_card_list);
				// The static list is set before backPhase, so the phase being returned to can read
				// the confirmed materials.
				mgr.backPhase();
				break;
			}
		case ("bt_release"):
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				// 選択解除
				mCardListCtrl.deselectCardAll();
				// The footer is refreshed after clearing, so the cost and count drop to the
				// zero-material values.
				updateStrengthenPanel();
				break;
			}
		default:
			{
				// ダイアログ
				if (ctrlObject.name.IndexOf("dlg_bt_") == 0)
				{
					if (ctrlObject.strVal.Equals("Sort"))
					{
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
						// ソート
						this.sort((SortDialog.SORT_TYPE)ctrlObject.intVal);
					}
					SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
				}
				else if (ctrlObject.name.IndexOf("Card_") == 0)
				{
					// カード
					// カード情報が取得できないことがあるので、カードコントローラから割り出す
					CardPanelCtrl cardPanelCtrl = obj.GetComponent<CardPanelCtrl>();
					// The card index is read from the CardPanelCtrl on the tapped object instead
					// of from the CtrlObject.
					var cardIdx = cardPanelCtrl.cardBag.card_idx;
					if (ctrlObject.isHold)
					{
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_02 );

						// 長押し
						if (mCardListCtrl.isSelectedCardIdx(cardIdx) || 
								CardStrengthenSelectBasePhase.selectBaseCardIdx == cardIdx)
						{
							CardDetailPhase.setDetailCard(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(cardIdx));
						}
						else
						{
							CardDetailPhase.setDetailCard(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(cardIdx));
						}
						mgr.changePhase("CardDetailPhase");
					}
					else
					{
						// Tapping a dimmed card (the base card or one used in a deck) does
						// nothing; other taps toggle the selection.
						if (!mCardListCtrl.isDimmedCardIdx(cardIdx))
						{
							// 素材カードの設定
							setSelectMaterialCardList(cardPanelCtrl);
						}
					}
				}
				break;
			}
		}   
	}

	/// <summary>
	/// ソート
	/// </summary>
	/// <param name="sort_type">ソート種別</param>
	private void sort(SortDialog.SORT_TYPE sort_type)
	{
		mSortType = sort_type;
		// Only the existing list is re-sorted; the selection and dimmed sets are not rebuilt here.
		mCardListCtrl.sort(mSortType);

		// ソート種別からソートアイコン設定
		HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(sort_type);
	}

	/// <summary>
	/// カードリストを設定
	/// </summary>
	/// <param name="card_list">設定するカードリスト</param>
	private void updateCardListCtrl (List<CardBag> card_list)
	{
		// カード一覧追加
		mCardListCtrl.init(card_list, mSortType, true);

		// 選択最大数の設定
		mCardListCtrl.selectCardMax = MAX_CARD_SELECT;

		// 前回まで選択していたカードを選択状態にする
		var last_select_list = new List<long>(selectMaterialCardIdxList.ToArray());
		mCardListCtrl.setSelectedCardList(last_select_list);

		// 無効カードの設定
		var dimmed_list = new List<long>();
		// 強化ベースカードをdimmed_listに追加
		dimmed_list.Add (CardStrengthenSelectBasePhase.selectBaseCardIdx);
		
		// 各デッキから装備してるカードを除外する
		for (var i = 0; i < SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeckCount(); i++){
			var deck = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck(i);
			foreach (CardDeck card_deck in deck.card_list)
			{
				// 存在確認を行う
				if(dimmed_list.FindIndex ( x => ( x == card_deck.card.card_idx)) < 0){
					dimmed_list.Add(card_deck.card.card_idx);
				}
			}
		}
		// ディザルカードリストを設定
		mCardListCtrl.setDimmedCardList (dimmed_list);
	}

	/// <summary>
	/// 選んだ素材カードの設定を反映
	/// </summary>
	/// <param name="card_ctrl">設定に加えるカードのCtrl</param>
	private void setSelectMaterialCardList (CardPanelCtrl card_ctrl)
	{
		var cardIdx = card_ctrl.cardBag.card_idx;
		// The dimmed state is checked again on the panel itself; a dimmed card only plays SE_03.
		if (!card_ctrl.isDimmed)
		{
			// Tapping an already selected card deselects it, so a repeated tap toggles.
			if (mCardListCtrl.isSelectedCardIdx(cardIdx))
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// 既に選ばれている場合
				mCardListCtrl.deselectCard(cardIdx);
				updateStrengthenPanel();
			}
			else if (mCardListCtrl.selectCardCount < MAX_CARD_SELECT)
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// 新規に選ばれた場合
				mCardListCtrl.selectCard(cardIdx);
				updateStrengthenPanel();
			}
			else
			{
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				// 選択数の最大オーバー時は処理を行わない
			}
		}
		else
		{
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
		}
	}
	/// <summary>
	/// 選んだ強化ベースカード情報で、UI共通パネルを更新
	/// </summary>
	private void updateStrengthenPanel()
	{
		// The footer cost uses the base card's level and the current selection count, the same
		// inputs as the confirm screen's cost.
		CardBag cardBag = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(CardStrengthenSelectBasePhase.selectBaseCardIdx);
		int cost = MstItemCard.getStrengthenCost(cardBag.level, mCardListCtrl.selectCardCount);
		mStrengthenSelectMaterialPanelCtrl.init(cost, mCardListCtrl.selectCardCount);
    }
}
