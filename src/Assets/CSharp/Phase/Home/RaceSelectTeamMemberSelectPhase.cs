/*
 * Lets the player pick a card to swap into one slot of a race team deck. On start it restores the
 * saved sort order and lists the player's cards. It works out how much deck cost the slot leaves
 * free, dims each card that would push the deck over the player's maximum, and shows the current
 * race's name and info. A tap on an undimmed card stores its index in the static selectCardIdx and
 * goes back; a long press opens the card detail. The static teamMemberSelectDeckList and the team
 * edit phase's selected deck index and member order must be set before this phase starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

/**
 * レース編成カードチェンジフェーズクラス
 */
public class RaceSelectTeamMemberSelectPhase : BasePhase
{
	/** フェーズ名 */
	public const string PHASE_NAME = "RaceSelectTeamMemberSelectPhase";
	/** ローカルデータ用key */
	private const string LOCAL_DATA_KEY_SORT_TYPE = "RaceSelectTeamMemberSelectPhase_sort_type";

	/** UI演出リスト */
	private List<BaseUiTween> mUiSlideList = null;
	/** 管理ウィジット群オブジェクト */
	private WidgetCollectionCtrl widgetCtrl = null;
	/** カードリストコントローラー */
	private CardListPanelCtrl mCardListCtrl = null;
	/** デッキ情報パネルコントローラー */
	private BottomDeckInfoPanelCtrl mBottomDeckInfoPanelCtrl = null;
	/** レース情報オブジェクト */
	private GameObject mRaceInfoObj = null;

	/** 選択したカードインデックス */
	public static long selectCardIdx = 0;

	/** 選択されている現在のデッキリスト */
	public static List<Deck> teamMemberSelectDeckList;
	/** 現在のソートタイプ */
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
	/** ソートダイアログID */
	private int mSortDialogId = -1;

	/*---------------------------------------------------------------------------------*/
	/* publicメソッド                                                                  */
	/*---------------------------------------------------------------------------------*/
	/**
	 * フェーズ初期化
	 * @return null
	 */
	public override IEnumerator initPhase()
	{
		// UI演出リスト作成
		mUiSlideList = new List<BaseUiTween>();
		// Header tweens and this phase's own tweens share one list so they slide in and out
		// together.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		// 各パネル初期化
		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		widgetCtrl.scanWidgets(gameObject);
		mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
		mBottomDeckInfoPanelCtrl = transform.GetComponentInChildren<BottomDeckInfoPanelCtrl>();
		// The race info child is found by name and its widgets are scanned once here; startPhase
		// relabels it on every visit.
		mRaceInfoObj = Util.findChildRecursion(gameObject.transform, "RaceInfo");
		WidgetCollectionCtrl raceInfoWidgetCtrl = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		raceInfoWidgetCtrl.scanWidgets(mRaceInfoObj);

		// This phase sets isFinishInit itself rather than running a base initialisation.
		isFinishInit = true;
		yield break;
	}

	/**
	 * フェーズ開始
	 * @return アニメのステート
	 */
	public override IEnumerator startPhase()
	{
		// ソートタイプ復元
		mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(
			LOCAL_DATA_KEY_SORT_TYPE, (int)SortDialog.SORT_TYPE.TYPE_LOW);
		// ヘッダ再設定
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.TEAM_MEMBER_SELECT);
		// The sort header shows the sort type just restored from local data, which falls back to
		// TYPE_LOW when nothing was saved.
		HeaderSort hs = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		hs.setSpriteBtSort(mSortType);

		// カード選択情報初期化
		selectCardIdx = -1;

		// カードリスト
		List<CardBag> c_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType);

		// 選択デッキ部の対象デッキ（assist/substitute含む）
		List<Deck> dpj_list_def = teamMemberSelectDeckList
											.FindAll(x => x.deck_idx == RaceSelectTeamEditPhase.selectTeamEditDeckIdx);

		// ソート、表示
		mCardListCtrl.init(c_list, dpj_list_def, mSortType, false);
		mBottomDeckInfoPanelCtrl.init();

		// デッキ対象となるデッキと変更前カードを取得
		Deck target_deck = dpj_list_def[0];
		// The first deck matching the selected deck index is the target, and its member at the
		// selected order is the card being replaced. At least one matching deck and one member at
		// that order are required here.
		CardDeck cd = dpj_list_def[0].card_list.Find(x => x.deck_order == RaceSelectTeamEditPhase.selectTeamEditMemberOrder);
		MstItemCard before_card_mst = cd.card.getMstItemCard();
		// 現在コスト初期化
		int current_deck_cost = 0;
		// 選択デッキ内カード使用コスト計算
		dpj_list_def[0].card_list.ForEach(x => current_deck_cost += SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(x.card.item_id).cost);
		// 最大デッキコスト取得（プレイヤー最大コストをベース）
		int max_deck_cost = SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max;
		// 最大DeckCost - 現在の対象交換対象カードコストを現在のデッキコストとみなして計算
		current_deck_cost = Mathf.Clamp(current_deck_cost - before_card_mst.cost, 0, max_deck_cost);
		// Worked example: members costing 5, 7 and 8 sum to 20; removing the replaced 7-cost card
		// leaves 13, clamped into 0 to max. The panel shows that value against the player's
		// deck_cost_max.
		mBottomDeckInfoPanelCtrl.setDeckCost(current_deck_cost, SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.deck_cost_max);
		// 現在のチーム編成ではカード交換不可能なカードをリストで作る
		List<long> dimmedCardList = new List<long>();
		foreach(var card in c_list)
		{
			// Cards already in the target deck are never dimmed, whatever their cost.
			bool isDeckCardChengeTarget = dpj_list_def[0].card_list.Exists ( x => x.card.card_idx == card.card_idx ) ;
			// 選択したチームに入れられるかどうか、計算
			if( current_deck_cost + card.getMstItemCard().cost > max_deck_cost && !isDeckCardChengeTarget )
			{
				// With 13 used and a max of 30, a card costing 18 reaches 31 and is dimmed, while
				// one costing 17 reaches exactly 30 and stays selectable.
				dimmedCardList.Add(card.card_idx);
			}
		}
		// Dimmed cards stay listed; receiver refuses a tap on them but still allows the long-press
		// detail.
		mCardListCtrl.setDimmedCardList(dimmedCardList);
		// UI更新処理
		NGUITools.SetActive(mRaceInfoObj, true);

		// レース情報更新
		MstRace mstRace = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId);
		WidgetCollectionCtrl raceInfoWidgetCtrl = mRaceInfoObj.GetComponent<WidgetCollectionCtrl>();
		// The info label's position tween is reset before new text is set, so each visit starts it
		// from its initial position.
		TweenPosition labelTweenPosition = raceInfoWidgetCtrl.getLabel("label_race_info").GetComponent<TweenPosition>();
		labelTweenPosition.Reset();
		// When no race master is found, the name label is left empty.
		raceInfoWidgetCtrl.setLabel("label_race_name", (mstRace) ? mstRace.race_name : string.Empty);
		raceInfoWidgetCtrl.setLabel("label_race_info", SingletonMonoBehaviour<DataFrameCtrl>.Instance.getRaceInfoText(SingletonMonoBehaviour<DataFrameCtrl>.Instance.currentRaceId));

		// 背景・ヘッダー再設定
		mUiSlideList.ForEach(x => x.playIn());
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}
		isFinishEntryAnime = true;
	}

	/**
	 * フェーズ終了
	 * @return アニメのステート
	 */
	public override IEnumerator exitPhase()
	{
		// ソートタイプ保存
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		// The sort type used in this visit is written and saved so the next start restores it.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

		// UI非表示
		NGUITools.SetActive(mRaceInfoObj, false);

		// ダイアログ全開放
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialogAll();	

		// 背景・ヘッダー
		mUiSlideList.ForEach(x => x.playOut());
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		isFinishEntryAnime = true;
	}

	/**
	 * イベント通知
	 * @param obj	ボタンオブジェクト
	 */
	public override void receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager currentManager = GameCtrl.Instance.currentManager;

		// Top-level buttons are matched by GameObject name, while dialog buttons are dispatched by
		// strVal in updateDialogBtProc.
		switch (ctrl.name)
		{
		case "bt_com_back":			// 戻るボタン
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			currentManager.backPhase();
			break;
		case "bt_com_sort":			// ソートボタン
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// A sort dialog that is still registered is reused rather than registered again.
			if (!CommonUiDialogCtrl.Instance.isRegistDialog(mSortDialogId))
			{
				mSortDialogId = CommonUiDialogCtrl.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
			}
			CommonUiDialogCtrl.Instance.playInDialog(mSortDialogId, true);
			break;
		default :
			// Names starting with dlg_bt_ go to the dialog handler and names starting with Card_
			// are card panels; any other name is ignored.
			if (ctrl.name.IndexOf("dlg_bt_") == 0)
			{	// ダイアログボタン
				StartCoroutine(updateDialogBtProc(obj));
			}
			else if (ctrl.name.IndexOf("Card_") == 0)
			{	// カードボタン
				CardPanelCtrl cardPanel = obj.GetComponent<CardPanelCtrl>();
				long card_idx = cardPanel.cardBag.card_idx;

				// A long press opens the detail view even for a dimmed card.
				if (ctrl.isHold)
				{	// 長押しカード詳細へ
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(cardPanel.cardBag);
					currentManager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else
				{
					if (!cardPanel.isDimmed)
					{
						SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						// selectCardIdx stays at the -1 set on start unless a card is chosen here.
						selectCardIdx = card_idx;
						currentManager.backPhase();
					}
					else
					{
						SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
					}
				}
			}
			break;
		}
	}

	/*---------------------------------------------------------------------------------*/
	/* privateメソッド                                                                 */
	/*---------------------------------------------------------------------------------*/
	/**
	 * ソート
	 * @param sort_type	ソートタイプ
	 */
	private void sort(SortDialog.SORT_TYPE sort_type)
	{
		mSortType = sort_type;
		// Re-sorts the list already shown and updates the header sprite; mSortType is kept so
		// exitPhase can save it.
		mCardListCtrl.sort(sort_type);
		HeaderSort hs = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		hs.setSpriteBtSort(sort_type);
	}

	/**
	 * ダイアログボタンイベント処理
	 * @param obj	ボタンオブジェクト
	 * @return アニメーションステート
	 */
	private IEnumerator updateDialogBtProc(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();

		switch (ctrl.strVal)
		{
		case "SortDialogClose":			// ソートダイアログ
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			CommonUiDialogCtrl.Instance.playOutDialog(mSortDialogId);
			break;
		case "Sort":
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The chosen sort type travels in the button's intVal and is cast to
			// SortDialog.SORT_TYPE; the dialog closes after sorting.
			sort((SortDialog.SORT_TYPE)ctrl.intVal);
			CommonUiDialogCtrl.Instance.playOutDialog(mSortDialogId);
			break;
		}
		yield break;
	}
}
