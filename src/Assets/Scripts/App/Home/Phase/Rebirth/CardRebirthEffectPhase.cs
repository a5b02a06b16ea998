/*
 * Plays the card rebirth result animation. Callers set baseCardItemId, resultCardBag and mIsNew
 * before switching here. CardRebirthSelectMaterialPhase.selectMaterialCardItemId must still hold
 * the material when startPhase reads it. startPhase hides the shared background, header and
 * footer, waits for the deck and card list requests, and builds the eff_rebirth effect with the
 * base, material and result images. It then resets the selection phases' static state, fades in
 * and starts the animation. When the effect object sends its event to receiver, the BGM switches
 * and the manager goes back one phase. exitPhase fades out, destroys the effect and restores the
 * shared UI.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// カード再誕の演出フェーズ.
/// </summary>
public class CardRebirthEffectPhase : BasePhase
{
    //=========================================================================
    // 定数.
    //=========================================================================
    public const string PHASE_NAME = "CardRebirthEffectPhase";


    //=========================================================================
    // メンバ変数.
    //=========================================================================
    GameObject mRebirthEffectObject;
    /// <summary>
    /// Holds the card image slots, the result rarity and the animation. It is set in startPhase and
    /// is only valid until exitPhase destroys its object.
    /// </summary>
    EffRebirthManager mEffectManager;


    //=========================================================================
    // チェンジフェーズ用パラム.
    //=========================================================================
    public static int baseCardItemId;	// 土台カードのアイテムID.
    /// <summary>
    /// item_id chooses the result image and rarity, and card_idx becomes the next preselected base
    /// card.
    /// </summary>
    public static CardBag resultCardBag;	// 再誕後のカード情報.
    /// <summary>
    /// When true, the result item id is added to DataFrameCtrl's new card list.
    /// </summary>
    public static bool mIsNew;	// 新しく獲得したカードかどうか.

    //=========================================================================
    // 関数.
    //=========================================================================
    /// <summary>
    /// 初期化フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator initPhase()
    {
        // No setup is needed, so setting the flag completes init at once.
        isFinishInit = true;
        yield break;
    }

    /// <summary>
    /// 開始フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator startPhase()
    {
        // ヘッダ・フッタは消す.
        SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(false);
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(false);
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(false);
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(false);

        // データ取得.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestDeckData();
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.startRequestGetCardList();
        // Both requests run while isExec stays true. Waiting keeps later screens from showing the
        // deck and bag as they were before rebirth.
        while (SingletonMonoBehaviour<DataFrameCtrl>.Instance.isExec)
        {
            yield return null;
        }

        // 演出オブジェクトの生成 / 設定.
        GameObject prefab = Resources.Load("eff/Prefabs/eff_rebirth") as GameObject;
        mRebirthEffectObject = NGUITools.AddChild(gameObject, prefab);
        // Renaming the instance to the prefab name lets receiver match the sender's name against
        // it, instead of the name Unity gives a clone.
        mRebirthEffectObject.name = prefab.name;

        // マネージャーの参照を取得.
        mEffectManager = mRebirthEffectObject.GetComponent<EffRebirthManager>();

        // 各カードの表示.
        DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        MstItem item = dfc.mstItemAll.getData(baseCardItemId);
        // The base card goes into both the small and the large slot, each using the large filename
        // loaded at S_SIZE.
        AssetImage.attachAndLoad(mEffectManager.mSmallBaseCardObject, item.filename_card_l, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
        AssetImage.attachAndLoad(mEffectManager.mLargeBaseCardObject, item.filename_card_l, AssetImage.LOAD_ANIME_SIZE.S_SIZE);

        // The material id is read here, before it is reset to -1 further down, so this order must
        // stay.
        item = dfc.mstItemAll.getData(CardRebirthSelectMaterialPhase.selectMaterialCardItemId);
        AssetImage.attachAndLoad(mEffectManager.mMaterialCardObject, item.filename_card_l, AssetImage.LOAD_ANIME_SIZE.S_SIZE);

        item = dfc.mstItemAll.getData(resultCardBag.item_id);
        AssetImage.attachAndLoad(mEffectManager.mResultCardObject, item.filename_card_l, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
        MstItemCard card = dfc.mstItemCardAll.getData(resultCardBag.item_id);
        // The rarity is set before initEffect is called.
        mEffectManager.mResultCardRarity = (int)card.rarity;

        // 図鑑登録チェック.
        if (mIsNew)
        {
            // Only a newly gained card is registered in the new card list.
            dfc.addNewCardIdList(resultCardBag.item_id);
        }

        // パーティクルなどの演出.
        mEffectManager.initEffect();

        // 再誕完了後は基礎カードが勝手に選択状態になるようにしておく.
        CardRebirthSelectBasePhase.selectBaseCardIdx = resultCardBag.card_idx;

        // 素材カードはクリアしておく.
        CardRebirthSelectMaterialPhase.selectMaterialCardIdx = -1;
        // The material choice is cleared here. The base index was set to the result card, so the
        // base selection screen can open with it already chosen.
        CardRebirthSelectMaterialPhase.selectMaterialCardItemId = -1;

        // ロード待ち.
        while (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset())
        {
            yield return null;
        }

        // 先に暗転解除しとく.
        SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
        // Fading in waits for asset loading, and the BGM and animation wait for the screen to
        // open, so the animation starts visible.
        while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen)
        {
            yield return null;
        }

        // BGM.
        SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM07, true);

        // アニメーション開始.
        mEffectManager.playMainAnimation(0);

        // The entry is marked finished as soon as the animation starts. Its end arrives later as
        // an event in receiver.
        isFinishEntryAnime = true;
        yield break;
    }

    /// <summary>
    /// 終了フェーズ.
    /// </summary>
    /// <returns>コルーチン.</returns>
    public override IEnumerator exitPhase()
    {
        // 暗転.
        SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();

        // The effect is destroyed only after the screen is fully dark.
        while (!SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose)
        {
            yield return null;
        }

        // アニメーション削除.
        NGUITools.Destroy(mRebirthEffectObject);
        mRebirthEffectObject = null;

        // ヘッダ・フッタを戻す.
        SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive(true);
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive(true);
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive(true);
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(true);

        isFinishEntryAnime = true;
        yield break;
    }

    /// <summary>
    /// イベントの受取先.
    /// </summary>
    /// <param name="obj">イベント発生オブジェクト.</param>
    public override void receiver(GameObject obj)
    {
        // The base handler runs first, before this phase checks the sender.
        base.receiver(obj);

        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        // 細かい処理.
        if (ctrl.name.Equals(mRebirthEffectObject.name))
        {
            // Animationのコールバック.
            // BGM.
            SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM02, true);
            // Only an event from the effect object switches the BGM and returns to the previous
            // phase. Events from any other object are ignored.
            manager.backPhase();
        }
        else
        {
            // ignore.
        }
    }
}
