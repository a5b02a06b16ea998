/*
 * Plays the card strengthen result animation. The confirm phase stores the result in static fields
 * through setStrengthenData before changing to this phase, and startPhase reads them from there.
 * startPhase hides the shared background, header and footer, creates the effect prefab, gives it
 * the new and current stats and the card images, waits for assets and for deck, card and player
 * data to refresh, then fades in and starts the animation. A tap on the effect object returns to
 * the previous phase; exitPhase pauses, fades out, destroys the effect and shows the shared UI
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardStrengthenEffectPhase : BasePhase
{
	public const string PHASE_NAME = "CardStrengthenEffectPhase";
	
	GameObject mStrengthenEffectObject;
	EffectStrengthenManager mEffectManager;
	static readonly string EFF_PREFAB_PATH = "eff/Prefabs/eff_strengthen";
	
	private static long mTargetCardIdx;
	private static List<long> mMaterialCardIdxs;
	
	/// <summary>
	/// Result values from the mix response, kept until the next call to setStrengthenData.
	/// </summary>
	private struct STRENGHEN_RESULT
	{
		public int attack;
		public int skill_lv;
		public int max_lv;
		public int gain_exp;
		public EffectStrengthenManager.SUCCESS_LEVEL success_lv;
	};
	private static STRENGHEN_RESULT mResult;
	
	public override IEnumerator initPhase()
	{
		isFinishInit = true;
		yield break;
	}
	
	// PHASE開始
	public override IEnumerator startPhase()
	{
		CommonUiBgCtrl.Instance.gameObject.SetActive(false);
		CommonUiHeaderCtrl.Instance.gameObject.SetActive(false);
		CommonUiFooterCtrl.Instance.gameObject.SetActive(false);
		
		// 合成パーティクルプレファブ生成
		GameObject prefab = Resources.Load(EFF_PREFAB_PATH) as GameObject;
		// The instance is renamed to the prefab name because receiver matches taps against this
		// name.
		mStrengthenEffectObject = NGUITools.AddChild(gameObject, prefab);
		mStrengthenEffectObject.name = prefab.name;
		mEffectManager = mStrengthenEffectObject.GetComponent<EffectStrengthenManager>();
		DataFrameCtrl dfc = DataFrameCtrl.Instance;
		
		// エフェクトパラメータ設定
		mEffectManager.setNewParam(mResult.attack, mResult.skill_lv, mResult.gain_exp);
		mEffectManager.newCardLv = mResult.max_lv;
		mEffectManager.successLevel = mResult.success_lv;
		mEffectManager.materialNum = mMaterialCardIdxs.Count;

		// エフェクトのカードアイコンのセット
		CardBag target_card = dfc.getBagCard(mTargetCardIdx);
		mEffectManager.setNowParam(target_card.level, target_card.next_exp, target_card.attack, target_card.assist_skill_lv);
		mEffectManager.initEffect();
		MstItem target_detail = dfc.mstItemAll.getData(target_card.item_id);
		AssetImage.attachAndLoad(mEffectManager.baseCard01Obj, target_detail.filename_card_l , AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		AssetImage.attachAndLoad(mEffectManager.baseCard02Obj, target_detail.filename_card_l , AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		// Material i is drawn into cardSObjList[i], so the effect's slot order follows the
		// selection order.
		for(int i = 0, max = mMaterialCardIdxs.Count; i < max; i++)
		{
			long material_card_idx = mMaterialCardIdxs[i];
			CardBag material_card = dfc.getBagCard(material_card_idx);
			MstItem material_detail = dfc.mstItemAll.getData(material_card.item_id);
			GameObject mrobj = mEffectManager.cardSObjList[i];
			// The image goes on the first child of the "card_s" object, searched for recursively
			// under the slot.
			GameObject mobj = Util.findChildRecursion(mrobj.transform, "card_s").transform.GetChild(0).gameObject;
			AssetImage.attachAndLoad(mobj, material_detail.filename_card_s, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		}
		
		while(SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset())
		{
			yield return null;
		}
		
		// カード、プレイヤー、デッキ情報更新
		DataFrameCtrl.Instance.startRequestDeckData();
		DataFrameCtrl.Instance.startRequestGetCardList();
		DataFrameCtrl.Instance.startRequestPlayerData();
		
		while(DataFrameCtrl.Instance.isExec)
		{
			yield return null;
		}
		
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
		{
			yield return null;
		}

		// 合成演出を開始する
		SoundCtrl.Instance.playBgm(SoundDefine.SOUND_ID.BGM07, true);
		mEffectManager.playStrenghenAnimation();
		// The entry flag is set as soon as the animation starts, not when it ends.
		isFinishEntryAnime = true;
	}
	
	public override IEnumerator exitPhase()
	{
		// Fixed one-second pause before the fade-out begins.
		yield return new WaitForSeconds(1);

		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		while(!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
		{
			yield return null;
		}
		
		NGUITools.Destroy(mStrengthenEffectObject);
		mStrengthenEffectObject = null;
		mEffectManager = null;
		
		CommonUiBgCtrl.Instance.gameObject.SetActive(true);
		CommonUiHeaderCtrl.Instance.gameObject.SetActive(true);
		CommonUiFooterCtrl.Instance.gameObject.SetActive(true);
		
		isFinishEntryAnime = true;
		yield break;
	}
	
	public override void receiver(GameObject obj)
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = GameCtrl.Instance.currentManager;
		
		// Only a control whose name equals the effect object's name ends the phase; other taps are
		// ignored.
		if(ctrl.name.Equals(mStrengthenEffectObject.name))
		{
			SoundCtrl.Instance.playBgm(SoundDefine.SOUND_ID.BGM02, false);
			manager.backPhase();
		}
	}

	public static void setStrengthenData(long target_card_idx, List<long> material_card_idxs, int result_card_attack, int result_card_skill_lv, int result_card_max_lv, int gain_exp, EffectStrengthenManager.SUCCESS_LEVEL success_lv)
	{
		mTargetCardIdx = target_card_idx;
		// The list is stored by reference; the confirm phase passes a fresh copy.
		mMaterialCardIdxs = material_card_idxs;
		mResult.attack = result_card_attack;
		mResult.skill_lv = result_card_skill_lv;
		mResult.max_lv = result_card_max_lv;
		mResult.gain_exp = gain_exp;
		mResult.success_lv = success_lv;
	}
}
