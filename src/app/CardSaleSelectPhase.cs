/*
 * Runs the card sale screen as a home phase. The player taps owned cards to mark them for sale,
 * sees how many points the sale yields, confirms, and the chosen card indices are sent to the
 * server. initPhase must run before startPhase, because it caches the tween list and the two panel
 * controllers that every later step uses. Events from buttons, card panels and dialogs all arrive
 * in receiver, keyed by the string in the sender's CtrlObject. The dialogs those events open are
 * registered lazily and kept by id until exitPhase releases them, and the chosen sort order is
 * read from local data on start and written back on exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

public class CardSaleSelectPhase : BaseHomePhase {

	// ui
	private List<BaseUiTween> mUiSlideList;
	/// <summary>
	/// Cached once in initPhase; startPhase, receiver and the sell callback all read these two
	/// controllers.
	/// </summary>
	private CardListPanelCtrl mCardListCtrl;
	private SaleInfoPanelCtrl mSaleInfoPanelCtrl;

	/// <summary>
	/// Ids handed out by CommonUiDialogCtrl.registDialog. Each dialog is registered on first use in
	/// receiver, reused while isRegistDialog reports it registered, and released in exitPhase.
	/// </summary>
	private int mSortDialogId;
	private int mSaleConfirmDialogId;
	private int mSaleErrorDialogId;

	/// <summary>
	/// Starts as NONE, but startPhase overwrites it from local data. sort() updates it so that
	/// exitPhase stores the latest choice and the sell callback rebuilds the list in the same
	/// order.
	/// </summary>
	private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;

	// const
	public const string PHASE_NAME = "CardSaleSelectPhase";
	/// <summary>
	/// Key under which the sort type is kept as an int in local data between visits to this screen.
	/// </summary>
	private const string LOCAL_DATA_KEY_SORT_TYPE = "CardSaleSelectPhase_sort_type";
	/// <summary>
	/// Event string given to the error dialog's OK button, so that its press comes back to receiver
	/// as its own case.
	/// </summary>
	private const string DLG_BT_SALE_ERROR_OK = "DialogSaleErrorOk";

	// ======================================================
	// static

	public static List<CardBag> saleCardList = null;

	// ======================================================
	// iphase

	/**
	 * フェーズ初期化
	 *
	 * @param none
	 *
	 * @return なし
	 */
	public override IEnumerator initPhase()
	{
		// ui初期化
		mUiSlideList = new List<BaseUiTween>();
		// Header tweens come from the shared header singleton rather than this phase's children,
		// so the header slides in and out together with the rest of the screen.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

		mCardListCtrl = transform.GetComponentInChildren<CardListPanelCtrl>();
		mSaleInfoPanelCtrl = transform.GetComponentInChildren<SaleInfoPanelCtrl>();

		// 初期化完了
		yield return StartCoroutine(base.initPhase());
	}

	/**
	 * フェーズ開始
	 *
	 * @param none
	 *
	 * @return なし
	 */
	public override IEnumerator startPhase()
	{
		// Falls back to ATTACK_HIGH when no sort type has been stored yet. The stored int is cast
		// back to the enum.
		mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)SortDialog.SORT_TYPE.ATTACK_HIGH);

		// imageヘッダー作成
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(
			CommonUiHeaderCtrl.HEADER_TYPE.SORT,
			CommonUiHeaderCtrl.CAPTION_TYPE.CARD_BUY_SELECT
		);

		// ヘッダー取得
		HeaderSort header =  SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;

		// ソート
		header.setSpriteBtSort(mSortType);
		// DataFrameCtrl returns the list already ordered by the saved sort type, and
		// updateCardListCtrl passes the same type on to the list controller.
		List<CardBag> card_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType);

		// ui初期化
		updateCardListCtrl(card_list);
		// updateCardListCtrl has just cleared every selection, so this shows 0 points and 0 cards.
		mSaleInfoPanelCtrl.update(mCardListCtrl.getSelectedCardIdxList(), mCardListCtrl.selectCardCount);

		// フッターのボタン表示
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

		// 画面表示
		mUiSlideList.ForEach(
			delegate(BaseUiTween x) {
				x.playIn();
			}
		);
		// Waits one frame at a time until no tween is still playing. Only then does the base class
		// finish starting the phase.
		while(mUiSlideList.FindIndex(
			delegate(BaseUiTween x) {
				return x.isPlay;
			}
		) >= 0) {
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());
	}

	/**
	 * フェーズ終了開始
	 *
	 * @param none
	 *
	 * @return なし
	 */
	public override IEnumerator exitPhase()
	{
		// Writes the current sort type and saves at once, so the next startPhase restores it.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();

		// 画面を隠す
		mUiSlideList.ForEach(
			delegate(BaseUiTween x) {
				x.playOut();
			}
		);
		// Unlike startPhase, the exit also waits for the footer animation to finish before the
		// dialogs are released.
		while(mUiSlideList.FindIndex(
			delegate(BaseUiTween x) {
				return x.isPlay;
			}
		) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
			yield return null;
		}

		// dialog解放
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSaleConfirmDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSaleErrorDialogId);

		yield return StartCoroutine(base.exitPhase());
	}

	// ======================================================
	// public

	/**
	 * send送信イベント
	 *
	 * @param obj 送信オブジェクト
	 *
	 * @return なし
	 */
	public override IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// Dispatches on the event string carried by the pressed object's CtrlObject. Strings not
		// matched here go to the base receiver.
		switch(ctrl.strVal) {
		case HeaderFrame.EVENT_BT_BACK:// 前の画面へ
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		case "bt_com_sort":// sortダイアログ開く
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// Registers the sort dialog on the first press only and reuses it afterwards.
			if(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId) == false) {
				mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(SortDialog.PREFAB_PATH);
			}
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);
			break;
		case "SortDialogClose":// sortダイアログ閉じる
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
			break;
		case "Sort":// sort処理
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The sort dialog reports the chosen sort type in intVal. sort() reorders the list and
			// updates the header icon before the dialog closes.
			sort((SortDialog.SORT_TYPE)ctrl.intVal);

			// sortダイアログ閉じる
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
			break;
		case SaleInfoPanelCtrl.EVENT_BT_SALE:// 売却
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// An empty selection opens an OK dialog asking the player to pick a card; otherwise a
			// sale confirmation dialog is shown.
			List<long> sale_card_list = mCardListCtrl.getSelectedCardIdxList();
			// 未選択の場合はエラー
			if(sale_card_list.Count == 0) {
				// エラーダイアログ開く
				if(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSaleErrorDialogId) == false) {
					mSaleErrorDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(OkDialog.PREFAB_PATH);
				}
				OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mSaleErrorDialogId);
				dialog.setDialogData(DialogMessage.MESSAGE_ID.NB033_SELECT_CARD);
				// Tags the OK button with DLG_BT_SALE_ERROR_OK, so its press closes this dialog
				// through receiver.
				dialog.setCtrlTypeOkBt(0, DLG_BT_SALE_ERROR_OK);
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSaleErrorDialogId, true);
			} else {
				// 売却確認ダイアログ開く
				if(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSaleConfirmDialogId) == false) {
					mSaleConfirmDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(CardSaleConfirmDialog.PREFAB_PATH);
				}
				// The first selected card with rarity SR or higher switches the confirmation to
				// the SR warning message, and the loop stops at that card.
				bool is_in_srcard = false;
				foreach(long card_idx in mCardListCtrl.getSelectedCardIdxList()) {
					if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(card_idx).getMstItemCard().rarity >= MstItemCard.RARITY.SR) {
						is_in_srcard = true;
						break;
					}
				}
				CardSaleConfirmDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<CardSaleConfirmDialog>(mSaleConfirmDialogId);
				// The dialog gets the selected count as text, the player's current money, and the
				// point total that SaleInfoPanelCtrl computed in its last update.
				dialog.setDialogData(is_in_srcard ? DialogMessage.MESSAGE_ID.NB032_SALE_CONFIRM_SR : DialogMessage.MESSAGE_ID.NB031_SALE_CONFIRM, mCardListCtrl.selectCardCount.ToString(), SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money, mSaleInfoPanelCtrl.saleCostTotal);
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSaleConfirmDialogId, true);
			}

		break;
		case SaleInfoPanelCtrl.EVENT_BT_RELEASE:// 右側一番上の選択解除ボタン
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			// Deselects every selected card and clears its sale icon, then refreshes the panel, so
			// the total and count drop to 0.
			foreach(long card_idx in mCardListCtrl.getSelectedCardIdxList()) {
				mCardListCtrl.deselectCard(card_idx);
				mCardListCtrl.getCardPanelCtrl(card_idx).setTopIcon(CardPanelCtrl.ICON_TYPE.NONE);
			}
			mSaleInfoPanelCtrl.update(mCardListCtrl.getSelectedCardIdxList(), mCardListCtrl.selectCardCount);
			break;
		case FriendCardPanelCtrl.EVENT_CARD_PANEL:
			CardPanelCtrl card_ctrl = obj.GetComponent<CardPanelCtrl>();
			long panel_card_idx = card_ctrl.cardBag.card_idx;
			// 長押し
			if(ctrl.isHold) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
				CardDetailPhase.setDetailCard(card_ctrl.cardBag);
				manager.changePhase(CardDetailPhase.PHASE_NAME);
			} else {
				// 選択済みなら解除
				if(mCardListCtrl.isSelectedCardIdx(panel_card_idx)) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					mCardListCtrl.deselectCard(panel_card_idx);
					mCardListCtrl.getCardPanelCtrl(panel_card_idx).setTopIcon(CardPanelCtrl.ICON_TYPE.NONE);
					mSaleInfoPanelCtrl.update(mCardListCtrl.getSelectedCardIdxList(), mCardListCtrl.selectCardCount);
				} else
				// 選択解除済みなら選択
				if(SingletonMonoBehaviour<DataFrameCtrl>.Instance.isDeckMember(panel_card_idx) == false) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					mCardListCtrl.selectCard(panel_card_idx);
					mCardListCtrl.getCardPanelCtrl(panel_card_idx).setTopIcon(CardPanelCtrl.ICON_TYPE.SALE);
					mSaleInfoPanelCtrl.update(mCardListCtrl.getSelectedCardIdxList(), mCardListCtrl.selectCardCount);
				} else {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
			}
			break;
		case CardSaleConfirmDialog.EVENT_BT_YES:// 売却確認ダイアログ yes
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

			// ダイアログ閉じる
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSaleConfirmDialogId);
			// Waits until no dialog is animating, so the request goes out after the confirmation
			// has closed. The request sends the indices that are still selected, and
			// requestPlayerSellCardSuccess handles the reply.
			while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
				yield return null;
			}

			// カード売却
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_sell_card(
				new RequestBase.requestDelegat(requestPlayerSellCardSuccess),
				mCardListCtrl.getSelectedCardIdxList().ToArray()
			);
			break;
		case CardSaleConfirmDialog.EVENT_BT_NO:// 売却確認ダイアログ no
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			// ダイアログ閉じる
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSaleConfirmDialogId);
			break;
		case DLG_BT_SALE_ERROR_OK:// 売却できないときのエラーダイアログok
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSaleErrorDialogId);
			break;
		default:
			// The base receiver runs as its own coroutine and is not waited on.
			StartCoroutine(base.receiver(obj));
			break;
		}

		yield break;
	}

	// ======================================================
	// private

	/**
	 * ソート
	 *
	 * @param sort_type ソートの種類
	 *
	 * @return なし
	 */
	private void sort(SortDialog.SORT_TYPE sort_type) {
		// Storing the type here lets exitPhase persist it and lets requestPlayerSellCardSuccess
		// rebuild the list in this order.
		mSortType = sort_type;
		mCardListCtrl.sort(sort_type);

		//  ヘッダーのsortボタン変更
		HeaderSort header =  SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
		header.setSpriteBtSort(sort_type);
	}

	/**
	 * カードリスト初期化
	 *
	 * @param card_list カードリスト
	 *
	 * @return なし
	 */
	private void updateCardListCtrl(List<CardBag> card_list) {
		// Rebuilding resets the list. Every card is deselected, and cards found in any deck are
		// dimmed so they cannot be picked.
		mCardListCtrl.init(card_list, mSortType, true);

		// 全てのカードを非選択
		mCardListCtrl.deselectCardAll();

		// デッキに編成されているカードを集める
		List<long> dimmed_card_list = new List<long> ();
		// Each card index is added once. The FindIndex check skips an index already collected from
		// an earlier deck, so a card placed in decks 0 and 2 appears once.
		for(int i = 0;i < SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeckCount();i++)
		{
			Deck deck =  SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck(i);
			foreach(CardDeck card_deck in deck.card_list) {
				if(dimmed_card_list.FindIndex(
					delegate(long x) {
						return x == card_deck.card.card_idx;
					}
				) < 0) {
					dimmed_card_list.Add(card_deck.card.card_idx);
				}
			}
		}
		// 編成されているカードは選択できないようにはじく
		mCardListCtrl.setDimmedCardList(dimmed_card_list);
	}

	/**
	 * プレイヤーカード売却リクエスト成功
	 *
	 * @param nobj レスポンス
	 *
	 * @return なし
	 */
	private void requestPlayerSellCardSuccess(RequestBase nobj)
	{
		// This callback receives every reply. A reply whose error code is anything other than NONE
		// is passed to requestFailure.
		if(nobj.head.err_code == Head.ERROR_CODE.NONE)
		{
			RequestAPItoMSGP req = (RequestAPItoMSGP)nobj;

			// playerを更新
			DataFrameCtrl data_frame_ctrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
			// Replaces the cached player with the reply's player data; updateInfo at the end then
			// refreshes the header.
			data_frame_ctrl.updatePlayer(req.response["player"] as IDictionary);

			// 更新
			List<CardBag> card_list = Data.createResponseDataList<CardBag>(req.response["card_list"] as IList);
			// num and num_max go through ToString and int.Parse, so any value whose text is an
			// integer is accepted, and other text throws.
			int set_num = int.Parse(req.response["num"].ToString());
			int set_num_max = int.Parse(req.response["num_max"].ToString());
			data_frame_ctrl.updateCardList(card_list.ToArray(), set_num, set_num_max);
			// The list is rebuilt with the stored sort type. Sold cards are gone and the selection
			// starts out empty again.
			List<CardBag> show_card_list = data_frame_ctrl.getCardList(mSortType);
			// ui初期化
			updateCardListCtrl(show_card_list);
			mSaleInfoPanelCtrl.update(mCardListCtrl.getSelectedCardIdxList(), mCardListCtrl.selectCardCount);

			SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.updateInfo();
		}
		else
		{
			requestFailure(nobj);
		}
	}
}
