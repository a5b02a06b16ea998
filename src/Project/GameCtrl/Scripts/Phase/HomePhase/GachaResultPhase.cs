/*
 * Shows the results of a gacha draw and lets the player draw again from the same screen.
 * startPhase fades in, refreshes the gacha list and card list from the server, then fills a detail
 * panel with the first drawn card and a grid with the rest, and registers the payment dialogs.
 * receiver handles button presses, using mPlayingGacha as the draw in progress: friend-point draws
 * go straight to the server, ticket and purchase draws go through a confirm dialog first. A paid
 * draw runs purchase check, store purchase, payment_gacha_play and consume in that order, each
 * step started from the previous one's callback, and every successful draw ends in
 * goGachaEffectPhase.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server = Cymemex.Server;

public class GachaResultPhase : BaseHomePhase
{

	public new const string PHASE_NAME = "GachaResultPhase";

	/// <summary>
	/// Button strVal identifiers given to the payment dialogs' buttons in startPhase and matched
	/// against ctrl.strVal in receiver.
	/// </summary>
	public const string BT_NO_SUPPORT_PAYMENT = "OkDialog_PaymentNotSupport";
	public const string BT_PAYMENT_RETRY_YES = "YesNoDialog_PaymentRetryYes";
	public const string BT_PAYMENT_RETRY_NO = "YesNoDialog_PaymentRetryNo";
	
	/// <summary>
	/// Tweens slid in and out with this phase, excluding those owned by the info panel, which plays
	/// its own animation.
	/// </summary>
	List<BaseUiTween> mUiSlideList;
	GachaSelectInfoPanelItemCtrl mGachaSelectInfoPanelItemCtrl;
	CardDetailPanelCtrl mCardDetailPanelCtrl;

	/// <summary>
	/// Static so the chosen group survives phase changes; startPhase passes it to the info panel,
	/// and the server callbacks may replace it.
	/// </summary>
	public static GachaGroupItem gachaGroupItem = null;

	/// <summary>
	/// Registered only when the play button opens a confirm dialog, and released before each new
	/// registration and in exitPhase.
	/// </summary>
	private int mGachaPlayConfirmDialogId = 0;

	private int mPaymentDialogId = 0;
	private int mPaymentNotSupportDialogId = 0;
	private int mPaymentRetryDialogId = 0;

	/// <summary>
	/// Set when a ticket is spent on a purchase-type gacha, so requestPlayGachaSuccess skips the
	/// store consume; cleared when a purchase check succeeds.
	/// </summary>
	private bool isUseTicket = false;
	
	/// <summary>
	/// The draw in progress; non-null blocks another play press and is cleared on every path that
	/// ends or abandons a draw.
	/// </summary>
	private Gacha mPlayingGacha = null;
	
	/// <summary>
	/// Set when the purchase check reports GACHA_DISABLE, so that closing the error dialog returns
	/// to GachaSelectPhase.
	/// </summary>
	private bool mIsGachaDisable = false;

	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		mGachaSelectInfoPanelItemCtrl = gameObject.GetComponentInChildren<GachaSelectInfoPanelItemCtrl>();
		List<BaseUiTween> tween_list = new List<BaseUiTween>(mGachaSelectInfoPanelItemCtrl.gameObject.GetComponentsInChildren<BaseUiTween>());
		// Drops any tween also found under the info panel, so the panel's tweens are driven only
		// by its own playIn and playOut.
		mUiSlideList.RemoveAll( x => tween_list.FindIndex ( y => y.Equals(x)) >= 0 );
		mCardDetailPanelCtrl = gameObject.GetComponentInChildren<CardDetailPanelCtrl>();

		yield return StartCoroutine(base.initPhase());
	}

	public override IEnumerator startPhase()
	{
		// プレイ中のガチャをリセット
		mPlayingGacha = null;

		if (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
			{
				yield return null;
			}
		}

		// 通信を挟むので、実行を担保するために
		// ここで処理を走らせる
		SingletonMonoBehaviour<NetworkCtrl>.Instance.gacha_get_list
			(requestGetGachaListSuccess);
		// Both requests start before the wait, and their callbacks run before it ends, so
		// gachaGroupItem may already be replaced when the info panel is initialised below.
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_card_list
			(requestPlayerGetCardListSuccess);
		while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
			yield return null;
		}

		mGachaSelectInfoPanelItemCtrl.init(gachaGroupItem);
		mGachaSelectInfoPanelItemCtrl.playIn();

		// Index 0 is the featured card for the detail panel; indices from 1 upward become grid
		// entries.
		CardGacha card_gacha = SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardGachaList[0];

		// The rarity sound plays only when arriving from the draw animation, not on other entries
		// to this phase.
		if (SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("GachaEffectPhase"))
		{
			SoundDefine.SOUND_ID sound_id = SoundDefine.SOUND_ID.NONE;

			switch (card_gacha.getMstItemCard().rarity)
			{
				case MstItemCard.RARITY.N:
				case MstItemCard.RARITY.N_P:
				case MstItemCard.RARITY.N_PP:
				case MstItemCard.RARITY.N_PPP:
					sound_id = SoundDefine.SOUND_ID.SE_42;
					break;
				case MstItemCard.RARITY.R:
				case MstItemCard.RARITY.R_P:
				case MstItemCard.RARITY.R_PP:
				case MstItemCard.RARITY.R_PPP:
					sound_id = SoundDefine.SOUND_ID.SE_41;
					break;
				case MstItemCard.RARITY.SR:
				case MstItemCard.RARITY.SR_P:
				case MstItemCard.RARITY.SR_PP:
				case MstItemCard.RARITY.SR_PPP:
					sound_id = SoundDefine.SOUND_ID.SE_40;
					break;
				case MstItemCard.RARITY.UR:
				case MstItemCard.RARITY.UR_P:
				case MstItemCard.RARITY.UR_PP:
				case MstItemCard.RARITY.UR_PPP:
				case MstItemCard.RARITY.LR:
				case MstItemCard.RARITY.LR_P:
				case MstItemCard.RARITY.LR_PP:
				case MstItemCard.RARITY.LR_PPP:
					sound_id = SoundDefine.SOUND_ID.SE_39;
					break;
				default:
					break;
			}

			// The sound played is not the matched id itself but that id shifted by a fixed offset.
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe((SoundDefine.SOUND_ID)((int)sound_id - 11 + 1));
		}

		mCardDetailPanelCtrl.init(card_gacha);
		mCardDetailPanelCtrl.setEnableBtExpand(false);
		mCardDetailPanelCtrl.setEnableBtFavorite(false, false);
		
		UIGrid_Ex grid =
			Util.findChildRecursion(transform, "ResultList").GetComponent<UIGrid_Ex>();
		List<GachaResultScoutPanelCtrl> ctrl_list =
			new List<GachaResultScoutPanelCtrl>(grid.gameObject.GetComponentsInChildren<GachaResultScoutPanelCtrl>());
		// Entries left from an earlier visit are destroyed before the grid is rebuilt.
		foreach (GachaResultScoutPanelCtrl ctrl in ctrl_list)
		{
			NGUITools.Destroy(ctrl.gameObject);
		}
		grid.Reposition();
		
		for (int i = 1; i < SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardGachaList.Count; ++i)
		{
			GameObject prefab = Resources.Load(GachaResultScoutPanelCtrl.PREFAB_PATH, typeof(GameObject)) as GameObject;
			GameObject new_obj = NGUITools.AddChild(grid.gameObject, prefab);
			// The zero-padded index keeps name order equal to result order for the sorted grid,
			// e.g. i = 3 gives suffix _0003, which sorts before _0010.
			new_obj.name = string.Format("{0}_{1:D4}", prefab.name, i);
			NGUITools.SetActive(new_obj, true);
			
			GachaResultScoutPanelCtrl ctrl = new_obj.GetComponent<GachaResultScoutPanelCtrl>();
			ctrl.init(SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardGachaList[i]);
		}

		grid.sorted = true;
		grid.Reposition();
		
		UIDraggablePanel_Ex drag = gameObject.GetComponentInChildren<UIDraggablePanel_Ex>();
		drag.setPageForcus(0, false);

		// 決済に関するダイアログは先に登録しておく
		mPaymentDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(FrameWindow.PREFAB_PATH);
		FrameWindow payment = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>(mPaymentDialogId);
		payment.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.CAPTION);
		payment.body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_REQUEST, DB_DIALOG.BODY);
		
		mPaymentNotSupportDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		OkDialog paymentNotSupport = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mPaymentNotSupportDialogId);
		paymentNotSupport.setCtrlTypeOkBt(0, BT_NO_SUPPORT_PAYMENT);
		paymentNotSupport.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID, DB_DIALOG.CAPTION);
		paymentNotSupport.body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID, DB_DIALOG.BODY);
		
		mPaymentRetryDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/YesNoDialog");
		YesNoDialog paymentRetry = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<YesNoDialog>(mPaymentRetryDialogId);
		paymentRetry.setCtrlTypeYesBt(0, BT_PAYMENT_RETRY_YES);
		paymentRetry.setCtrlTypeNoBt(0, BT_PAYMENT_RETRY_NO);
		paymentRetry.caption = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_FAILED, DB_DIALOG.CAPTION);
		paymentRetry.body = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(DB_DIALOG.SHOP_PURCHASE_FAILED, DB_DIALOG.BODY);

		foreach(BaseUiTween slide in mUiSlideList)
		{
			slide.playIn();
		}

		// The phase start completes only once every slide tween has stopped playing.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());
	}

	public override IEnumerator exitPhase()
	{
		// ガチャ確認ダイアログが表示されてたら閉じる
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mGachaPlayConfirmDialogId);
		
		// 決済に関するダイアログは閉じておく
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentNotSupportDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentRetryDialogId);

		mGachaSelectInfoPanelItemCtrl.playOut();
		mUiSlideList.ForEach(x => x.playOut());

		// Waits for all tweens, the info panel and any dialog to finish animating out, so dialogs
		// are released only after they have left the screen.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || mGachaSelectInfoPanelItemCtrl.isPlay() || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}

		// ガチャ確認ダイアログを解放
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mGachaPlayConfirmDialogId);
		
		// 決済に関するダイアログを解放
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mPaymentDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mPaymentNotSupportDialogId);
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mPaymentRetryDialogId);

		yield return StartCoroutine(base.exitPhase());
	}

	public override IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		// button_sale is matched on the object name and works even while a dialog is showing; all
		// other buttons are matched on strVal below.
		switch (ctrl.name)
		{
			case "button_sale":
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				manager.changePhase("CardSaleSelectPhase");
				break;
			default:
				// isPlayDialog covers any dialog, so presses behind an open or animating dialog
				// are dropped.
				if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
				{
					// ダイアログが表示中ならクリックを無効に
					yield break;
				}

				switch (ctrl.strVal)
				{
					case "GachaSelectInfoButtonCtrl_EventButtonPlayGacha":
						// A press while mPlayingGacha is set does nothing, so one draw cannot be
						// started twice.
						if (mPlayingGacha == null)
						{
							// ガチャプレイ中以外で実行可能
							SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

							// The play button's parent carries the gacha the button stands for.
							GachaSelectInfoButtonCtrl bt_ctrl = obj.transform.parent.GetComponent<GachaSelectInfoButtonCtrl>();
							mPlayingGacha = bt_ctrl.gacha;

							// Friend-point draws need no confirmation and are sent to the server
							// at once without using an exchange item.
							if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.FRIEND_POINT)
							{
								SingletonMonoBehaviour<NetworkCtrl>.Instance.gacha_play(
									requestPlayGachaSuccess,
									mPlayingGacha.gacha_id,
									GachaSelectPhase.EXCHANGE_ITEM.NO_USE);
							}
							else
							{
								// ガチャのタイプ別に処理を分ける
								SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mGachaPlayConfirmDialogId);
								
								// Ticket gachas get the ticket confirm dialog and purchase gachas
								// get the purchase confirm dialog; both call init with the gacha
								// so the dialog can show its cost.
								if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.TICKET)
								{
									mGachaPlayConfirmDialogId =
										SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
											"Prefabs/Home/Dialog/GachaPlayTicketConfirmDialog");
									GachaPlayTicketConfirmDialog usePaymentDialog =
										SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<GachaPlayTicketConfirmDialog>(
											mGachaPlayConfirmDialogId);
									usePaymentDialog.init(mPlayingGacha);
								}
								else if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.PURCHASE)
								{
									mGachaPlayConfirmDialogId =
										SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog(
											"Prefabs/Home/Dialog/GachaPlayConfirmDialog");
									GachaPlayConfirmDialog usePaymentDialog =
										SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<GachaPlayConfirmDialog>(
											mGachaPlayConfirmDialogId);
									usePaymentDialog.init(mPlayingGacha);
								}
								
								SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mGachaPlayConfirmDialogId, true);
							}
						}
						break;
					case "GachaPlayConfirmDialog_EventButtonClose":
					case "GachaPlayTicketConfirmDialog_EventButtonClose":
						// Cancelling from either confirm dialog closes it and clears the draw, so
						// play can be pressed again.
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);

						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mGachaPlayConfirmDialogId);
						mPlayingGacha = null;
						break;
					case "GachaPlayConfirmDialog_EventButtonUseTicket":
					case "GachaPlayTicketConfirmDialog_EventButtonUseTicket":
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						// Marks the draw as ticket-paid so that, for a purchase-type gacha,
						// requestPlayGachaSuccess goes straight to the effect phase instead of
						// consuming a store item.
						isUseTicket = true;
						SingletonMonoBehaviour<NetworkCtrl>.Instance.gacha_play(
							requestPlayGachaSuccess,
							mPlayingGacha.gacha_id,
							GachaSelectPhase.EXCHANGE_ITEM.USE);
						// ダイアログを削除
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mGachaPlayConfirmDialogId);
						break;
					case "GachaPlayConfirmDialog_EventButtonUsePurchase":
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mGachaPlayConfirmDialogId);
						
						// Each dialog is shown only after the previous one has fully played out,
						// since isPlayDialog is true while any dialog animates.
						while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
						{
							yield return null;
						}

						// Only a supported store continues to the server purchase check; otherwise
						// the not-supported message ends the attempt when its OK button is
						// pressed.
						if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase())
						{
							// サポートしている決済方法であるなら、上限チェック

							SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mPaymentDialogId);
							
							// The payment dialog stays open through the check and the store
							// purchase; the callbacks and playGachaPurchase close it on error,
							// cancel or failure.
							while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
							{
								yield return null;
							}

							SingletonMonoBehaviour<NetworkCtrl>.Instance.gacha_purchase_check(
								requestGachaPurchaseCheckSuccess,
								mPlayingGacha.gacha_id);
						}
						else
						{
							// サポートしていない場合は、メッセージを表示
							SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mPaymentNotSupportDialogId);
							
							while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
							{
								yield return null;
							}
						}
						break;
					case "GachaSelectInfoPanelItemCtrl_EventButtonPlayLaw":
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						// WEBVIEWで表示
						SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("law");
						break;
					case BT_NO_SUPPORT_PAYMENT:
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentNotSupportDialogId);
						
						while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
						{
							yield return null;
						}
						
						// Closing the not-supported message abandons the draw.
						mPlayingGacha = null;
						break;
					case BT_PAYMENT_RETRY_YES:
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentRetryDialogId);
						
						while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
						{
							yield return null;
						}
						
						// 再度購入処理
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mPaymentDialogId);
						
						while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
						{
							yield return null;
						}
						
						// Not yielded on, so receiver returns while the purchase runs in its own
						// coroutine.
						StartCoroutine(playGachaPurchase());
						break;
					case BT_PAYMENT_RETRY_NO:
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
						
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentRetryDialogId);
						
						while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
						{
							yield return null;
						}

						mPlayingGacha = null;
						break;
						
					case DLG_BT_COMMON_ERROR_OK:
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						
						// The common error dialog id is inherited; it is released here once its
						// close animation has finished.
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mCommonErrorDialogId);
						
						while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mCommonErrorDialogId))
						{
							yield return null;
						}
						
						SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mCommonErrorDialogId);

						mPlayingGacha = null;
						
						// After a GACHA_DISABLE error the player is sent back to gacha selection
						// instead of staying on this screen.
						if (mIsGachaDisable)
						{
							// ガチャ選択画面に戻る
							manager.changePhase("GachaSelectPhase");
							mIsGachaDisable = false;
						}
						break;
					default:
						// Unmatched buttons fall through to the base phase.
						base.receiver(obj);
						break;
				}

				break;
		}
	}

	// 購入処理
	IEnumerator playGachaPurchase()
	{
		// Starts the store purchase for the gacha's product, then polls misProccessing each frame
		// until the store reports an outcome.
		SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.startPurchase(mPlayingGacha.product_id);

		while(SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misProccessing)
		{
			yield return null;
		}

		// An error swaps the payment dialog for the retry dialog, keeping mPlayingGacha so that
		// retrying can reuse it.
		if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misError)
		{
			// エラー発生時
			// リトライしてもらう処理
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
			
			while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
			{
				yield return null;
			}
			
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mPaymentRetryDialogId);
			
			while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
			{
				yield return null;
			}
		}
		else if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.misCanceled)
		{
			// 購入がキャンセルされたとき
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
			
			while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
			{
				yield return null;
			}
			
			mPlayingGacha = null;
		}
		else
		{
			// purchaseデータを取得
			long ordered_time = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mOrderedTime;
			string signature = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mSignature;
			string signed_data = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mSignedData;

			SingletonMonoBehaviour<NetworkCtrl>.Instance.payment_gacha_play(
				requestPlayGachaSuccess, 
				mPlayingGacha.gacha_id,
				GachaSelectPhase.EXCHANGE_ITEM.NO_USE,
				mPlayingGacha.product_id,
				SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.mOrderID,
				1,
				mPlayingGacha.play_cost,
				ordered_time,
				signature,
				signed_data);
		}
	}

	// 消費型アイテムの消費処理
	IEnumerator consumePurchaseItem(string product_id)
	{
		// Runs only after the server has accepted a paid draw.
		InAppPurchaseCtrl iap_ctrl = SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance;

		// Repeats the consume until a pass finishes without misError, then starts the effect phase
		// with is_payment true.
		while (true)
		{
			iap_ctrl.startConsume(product_id);
			
			while (iap_ctrl.misProccessing)
			{
				yield return null;
			}
				
			if (iap_ctrl.misError)
			{
				continue;
			}
				
			// ガチャ演出を開始する
			goGachaEffectPhase(true);

			break;
		}
	}

	// ガチャ演出へ遷移
	void goGachaEffectPhase(bool is_payment)
	{
		// Clearing the draw before the phase change releases the play lock; isPayment is static so
		// GachaEffectPhase can read it after the switch.
		mPlayingGacha = null;
		GachaEffectPhase.isPayment = is_payment;
		
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase("GachaEffectPhase");
	}

	/// <summary>
	/// Rebuilds the group list from the server's gacha_list and keeps the current gachaGroupItem
	/// only if its group id is still present.
	/// </summary>
	void requestGetGachaListSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		
		GachaGroup gacha_group = new GachaGroup();
		//基準データを初期化。
		gacha_group.init( request.response[ "gacha_list" ] as IList );
		
		// ガチャのグループが有効かチェック
		if (gacha_group.gachaGroupList.FindIndex( x => x.gacha_group_id == gachaGroupItem.gacha_group_id ) < 0)
		{
			// グループが無効だった場合は、
			// サーバーから返却された初めのグループをセット
			gachaGroupItem = gacha_group.getGachaGroupItem(gachaGroupItem.gacha_type);
		}
	}
	
	void requestPlayerGetCardListSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		List<CardBag> card_list = Server.Response.Data.createResponseDataList<CardBag>( request.response[ "card_list" ] as IList );
		
		// Counts arrive as untyped values and are parsed from their string form; anything that is
		// not an integer makes int.Parse throw.
		int num = int.Parse(request.response[ "num" ].ToString());
		int num_max = int.Parse(request.response[ "num_max" ].ToString());
		
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCardList(card_list.ToArray(), num, num_max);
	}

	/// <summary>
	/// Shared reply handler for friend-point, ticket and paid draws, so it branches on the playing
	/// gacha's type.
	/// </summary>
	void requestPlayGachaSuccess
		(RequestBase nobj)
	{

		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
			//プレイヤーの情報を更新
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.update(request.response["player"] as IDictionary);
			//カード一覧を更新
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCardGacha(request.response["card_list"] as IList);

			// ガチャの一覧情報を更新
			GachaGroup gacha_group = new GachaGroup();
			//基準データを初期化。
			gacha_group.init( request.response[ "gacha_list" ] as IList );
			
			// The group of the gacha just played becomes the one shown on return; List.Find gives
			// null if the reply no longer contains it.
			gachaGroupItem = gacha_group.gachaGroupList.Find(x => x.gacha_group_id == mPlayingGacha.gacha_group_id);

			// A purchase-type gacha goes to the effect phase only after the store item is
			// consumed, unless a ticket paid for it.
			if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.PURCHASE)
			{
				if (isUseTicket)
				{
					goGachaEffectPhase(true);
				}
				else
				{
					// 消費アイテムの申請を行うコルーチン開始
					StartCoroutine(consumePurchaseItem(mPlayingGacha.product_id));
				}
			}
			else
			{
				if (mPlayingGacha.gacha_type == Gacha.GACHA_TYPE.FREE)
				{
					// まれにガチャを回した後にサーバーから返却されたガチャ情報のタイプが
					// 0以外からNONEに代わってしまうことがあるので、
					// ここでNONEの場合は再度FRIEND_POINTに指定する
					// 正直原因はよくわかっていない
					gachaGroupItem = gacha_group.getGachaGroupItem(Gacha.GACHA_TYPE.FRIEND_POINT);
				}

				// ガチャ演出へ
				goGachaEffectPhase(false);
			}
			break;
		default:
			// Any error closes the payment dialog, if open, before the base class's requestFailure
			// handles the reply.
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);

			// エラー処理
			requestFailure(nobj);
			break;
		}
	}
	
	/// <summary>
	/// Reply to the pre-purchase check; only ERROR_CODE.NONE leads on to the store purchase.
	/// </summary>
	void requestGachaPurchaseCheckSuccess(RequestBase nobj)
	{
		switch (nobj.head.err_code)
		{
		case Head.ERROR_CODE.NONE:
			// Clears any earlier ticket flag, since this draw is paid through the store.
			isUseTicket = false;

			// ゲームフレーム内に決済に関する処理を作ってないので
			// ゲームコントローラーにいれておく
			if (SingletonMonoBehaviour<InAppPurchaseCtrl>.Instance.checkSupportedPurchase())
			{
				StartCoroutine(playGachaPurchase());
			}
			else
			{
				StartCoroutine(changeDialogPaymentToPaymentNotSupport());
			}
			break;
		// GACHA_DISABLE is handled like other errors except that it also sets mIsGachaDisable.
		case Head.ERROR_CODE.GACHA_DISABLE:
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
			
			mIsGachaDisable = true;

			// エラー処理
			requestFailure(nobj);
			break;
		default:
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
			
			// エラー処理
			requestFailure(nobj);
			break;
		}
	}

	// 操作停止ダイアログを削除して
	// プラットフォーム未対応ダイアログを表示する
	IEnumerator changeDialogPaymentToPaymentNotSupport()
	{
		// The not-supported dialog appears only after the payment dialog has fully closed.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mPaymentDialogId);
		
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mPaymentNotSupportDialogId);
		
		while(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			yield return null;
		}
	}
}
