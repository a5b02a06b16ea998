/*
 * Loads the home screen prefab and runs its start order: after the base setup it picks the first
 * phase (HomePhase unless forceInitPhaseName is set), waits for that phase's init, fades in, then
 * starts the phase and waits until its entry animation has finished.
 */
using UnityEngine;
using System.Collections;

public class HomeManager : BaseManager {

    public static string SCENE_NAME = "Home";

    public override string PREFAB_PATH {
        get {
            return "Prefabs/Home";
        }
    }

    /// <summary>
    /// スタート.
    /// </summary>
    protected override IEnumerator Start() {
        // 初期化 をひとつ上のクラスで実行
        yield return StartCoroutine(base.Start());
        
        string init_phase_name = "HomePhase";
        
        // A null or empty override leaves HomePhase as the first phase.
        if (!string.IsNullOrEmpty(forceInitPhaseName)) {
            init_phase_name = forceInitPhaseName;    
        }
        
        initPhase(init_phase_name);
        
        StartCoroutine(currentPhase.initPhase());
        
        while( !currentPhase.isFinishInit ) {
            yield return null;
        }

        SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
        while( !SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) {
            yield return null;
        }
        
        StartCoroutine(currentPhase.startPhase());
        
        while( !currentPhase.isFinishEntryAnime ) {
            yield return null;
        }
    }
}
