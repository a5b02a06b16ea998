/*
 * Shows the strengthen confirmation screen for the base card and material cards chosen in the two
 * selection phases, reading them from those phases' static fields. startPhase sets the header,
 * fades in if the screen is closed, fetches event parameters and waits out the request, then fills
 * the three panels and slides the UI in. receiver routes taps: panel and change buttons return to
 * the matching selection phase, a held card icon opens card detail, and the start button sends the
 * mix request. On success the response goes to the effect phase through its static setter, the
 * material list is cleared and control moves to that phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardStrengthenConfirmPhase : BaseHomePhase
{
	public const string PHASE_NAME = "CardStrengthenConfirmPhase";
	private const string CARD_HEADER_NAME = "Card_";
	/// <summary>
	/// Tweens under the shared header and under this phase, played in and out as one group; a
	/// transition counts as finished only when none of them reports isPlay.
	/// </summary>
	private List<BaseUiTween> mUiSlideList;
	private StrengthenConfirmBasePanelCtrl mStrengthenConfirmBasePanelCtrl;
	private StrengthenConfirmMaterialPanelCtrl mStrengthenConfirmMaterialPanelCtrl;
	private StrengthenConfirmInfoPanelCtrl mStrengthenConfirmInfoPanelCtrl;
	
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange(CommonUiHeaderCtrl.Instance.transform.GetComponentsInChildren<BaseUiTween>());
		mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());
		mStrengthenConfirmBasePanelCtrl = gameObject.GetComponentInChildren<StrengthenConfirmBasePanelCtrl>();
		mStrengthenConfirmMaterialPanelCtrl = gameObject.GetComponentInChildren<StrengthenConfirmMaterialPanelCtrl>();
		mStrengthenConfirmInfoPanelCtrl = gameObject.GetComponentInChildren<StrengthenConfirmInfoPanelCtrl>();
		yield return StartCoroutine(base.initPhase());
	}
	
	public override IEnumerator startPhase()
	{
		CommonUiHeaderCtrl.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_STRENGTHEN_CONFIRM);
		// The fade-in runs only when the screen is fully closed; when it is already open the wait
		// is skipped.
		if(FadeEffectCtrl.Instance.isClose)
		{
			FadeEffectCtrl.Instance.fadeIn();
			while(!FadeEffectCtrl.Instance.isOpen)
			{
				yield return null;
			}
		}
		// The loop below holds the panels back until the network controller reports no request in
		// flight.
		NetworkCtrl.Instance.event_get_parameter_list(requestEventGetParameterListSuccess);
		while(NetworkCtrl.Instance.isRequestApi())
		{
			yield return null;
		}
		// The panels read the selection straight from the selection phases' static fields, so
		// those must be set before this phase starts.
		mStrengthenConfirmBasePanelCtrl.init(CardStrengthenSelectBasePhase.selectBaseCardIdx);
		mStrengthenConfirmMaterialPanelCtrl.init(CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList);
		mStrengthenConfirmInfoPanelCtrl.init(CardStrengthenSelectBasePhase.selectBaseCardIdx, CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList);
		mUiSlideList.ForEach(x => x.playIn());
		// FindIndex returns -1 once no tween is playing, which ends the wait.
		while(mUiSlideList.FindIndex(x => x.isPlay) >= 0)
		{
			yield return null;
		}
		yield return StartCoroutine(base.startPhase());
	}
	
	public override IEnumerator exitPhase()
	{
		mUiSlideList.ForEach(x => x.playOut());
		// Unlike entry, exit also waits for the shared footer's animation to finish.
		while(mUiSlideList.FindIndex(x => x.isPlay) >= 0 || CommonUiFooterCtrl.Instance.isPlay)
		{
			yield return null;
		}
		yield return StartCoroutine(base.exitPhase());
	}
	
	/// <summary>
	/// Started by name from the start-button case, so renaming this method stops that call from
	/// finding it; it yields each frame while the mix request is outstanding.
	/// </summary>
	public IEnumerator waitStrengthenResult()
	{
		while(NetworkCtrl.Instance.isRequestApi())
		{
			yield return null;
		}
	}
	
	public override IEnumerator receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = GameCtrl.Instance.currentManager;
		// Dispatch is on the control's strVal; anything not matched here goes to the base
		// receiver.
		switch(ctrl.strVal)
		{
			case "HeaderFrame_EventButtonBack":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
				manager.backPhase();
				break;
			// 強化先カード関連
			case "StrengthenConfirmBasePanelCtrl_EventPanel":
			case "StrengthenConfirmBasePanelCtrl_EventButtonChange":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				manager.changePhase(CardStrengthenSelectBasePhase.PHASE_NAME);
				break;
			case "StrengthenConfirmBasePanelCtrl_EventCardIcon":
				// isHold separates a long press, which opens detail, from a tap, which goes back
				// to change the card.
				if(ctrl.isHold)
				{
					// 詳細
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					
					long card_idx = CardStrengthenSelectBasePhase.selectBaseCardIdx;
					CardBase card_base = DataFrameCtrl.Instance.getBagCard(card_idx);
					CardDetailPhase.setDetailCard(card_base);
					manager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else
				{
					// 変更
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase(CardStrengthenSelectBasePhase.PHASE_NAME);
				}
				break;
			// 強化素材カード関連
			case "StrengthenConfirmMaterialPanelCtrl_EventPanel":
			case "StrengthenConfirmMaterialPanelCtrl_EventButtonChange":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				manager.changePhase(CardStrengthenSelectMaterialPhase.PHASE_NAME);
				break;
			case "StrengthenConfirmMaterialPanelCtrl_EventCardIcon":
				if(ctrl.isHold)
				{
					// 詳細
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_02);
					
					// The icon's intVal is its position in the material list and picks which
					// material card to show.
					long card_idx = CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList[ctrl.intVal];
					CardBase card_base = DataFrameCtrl.Instance.getBagCard(card_idx);
					CardDetailPhase.setDetailCard(card_base);
					manager.changePhase(CardDetailPhase.PHASE_NAME);
				}
				else
				{
					// 変更
					SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase(CardStrengthenSelectMaterialPhase.PHASE_NAME);
				}
				break;
			case "StrengthenConfirmInfoPanelCtrl_EventButtonStart":
				SoundCtrl.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
				// The list is sent as an array; requestStrengthenMixSuccess handles the response.
				NetworkCtrl.Instance.strengthen_mix(requestStrengthenMixSuccess, CardStrengthenSelectBasePhase.selectBaseCardIdx, CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList.ToArray());
				StartCoroutine("waitStrengthenResult");
				break;
			default:
				StartCoroutine(base.receiver(obj));
				break;
		}
		yield break;
	}

	// ==========================================
	//  Response
	// ==========================================

	private void requestEventGetParameterListSuccess(RequestBase nobj)
	{
		// response
		Head.ERROR_CODE e = nobj.head.err_code;
		// Any error code other than NONE goes to requestFailure and leaves the data unchanged.
		switch(e)
		{
			case Head.ERROR_CODE.NONE:
			{
				RequestAPItoMSGP responseObj = (RequestAPItoMSGP)nobj;
				DataFrameCtrl.Instance.updateEventParamList(responseObj.response["event_param_list"] as IList);
				break;
			}
			default:
			{
				requestFailure(nobj);
				break;
			}
		}
	}
	private void requestStrengthenMixSuccess(RequestBase nobj)
	{
		// response
		Head.ERROR_CODE e = nobj.head.err_code;
		switch(e)
		{
			case Head.ERROR_CODE.NONE:
			{
				RequestAPItoMSGP responseObj = (RequestAPItoMSGP)nobj;
				
				// gain_exp and success_type arrive as objects and are parsed from their string
				// form; int.Parse throws if that text is not a number.
				int gain_exp = int.Parse(responseObj.response["gain_exp"].ToString());
				CardBag result_card = new CardBag(responseObj.response["result_card"] as IDictionary);
				DataFrameCtrl dfc = DataFrameCtrl.Instance;
				// The materials are copied into a new list before the next line clears the shared
				// one, so the effect phase keeps its own; the max level comes from master card
				// data for the result card's item id.
				CardStrengthenEffectPhase.setStrengthenData(CardStrengthenSelectBasePhase.selectBaseCardIdx, new List<long>(CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList), result_card.attack, result_card.assist_skill_lv, dfc.mstItemCardAll.getData(result_card.item_id).level_max, gain_exp, (EffectStrengthenManager.SUCCESS_LEVEL)int.Parse(responseObj.response["success_type"].ToString()));
				CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList.Clear();
				// The screen fades out here and the effect phase fades it back in after its own
				// loading.
				SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
				GameCtrl.Instance.currentManager.changePhase(CardStrengthenEffectPhase.PHASE_NAME);
				break;
			}
			default:
			{
				requestFailure(nobj);
				break;
			}
		}
	}
}
