/*
 * Plays the evolution animation after a successful evolution request. startPhase hides the common
 * UI, creates the effect prefab, and loads the base card, up to five material cards and the result
 * card into its EffectMixManager together with their rarities. It then waits for the assets to
 * load, refreshes deck and card data, fades in, and starts the animation. Tapping the effect
 * object switches the music and goes back one phase, and exitPhase fades out, destroys the effect
 * and restores the common UI.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Cymemex.Server.Response;
using UnityEngine;

/// <summary>
/// おたから進化演出フェーズ
/// </summary>
public class CardEvolutionEffectPhase : BasePhase
{
	// ======================================================== public functions.
	
	/// <summary>
	///  フェーズの初期化
	/// </summary>
	public override IEnumerator initPhase()
	{
		// No setup is needed here; all loading happens in startPhase.
		isFinishInit = true;
		yield break;
	}
	
	/// <summary>
	///  フェーズ開始
	/// </summary>
	public override IEnumerator startPhase()
	{
		// The common background, header, footer and banner stay hidden for the whole effect and
		// are turned back on in exitPhase.
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(false);

		GameObject prefab = Resources.Load("eff/Prefabs/eff_mix") as GameObject;
		mEffectObject = NGUITools.AddChild(this.gameObject, prefab);
		mEffectObject.name = prefab.name;
		mEffectManager = mEffectObject.GetComponent<EffectMixManager>();
		
		DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		
		// At this point selectBaseCardIdx still points to the card before evolution; the confirm
		// phase only swaps it for the result after coming back.
		CardBag base_card = dfc.getBagCard(CardEvolutionSelectBasePhase.selectBaseCardIdx);
		
		MstItem item_mst = dfc.mstItemAll.getData(base_card.item_id);
		MstItemCard item = dfc.mstItemCardAll.getData(base_card.item_id);
		AssetImage.attachAndLoad(mEffectManager.mBaseCard, item_mst.filename_card_l, AssetImage.LOAD_ANIME_SIZE.M_SIZE);
		mEffectManager.mBaseCardRarity = (int)item.rarity;
		
		MstItemCardEvolution mst_evo = dfc.mstItemCardEvolutionAll.getData(base_card.item_id);
		// The count is the sum of setMaterialCardImage results. For example, material ids 5, 7, 0,
		// 0, 0 give 1+1+0+0+0 = 2.
		mEffectManager.mMaterialCardNum = 0;
		mEffectManager.mMaterialCardNum += setMaterialCardImage(mEffectManager.mMaterialCardList[0], mst_evo.material_item_id1);
		mEffectManager.mMaterialCardNum += setMaterialCardImage(mEffectManager.mMaterialCardList[1], mst_evo.material_item_id2);
		mEffectManager.mMaterialCardNum += setMaterialCardImage(mEffectManager.mMaterialCardList[2], mst_evo.material_item_id3);
		mEffectManager.mMaterialCardNum += setMaterialCardImage(mEffectManager.mMaterialCardList[3], mst_evo.material_item_id4);
		mEffectManager.mMaterialCardNum += setMaterialCardImage(mEffectManager.mMaterialCardList[4], mst_evo.material_item_id5);
		
		// The result card image and rarity come from the base card's evolution master entry, not
		// from mResultCardItem.
		item_mst = dfc.mstItemAll.getData(mst_evo.result_item_id);
		item = dfc.mstItemCardAll.getData(mst_evo.result_item_id);
		foreach (var target in mEffectManager.mResultCard)
		{
			AssetImage.attachAndLoad(target, item_mst.filename_card_l, AssetImage.LOAD_ANIME_SIZE.M_SIZE);
		}
		mEffectManager.mResultCardRarity = (int)item.rarity;
		
		mEffectManager.mIsNew = mIsNew;
		if (mEffectManager.mIsNew)
		{
			dfc.addNewCardIdList(mst_evo.result_item_id);
		}
		
		// Waits for the loads started by attachAndLoad, so that initEffect runs with the images in
		// place.
		while (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset())
		{
			yield return null;
		}
		
		mEffectManager.initEffect();
		
		// Deck and card list data are requested again after the evolution, and dfc.isExec is
		// polled until both requests are done.
		dfc.startRequestDeckData();
		dfc.startRequestGetCardList();
		while (dfc.isExec)
		{
			yield return null;
		}
		
		// The fade-in that pairs with the confirm phase's fadeOut happens only after assets and
		// data are ready.
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM07, true);
		
		mEffectManager.playMainAnimation();
		
		isFinishEntryAnime = true;
	}
	
	/// <summary>
	///  フェーズ終了
	/// </summary>
	public override IEnumerator exitPhase()
	{
		// The screen is faded fully closed before the effect is destroyed and the common UI comes
		// back, so the swap is not visible.
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			yield return null;
		}
		
		NGUITools.Destroy(mEffectObject);
		mEffectObject = null;
		
		SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(true);
		
		isFinishEntryAnime = true;
	}
	
    /// <summary>
    /// 素材
    /// </summary>
	private int setMaterialCardImage(GameObject target, int item_id)
	{
		// Returns 1 and loads a small image when item_id is positive. An id of 0 or less returns 0
		// and leaves the target untouched.
		int num = 0;
		
		if (item_id > 0)
		{
			MstItem item_mst = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(item_id);
			AssetImage.attachAndLoad(target, item_mst.filename_card_l, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
			++num;
		}
		
		return num;
	}
	
	public override void receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		// The effect object was given its prefab's name in startPhase, so this matches a tap on
		// the effect itself.
		if (ctrl.name.Equals(mEffectObject.name))
		{
			// おたからカード強化終了フェーズ
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM02, true);
			// Going back returns to the confirm phase, whose startPhase sees this phase as the old
			// phase and picks up the result card.
			manager.backPhase();
		}
	}

	// ======================================================== public variables.
	public static CardBag mResultCardItem;
	public static bool mIsNew;

	// ======================================================== public variables.

	public const string PHASE_NAME = "CardEvolutionEffectPhase";
	
	// ======================================================== private variables.
	
	private GameObject mEffectObject;
	private EffectMixManager mEffectManager;
}
