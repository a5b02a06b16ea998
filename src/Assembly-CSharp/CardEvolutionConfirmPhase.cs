/*
 * Shows the confirmation screen for evolving one card: a before/after base panel, a material panel
 * and an info panel. On start it requests event parameters and the player's album list, and waits
 * until no network request is pending. It then fills the three panels from the bag card whose
 * index is in the static CardEvolutionSelectBasePhase.selectBaseCardIdx. Pressing start sends
 * evolution_mix, and its success handler hands the result to CardEvolutionEffectPhase through that
 * class's static fields before switching to it. When that phase later goes back here, the evolved
 * card becomes the new base selection.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Cymemex.Server.Response;
using UnityEngine;

/// <summary>
/// おたからカード進化確認フェーズ
/// </summary>
public class CardEvolutionConfirmPhase : BaseHomePhase
{	
	// ======================================================== public functions.
	
	public CardEvolutionConfirmPhase()
	{
	}
	
	/// <summary>
	///  フェーズの初期化
	/// </summary>
	public override IEnumerator initPhase()
	{
		// The header's tweens and this phase's own tweens are gathered into one list so both slide
		// in and out together in startPhase and exitPhase.
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		
		// The panels are looked up once here, and startPhase re-initializes them on every entry.
		mEvolutionBasePanelCtrl = gameObject.GetComponentInChildren<EvolutionBasePanelCtrl>();
		mEvolutionMaterialPanelCtrl = gameObject.GetComponentInChildren<EvolutionMaterialPanelCtrl>();
		mEvolutionInfoPanelCtrl = gameObject.GetComponentInChildren<EvolutionInfoPanelCtrl>();
		
		yield return StartCoroutine(base.initPhase());
	}
	
	/// <summary>
	///  フェーズ開始
	/// </summary>
	public override IEnumerator startPhase()
	{
		// ヘッダー設定
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_EVOLUTION_CONFIRM);
		
		// フェードイン付加
		if (SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			// The fade-in runs only when the screen is closed, for example after the effect phase
			// has faded out before going back.
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
			{
				yield return null;
			}
		}
		
		// イベント設定パラメーター取得
		SingletonMonoBehaviour<NetworkCtrl>.Instance.event_get_parameter_list(requestEventGetParameterListSuccess);
		// おたから図鑑取得
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_album_list(requestPlayerGetAlbumlistSuccess);
		
		// 通信待機
		while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi())
		{
			// This wait must come before the panels are initialized, because mCardAlbumList is
			// only filled by the album callback and the panels read it below.
			yield return null;
		}
		
		mUseMoney = 0;
		
		// 進化フィールド→進化確認フェーズ
		if (SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.isOldPhase("CardEvolutionEffectPhase") == true)
		{
			// When returning from the effect phase, the new bag card added in
			// requestEvolutionMixSuccess becomes the base card. The static result is then cleared
			// so it is consumed only once.
			CardEvolutionSelectBasePhase.selectBaseCardIdx = CardEvolutionEffectPhase.mResultCardItem.card_idx;
			CardEvolutionEffectPhase.mResultCardItem = null;
		}
		
		DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		CardBag card_bag = dfc.getBagCard(CardEvolutionSelectBasePhase.selectBaseCardIdx);
		
		mEvolutionBasePanelCtrl.init(card_bag, mCardAlbumList);
		mEvolutionMaterialPanelCtrl.init(card_bag, mCardAlbumList);
		// The info panel takes flags that the other two panels compute in their own init calls, so
		// these three calls must keep this order.
		mEvolutionInfoPanelCtrl.init(card_bag, mEvolutionBasePanelCtrl.isCardLvMax, mEvolutionMaterialPanelCtrl.isAllMaterialHave);
		
		// UIアニメーション
		foreach (BaseUiTween slide in mUiSlideList)
		{
			slide.playIn();
		}
		
		// FindIndex returns -1 once no tween is playing, so the loop waits until every slide-in
		// has finished.
		while (mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}
		
		yield return StartCoroutine(base.startPhase());
	}
	
	/// <summary>
	///  フェーズ終了
	/// </summary>
	public override IEnumerator exitPhase()
	{
		// UIアニメーション
		mUiSlideList.ForEach(x =>
		{
			x.playOut();
		});
		
		// Exit also waits for the footer's animation, not just this phase's tweens.
		while ((mUiSlideList.FindIndex(x => x.isPlay) >= 0) || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay)
		{
			yield return null;
		}
		
		yield return StartCoroutine(base.exitPhase());
	}
	
	/// <summary>
	///  ボタンイベントハンドラ
	/// </summary>
	public override IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		switch (ctrl.name)
		{
		case "bt_com_back":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
			manager.backPhase();
			break;
		
		case "bt_start":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			// The result arrives asynchronously in requestEvolutionMixSuccess, and the phase
			// change happens there rather than here.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.evolution_mix(requestEvolutionMixSuccess, CardEvolutionSelectBasePhase.selectBaseCardIdx);
			break;
			
		case "bt_change_base":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			manager.changePhase(CardEvolutionSelectBasePhase.PHASE_NAME);
			break;
			
		default:
			// The names matched here are the panel names set by EvolutionBasePanelCtrl and by the
			// material cards, and a held control is also accepted. Only acquired cards open the
			// detail view; a tap on an unacquired card does nothing. Any other name goes to the
			// base receiver.
			if (ctrl.name.IndexOf("EvolutionBaseCard_Before") == 0 || ctrl.name.IndexOf("EvolutionBaseCard_After") == 0 || ctrl.name.IndexOf("EvolutionMaterialCard_") == 0 || ctrl.isHold)
			{
				EvolutionCardPanelCtrl card_ctrl = obj.GetComponent<EvolutionCardPanelCtrl>();
				if (card_ctrl.isAcquired)
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					CardDetailPhase.setDetailCard(card_ctrl.cardBase);
					manager.changePhase("CardDetailPhase");
				}
			}
			else
			{
				StartCoroutine(base.receiver(obj));
			}
			break;
		}
		
		yield break;
	}
	
	// ======================================================== private functions.
	
	#region 通信
	
	/// <summary>
	///  イベント設定パラメーター取得成功時レスポンスハンドラ
	/// </summary>
	private void requestEventGetParameterListSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP response = nobj as RequestAPItoMSGP;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateEventParamList(response.response["event_param_list"] as IList);
	}

	/// <summary>
	///  おたからカード図鑑_一覧取得成功時レスポンスハンドラ
	/// </summary>
	private void requestPlayerGetAlbumlistSuccess(RequestBase nobj)
	{
		RequestAPItoMSGP response = nobj as RequestAPItoMSGP;
		// The album list is what the panels check to decide whether a card counts as acquired.
		mCardAlbumList = Data.createResponseDataList<ItemBase>(response.response["card_album_list"] as IList);
	}
	
	/// <summary>
	/// カード進化
	/// </summary>
	private void requestEvolutionMixSuccess(RequestBase nobj)
	{
		// When the error code is not NONE, the failure is passed to requestFailure and no player
		// or card state is changed.
		if (nobj.head.err_code != Head.ERROR_CODE.NONE)
		{
			requestFailure(nobj);
			return;
		}
		
		RequestAPItoMSGP response = nobj as RequestAPItoMSGP;
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer(response.response["player"] as IDictionary);
		
		// The value is turned into text and parsed, so it must read as "true" or "false" in any
		// letter case, or bool.Parse throws.
		CardEvolutionEffectPhase.mIsNew = bool.Parse(response.response["is_new"].ToString());
		// These statics pass data across phases: the effect phase reads mIsNew, and this phase's
		// startPhase reads mResultCardItem after coming back.
		CardEvolutionEffectPhase.mResultCardItem = new CardBag(response.response["result_card"] as IDictionary);
		// 所有おたからカードリストに追加
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.addCardBag(CardEvolutionEffectPhase.mResultCardItem);
		
		// おたから進化演出フェーズ
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		// The fade-out is started without waiting for it; the effect phase fades back in once its
		// assets have loaded.
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase(CardEvolutionEffectPhase.PHASE_NAME);
	}

	#endregion
	
	// ======================================================== public variables.
	
	public const string PHASE_NAME = "CardEvolutionConfirmPhase";
	
	// ======================================================== private variables.
	
	private const string CARD_HEADER_NAME = "Card_";
	private const string DLG_BT_EVOLUTION_ERROR_OK = "DialogEvolutionErrorOk";
	
	private List<BaseUiTween> mUiSlideList;
	
	private EvolutionBasePanelCtrl mEvolutionBasePanelCtrl;
	private EvolutionMaterialPanelCtrl mEvolutionMaterialPanelCtrl;
	private EvolutionInfoPanelCtrl mEvolutionInfoPanelCtrl;
	
	/// <summary>
	/// Null until the album request succeeds.
	/// </summary>
	private List<ItemBase> mCardAlbumList;
	public static int mUseMoney;
}
