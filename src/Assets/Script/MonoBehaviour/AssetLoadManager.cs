/*
 * Scene manager for asset loading. After the base setup, Awake hides the shared header, footer and
 * background UI. Start waits for the base Start, fades in, starts the current phase and waits
 * until its entry animation ends. next queues the sound bundles and the "pedal" bundle through
 * AssetCtrl, polls until loading finishes, then plays a BGM.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AssetLoadManager : BaseManager
{
    public enum PHASE
    {
        NONE,
        GET_ASSET_LIST,
        MAX
    }
    //============================================================
    protected override void Awake() {
        base.Awake();
        //--------------
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.gameObject.SetActive( false );
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.gameObject.SetActive( false );
        SingletonMonoBehaviour<CommonUiBgCtrl>.Instance.gameObject.SetActive( false );
    }
    protected override IEnumerator Start() {
        yield return StartCoroutine( base.Start() );
        //--- フェードイン -------------
        SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
        // This polls once per frame, so the phase starts only after the fade reports the screen
        // fully open.
        for( ; ; ) {
            if( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) { break; }
            yield return null;
        }
        StartCoroutine( currentPhase.startPhase() );
        //--- フェーズアニメ終了待ち -------------
        for (; ; ) {
            if (currentPhase.isFinishEntryAnime) { break; }
            yield return null;
        }

    }
    private IEnumerator next() {
        // SE,BGMロード
        foreach (KeyValuePair<SoundDefine.SOUND_ID, string> pair in SoundDefine.SOUND_NAME_DICTIONARY) {
            SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle(null, pair.Value, true, true);
        }
        SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle(null, "pedal", true, true);

        // 読むのに必要なすべてのassetBundleを入れビューできたら完了
        while (SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset()) {
            yield return null;
        }

        Debug.Log("# load end.");

        // BGMを再開
        SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM02, false);
    }

    #region リクエスト類--------------------------------------------------

    private IEnumerator requestMsgPack()
    {
        yield break;

    }
    #endregion ----------------------------------
}
