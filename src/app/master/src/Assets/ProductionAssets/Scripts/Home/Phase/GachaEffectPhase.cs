/*
 * Plays the gacha draw animation. startPhase hides the shared header, footer and background, adds
 * the effect prefab, and gives it each drawn card's new flag and rarity. It then attaches small
 * thumbnails, downloads any large card images not yet cached, fades in and starts the animation.
 * While the animation runs, receiver switches to the result phase when the effect reports its end,
 * and swaps in a card's large image when asked. exitPhase fades out, destroys the effect, restores
 * the shared UI and unloads the last large card bundle that changeCard kept loaded.
 */
using UnityEngine;
using System;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;

public class GachaEffectPhase : BasePhase {
	public const string PHASE_NAME = "GachaEffectPhase";

	/// <summary>
	/// This flag is read only when startPhase runs, so a change made afterwards does not reach an
	/// effect that is already running.
	/// </summary>
	public static bool isPayment = false;
	private GameObject mGachaEffectObject;
	private EffectGachaManager mEffectManager;

	private static List<long> mMaterialCardIdxs;
	private static long mTargetCardIdx = 0;
	/// <summary>
	/// Name of the large card bundle that changeCard holds loaded; empty when none is held.
	/// </summary>
	private string mLoadCardName = string.Empty;

	public override IEnumerator initPhase() {
		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase() {
		( SingletonMonoBehaviour<CommonUiBgCtrl>.Instance ).gameObject.SetActive( false );
		( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance ).gameObject.SetActive( false );
		( SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance ).gameObject.SetActive( false );
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner( false );

		GameObject effect_prefab = Resources.Load( "eff/Prefabs/eff_gacha" ) as GameObject;

		mGachaEffectObject = NGUITools.AddChild( base.gameObject, effect_prefab );
		mGachaEffectObject.name = effect_prefab.name;
		mEffectManager = mGachaEffectObject.GetComponent<EffectGachaManager>();

		DataFrameCtrl _dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

		List<bool>     is_new_list   = new List<bool>();
		EffectGachaManager.RARITY    max_rarity = EffectGachaManager.RARITY.N;
		List<EffectGachaManager.RARITY>    rarity_list   = new List<EffectGachaManager.RARITY>();
		// Each card's master rarity is sorted into one of the effect's five levels by testing
		// thresholds from the highest down. A rarity at or above UR but below LR becomes UR, and
		// anything below R becomes N. max_rarity starts at N and keeps the highest level seen.
		foreach (CardGacha card in _dfc.cardGachaList) {
			MstItemCard item = _dfc.mstItemCardAll.getData(card.item_id);
			is_new_list.Add(card.is_new);
			if (item.rarity >= MstItemCard.RARITY.LR) {
				rarity_list.Add(EffectGachaManager.RARITY.LR);
				if (max_rarity < EffectGachaManager.RARITY.LR) max_rarity = EffectGachaManager.RARITY.LR;
			}
			else if (item.rarity >= MstItemCard.RARITY.UR) {
				rarity_list.Add(EffectGachaManager.RARITY.UR);
				if (max_rarity < EffectGachaManager.RARITY.UR) max_rarity = EffectGachaManager.RARITY.UR;
			}
			else if (item.rarity >= MstItemCard.RARITY.SR) {
				rarity_list.Add(EffectGachaManager.RARITY.SR);
				if (max_rarity < EffectGachaManager.RARITY.SR) max_rarity = EffectGachaManager.RARITY.SR;
			}
			else if (item.rarity >= MstItemCard.RARITY.R) {
				rarity_list.Add(EffectGachaManager.RARITY.R);
				if (max_rarity < EffectGachaManager.RARITY.R) max_rarity = EffectGachaManager.RARITY.R;
			}
			else {
				rarity_list.Add(EffectGachaManager.RARITY.N);
			}
		}
		mEffectManager.isPayment = isPayment;
		mEffectManager.cardNum = _dfc.cardGachaList.Count;
		mEffectManager.isNews = is_new_list.ToArray();
		mEffectManager.raritys = rarity_list.ToArray();
		mEffectManager.initCardList();
		// The last in-card slot receives the highest rarity of the whole draw, after initCardList
		// has built the card list.
		mEffectManager.inCardRaritys[EffectGachaManager.CARD_IN_MAX_NUM-1] = max_rarity;
		for (int idx = 0; idx < _dfc.cardGachaList.Count; idx++) {
			CardGacha card = _dfc.cardGachaList[idx];
			MstItem                  item   = _dfc.mstItemAll.getData(card.item_id);
			// Effect card objects are matched to drawn cards by index, so cardObjList needs at
			// least as many entries as cardGachaList.
			GameObject   cardObj   = mEffectManager.cardObjList[idx];
			Transform    cardbound = cardObj.transform.FindChild("cardbound");
			// カードアイコン
			AssetImage.attachAndLoad(cardbound.FindChild("thumb").gameObject, item.filename_card_s,AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		}

		// 端末ローカルにキャッシュしていないカードのみダウンロードする
		for (int idx = 0; idx < _dfc.cardGachaList.Count; idx++) {
			CardGacha card = _dfc.cardGachaList[idx];
			MstItem item = _dfc.mstItemAll.getData(card.item_id);
			// Each download is waited on before the next one starts, so loads run one at a time.
			// The success callback unloads each bundle as soon as it has downloaded.
			if ( SingletonMonoBehaviour<AssetCtrl>.Instance.isAssetCache( item.filename_card_l ) == false) {
				// AssetBundleのダウンロード
				SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( new AssetData.requestDelegat( requestAssetBundleSuccess ), item.filename_card_l, true, true );
				while ( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() ) {
					yield return null;
				}
			}
		}
		// This final wait also covers any load that was already running before the loop.
		while ( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() ) {
			yield return null;
		}

		// フェードイン
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
		// The BGM and the animation start only after the fade-in reports that the screen is open.
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen) {
			yield return null;
		}

		SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM06,true);
		mEffectManager.playGachaAnimation();
		isFinishEntryAnime = true;

		yield break;
	}

	public override IEnumerator exitPhase() {
		// フェードアウト
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();

		// The effect object is destroyed only after the fade reports that the screen is fully
		// closed.
		while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose) {
			yield return null;
		}

		// リソース破棄
		NGUITools.Destroy( mGachaEffectObject );
		mGachaEffectObject = null;

		( SingletonMonoBehaviour<CommonUiBgCtrl>.Instance ).gameObject.SetActive( true );
		( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance ).gameObject.SetActive( true );
		( SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance ).gameObject.SetActive( true );
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner( true );

		if ( string.IsNullOrEmpty( mLoadCardName ) == false ) {
			SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( mLoadCardName );
		}

		isFinishEntryAnime = true;
		yield break;
	}

	public override void receiver( GameObject obj ) {
		base.receiver( obj );
		CtrlObject ctrlObj = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

		// A message whose CtrlObject name equals the effect object's name marks the end of the
		// animation. This check reads mGachaEffectObject, so it works only between startPhase and
		// exitPhase.
		if (ctrlObj.name.Equals(mGachaEffectObject.name)) {
			// エフェクトが終了
			SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM02,true);
			manager.changePhase( "GachaResultPhase" );
		}
		else if ("change_get_card".Equals(ctrlObj.strVal)) {
			EffectGachaCard gachaCard = obj.GetComponent<EffectGachaCard>();
			CardGacha card = SingletonMonoBehaviour<DataFrameCtrl>.Instance.cardGachaList[ctrlObj.intVal];
			MstItem item = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(card.item_id);
			StartCoroutine(changeCard(gachaCard.cardObj, item.filename_card_l));
		}
	}

	private IEnumerator changeCard(GameObject obj, string filename) {
		// The previous large bundle is unloaded first, so mLoadCardName never holds more than one;
		// exitPhase releases the last one.
		if (string.IsNullOrEmpty(mLoadCardName) == false) {
			SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle(mLoadCardName);
		}

		AssetImage.attachAndLoad(obj, filename, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
		while ( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() ) {
			yield return null;
		}

		// 変化用のカードを再表示
		mLoadCardName = filename;
		mEffectManager.reStartInGetCard();
		yield break;
	}

	/// <summary>
	/// アセットバンドルのダウンロードが成功.
	/// </summary>
	private void requestAssetBundleSuccess( AssetData asset ) {
		// Unsubscribing first stops this handler from running again for the same asset.
		asset.callbackSuccess -= requestAssetBundleSuccess;

		// ダウンロードしただけはコールバックで直ぐに破棄
		SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( asset );
	}
}
