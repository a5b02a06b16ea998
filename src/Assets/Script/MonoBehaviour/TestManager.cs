/*
 * Test scene manager. After the base Start, it takes the first child of the UI root that carries a
 * BasePhase and initializes it. It then fades in and starts that phase, waiting out each step
 * frame by frame. If no such child exists, it only fades in and logs a warning.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
//============================================================
public class TestManager : BaseManager
{
    public static string SCENE_NAME = "Test";
    public bool commonUiHeaderView = true;
    public bool commonUiFooterView = true;
    public bool commonUiBgView = true;
    // ---------------------
    protected override IEnumerator Start() {
        yield return StartCoroutine( base.Start() );

        string init_phase_name = string.Empty;
        // Children are scanned in hierarchy order, so the topmost phase under the UI root becomes
        // the initial one. Objects without a BasePhase are skipped.
        for( int i = 0; i < uiRootGameObject.transform.childCount; i++ ) {
            var phaseObj   = uiRootGameObject.transform.GetChild( i ).gameObject;
            var phase      = phaseObj.GetComponent<BasePhase>();
            if( !phase ) {
                continue;
            }
            init_phase_name = phaseObj.name;
            break;
        }


        if( uiRootGameObject.transform.childCount > 0 && !string.IsNullOrEmpty(init_phase_name) ) {
            //--- 初期化  --------------
            initPhase( init_phase_name );
            StartCoroutine( currentPhase.initPhase() );
            for( ; ; ) {
                if( currentPhase.isFinishInit ) { break; }
                yield return null;
            }
            //--- フェードイン  --------------
            SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
            for( ; ; ) {
                if( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) { break; }
                yield return null;
            }
            //--- フェーズスタート --------------
            StartCoroutine( currentPhase.startPhase() );
            //--- フェーズアニメ終了待ち -------------
            for( ; ; ) {
                if( currentPhase.isFinishEntryAnime ) { break; }
                yield return null;
            }
        }
        else {
            SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
            for( ; ; ) {
                if( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) { break; }
                yield return null;
            }
            Debug.LogWarning( "シーンにフェーズが配置されていません" );
            yield break;
        }
    }
}
