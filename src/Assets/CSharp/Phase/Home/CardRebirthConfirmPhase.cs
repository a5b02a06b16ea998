/*
 * Shows the confirmation screen for regenerating a card. On start it refreshes the player's album
 * list from the server. It then fills the base, material and info panels from the card indices
 * chosen in the base and material selection phases. Button events return to those selection
 * phases, open a card detail view on long press, or send the regeneration request. On a successful
 * reply the player data and card bag are updated, the result is handed to the effect phase through
 * its static fields, and the screen fades out into that phase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Cymemex.Server.Response;

/**
 * カード再生成確認フェーズクラス
 */
public class CardRebirthConfirmPhase : BaseHomePhase
{
	/** フェーズ名 */
	public const string PHASE_NAME = "CardRebirthConfirmPhase";

	/** ヘッダー：カード */
	private const string CARD_HEADER_NAME = "Card_";
	/** ヘッダー：再生成前 */
	private const string BEFORE_CARD_NAME = "BeforeCard";
	/** ヘッダー：再生成後 */
	private const string AFTER_CARD_NAME = "AfterCard";
	/** ヘッダー：素材 */
	private const string MATERIAL_CARD_NAME = "MaterialCard";

	/** UI演出リスト */
	private List<BaseUiTween> mUiSlideList = null;
	/** 管理ウィジット群オブジェクト */
	private WidgetCollectionCtrl widgetCtrl = null;

	/** 再生成確認：ベースカードパネル制御クラス */
	private RebirthConfirmBasePanelCtrl mRebirthConfirmBasePanelCtrl = null;
	/** 再生成確認：素材カードパネル制御クラス */
	private RebirthConfirmMaterialPanelCtrl mRebirthConfirmMaterialPanelCtrl = null;
	/** 再生成確認：情報パネル制御クラス */
	private RebirthConfirmInfoPanelCtrl mRebirthConfirmInfoPanelCtrl = null;

	/** 図鑑登録済みリスト */
	private List<ItemBase> mCardAlbumList = null;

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
		// Header tweens are added first and this phase's own tweens second, so the slide-in and
		// slide-out animate the shared header and this screen together.
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		// 各パネル初期化
		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		widgetCtrl.scanWidgets(gameObject);
		// Each panel controller is looked up once here and reused on every start; startPhase
		// expects all three to exist under this object.
		mRebirthConfirmBasePanelCtrl = gameObject.GetComponentInChildren<RebirthConfirmBasePanelCtrl>();
		mRebirthConfirmMaterialPanelCtrl = gameObject.GetComponentInChildren<RebirthConfirmMaterialPanelCtrl>();
		mRebirthConfirmInfoPanelCtrl = gameObject.GetComponentInChildren<RebirthConfirmInfoPanelCtrl>();

		yield return StartCoroutine(base.initPhase());
	}

	/**
	 * フェーズ開始
	 * @return アニメのステート
	 */
	public override IEnumerator startPhase()
	{
		// ヘッダ再設定
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(	
				CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_REBIRTH_CONFIRM);
		// The fade-in runs only when the screen is fully closed, and the phase holds until the
		// fade reports open, so the rest of the start sequence runs with the screen visible.
		if(SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
			{
				yield return null;
			}
		}

		DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		/***** API: Album: 図鑑リスト *****/
		// 登録済み図鑑情報を再取得（キャラクター図鑑とアイテム図鑑のリストを再取得）
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_album_list(requestPlayerGetAlbumlistSuccess);
		// Polls until the album request finishes. The success callback fills mCardAlbumList, which
		// the panels below and the long-press checks in receiver read.
		while( SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() ){	//REQUEST中
			yield return null;
		}

		/***** 各ベースパネル初期化 *****/
		// 進化後パネル初期化
		CardBag card_bag = dfc.getBagCard(CardRebirthSelectBasePhase.selectBaseCardIdx);
		// The base panel is initialised first because the material and info panels read its
		// isNextRebirth and isCardLvMax results.
		mRebirthConfirmBasePanelCtrl.init(card_bag, mCardAlbumList);
		// 素材パネル初期化
		CardBag material_card_bag = (CardRebirthSelectMaterialPhase.selectMaterialCardIdx >= 0) ? 
									dfc.getBagCard(CardRebirthSelectMaterialPhase.selectMaterialCardIdx) : null;
		// A negative selectMaterialCardIdx means no material was chosen, so the material and info
		// panels receive null instead of a bag card.
		mRebirthConfirmMaterialPanelCtrl.init(material_card_bag, mCardAlbumList, mRebirthConfirmBasePanelCtrl.isNextRebirth);
		// 情報パネル初期化
		mRebirthConfirmInfoPanelCtrl.init(card_bag, material_card_bag, mRebirthConfirmBasePanelCtrl.isNextRebirth,
											mRebirthConfirmBasePanelCtrl.isCardLvMax, mRebirthConfirmMaterialPanelCtrl.isAllMaterialHave);

		foreach(var slide in mUiSlideList)
		{
			slide.playIn();
		}
		// Waits until no tween in the list still reports isPlay, then hands over to the base
		// start.
		while(mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		yield return StartCoroutine(base.startPhase());
	}

	/**
	 * フェーズ終了
	 * @return アニメのステート
	 */
	public override IEnumerator exitPhase()
	{
		// 背景・ヘッダー
		mUiSlideList.ForEach(x => x.playOut());
		// Exit waits for every slide-out, header included, to finish before the base exit runs.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}

		yield return StartCoroutine(base.exitPhase());
	}

	/**
	 * イベント通知
	 * @param obj	ボタンオブジェクト
	 */
	public override IEnumerator receiver(GameObject obj)
	{
		// The switch keys on strVal, the event name carried by the pressed control; unmatched
		// names go to the base receiver.
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager currentManager = GameCtrl.Instance.currentManager;

		switch (ctrl.strVal)
		{
		case "HeaderFrame_EventButtonBack" :
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			currentManager.backPhase();
			break;
		case "RebirthConfirmBasePanelCtrl_EventPanel" :		// ベースパネル
		case "RebirthConfirmBasePanelCtrl_EventButtonChange" :		// ベースパネル：変更ボタン
			SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			currentManager.changePhase(CardRebirthSelectBasePhase.PHASE_NAME);
			break;
		case "RebirthConfirmMaterialPanelCtrl_EventPanel" :	// 素材パネル
		case "RebirthConfirmMaterialPanelCtrl_EventButtonChange" :	// 素材パネル：変更ボタン
			CardBag base_card_bag = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(CardRebirthSelectBasePhase.selectBaseCardIdx);
			// Material selection opens only when the base card has a rebirth master entry whose
			// first material item id is positive. Otherwise only the error sound plays; for
			// example, a base with material_item_id1 of 0 keeps the player on this screen.
			if (base_card_bag != null
				&& base_card_bag.getMstItemCardRebirth() != null && base_card_bag.getMstItemCardRebirth().material_item_id1 > 0)
			{
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				currentManager.changePhase(CardRebirthSelectMaterialPhase.PHASE_NAME);
			}
			else
			{
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			}
			break;
		case "RebirthConfirmBasePanelCtrl_EventBeforeCardIcon" :	// 再生成前カードアイコン
		case "RebirthConfirmBasePanelCtrl_EventAfterCardIcon" :		// 再生成後カードアイコン
			// A long press opens the detail view of the before or after card; a short tap returns
			// to base card selection.
			if (ctrl.isHold)
			{
				CardBase detail_card_base = null;
				if (ctrl.strVal.Equals("RebirthConfirmBasePanelCtrl_EventBeforeCardIcon"))
				{
					detail_card_base = mRebirthConfirmBasePanelCtrl.beforeCardBase;
				}
				else
				{
					detail_card_base = mRebirthConfirmBasePanelCtrl.afterCardBase;
				}

				// Detail is allowed only for a card whose item_id appears in the album list
				// fetched on start; any other card plays the error sound instead.
				if (detail_card_base != null && mCardAlbumList.FindIndex( x => x.item_id == detail_card_base.item_id) >= 0)
				{
					// 長押しカード詳細へ
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(detail_card_base);
					currentManager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else
				{	// 図鑑詳細不可のカードの場合
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
			}
			else
			{	// ベースカード選択フェーズに飛ぶ
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				currentManager.changePhase(CardRebirthSelectBasePhase.PHASE_NAME);
			}
			break;
		case "RebirthConfirmMaterialPanelCtrl_EventCardIcon" :		// 素材カードアイコン
			if (ctrl.isHold)
			{
				CardBase detail_card_base = mRebirthConfirmMaterialPanelCtrl.cardBase;
				if (detail_card_base != null && mCardAlbumList.FindIndex( x => x.item_id == detail_card_base.item_id) >= 0)
				{
					// 長押しカード詳細へ
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(detail_card_base);
					currentManager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else
				{	// 図鑑詳細不可のカードの場合
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
			}
			else
			{	// 素材カード選択フェーズに飛ぶ
				// Same rule as the material panel buttons: material selection opens only for a
				// base card whose rebirth master has a material_item_id1 greater than zero.
				CardBag selected_base_card_bag = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getBagCard(CardRebirthSelectBasePhase.selectBaseCardIdx);
				if (selected_base_card_bag != null
					&& selected_base_card_bag.getMstItemCardRebirth() != null && selected_base_card_bag.getMstItemCardRebirth().material_item_id1 > 0)
				{
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					currentManager.changePhase(CardRebirthSelectMaterialPhase.PHASE_NAME);
				}
				else
				{
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				}
			}
			break;
		case "RebirthConfirmInfoPanelCtrl_EventButtonStart" :	// 進化開始
			{
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// Sends both selected indices, and the material index may be negative when no
				// material was chosen. The phase changes only from the success callback.
				SingletonMonoBehaviour<NetworkCtrl>.Instance.rebirth_mix(requestRebirthMixSuccess,
					CardRebirthSelectBasePhase.selectBaseCardIdx, CardRebirthSelectMaterialPhase.selectMaterialCardIdx);
			}
			break;
		default :
			// Unknown events are passed to the base receiver as a separate coroutine, which this
			// method does not wait for.
			StartCoroutine(base.receiver(obj));
			break;
		}
		yield break;
	}

	/** プレイヤー：図鑑取得成功時のレスポンスデータ処理 */
	private void requestPlayerGetAlbumlistSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP rs = (RequestAPItoMSGP)nobj;
		// Replaces the album list with the card_album_list array of the reply, converted to
		// ItemBase entries.
		mCardAlbumList = Cymemex.Server.Response.Data.createResponseDataList<ItemBase>(
								rs.response["card_album_list"] as System.Collections.IList);
	}

	/** カード再生成成功時のレスポンスデータ処理 */
	private void requestRebirthMixSuccess(RequestBase nobj)
	{
		// Only a reply whose header error code is NONE is applied; any other code goes to
		// requestFailure and the phase does not change.
		Head.ERROR_CODE err_code = nobj.head.err_code;
		if (err_code == Head.ERROR_CODE.NONE)
		{	// Http通信エラーが無い場合のみ
			RequestAPItoMSGP rs = (RequestAPItoMSGP) nobj;
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer(rs.response["player"] as System.Collections.IDictionary);
			// The effect phase reads these static fields after the change: whether the result is
			// new, the resulting card, and the item id of the card shown as the pre-regeneration
			// card.
			CardRebirthEffectPhase.mIsNew = bool.Parse(rs.response["is_new"].ToString());
			CardRebirthEffectPhase.resultCardBag = new CardBag(rs.response["result_card"] as System.Collections.IDictionary);
			CardRebirthEffectPhase.baseCardItemId = mRebirthConfirmBasePanelCtrl.beforeCardBase.item_id;
			// The result card is added to the local card bag alongside the player update above.
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.addCardBag(CardRebirthEffectPhase.resultCardBag);

			// Fade-out starts just before the phase change, and neither is waited on here.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(CardRebirthEffectPhase.PHASE_NAME);
		}
		else
		{	// Http通信エラー時
			requestFailure(nobj);
		}
	}
}
