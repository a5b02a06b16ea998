/*
 * Creates, places and removes the race screen's UI effect objects, and reacts to the animation
 * events they raise. Each effect is built by the race phase from a prefab name. Add records it in
 * m_EffectList and makes this GameObject the listener on its BattleUIEffect, so the private On
 * handlers below can advance the race phase, the battle manager or the sound player. Effects that
 * later calls must reach again, such as the stage start, boss and tutorial effects, are also kept
 * in fields, so their Play methods need the matching Create call first. LoadEffect must run before
 * CreateEnterBossEffect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘演出管理
/// </summary>
public class BattleUIEffectCtrl : MonoBehaviour
{
    /// <summary>
    /// Effects registered through Add, in creation order. The boss enter effect, the run gauge and
    /// the ranking effects made by EnterOvertakeRaceRankingEffect and
    /// EnterEventOvertakeRaceRankingEffect never enter this list, so AllClear leaves them alone.
    /// </summary>
    List<GameObject> m_EffectList;
    GameObject m_StageStartEffectObj;
    GameObject m_BattleStartEffectObj;
    GameObject m_RacerRunGuageObj;
    GameObject m_SkillDescriptEffectObj;
    /// <summary>
    /// Holds whichever overtake counter was made last: a RaceRankingEffect, an
    /// EventOvertakeNumEffect or an EventTotalOvertakeNumEffect. The Update and Exit methods each
    /// fetch one specific component, so they work only while the field holds that kind;
    /// GetComponent returns null otherwise.
    /// </summary>
    GameObject m_OvertakeRankEffectObj;
    GameObject m_OvertakeBattleMessageWindowObj;
    GameObject m_BossMessageWindowObj;
    GameObject m_BossBattleScreenObj;
    GameObject m_CriticalEffectObj;
    GameObject m_BattleResultEffectObj;
    GameObject m_StageResultEffectObj;
    GameObject m_TutorialBossEnterEffectObj;
    /// <summary>
    /// Shared by the tutorial charge effect, the battle start card and both rank gauge overlays.
    /// Each create call overwrites it without clearing the previous object, which stays in
    /// m_EffectList until AllClear.
    /// </summary>
    GameObject m_TutorialEffectObj;
    /// <summary>
    /// Made once by LoadEffect, kept inactive and reused by CreateEnterBossEffect; it is never
    /// added to m_EffectList.
    /// </summary>
    GameObject m_BossEnterEffectObj;

    //--------------------------------------------------------------------------------
    /// <summary>
    /// 初回処理
    /// </summary>
    //--------------------------------------------------------------------------------
    void Awake()
    {
        // Created in Awake so that Add, Clear and AllClear can rely on a non-null list; calling
        // any of them before Awake would throw.
        m_EffectList = new List<GameObject>();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// エフェクトロード
    /// </summary>
    //--------------------------------------------------------------------------------
    public void LoadEffect()
    {
        // ボス出現エフェクト
        m_BossEnterEffectObj = GetRacePhase().CreateFrontEffect("BossEnterEffect");
        // The boss enter effect is built up front and hidden. It gets its listener here instead of
        // through Add, so AllClear never destroys it and CreateEnterBossEffect only has to
        // reactivate and fill it.
        m_BossEnterEffectObj.SetActive(false);
        m_BossEnterEffectObj.GetComponent<BattleUIEffect>().SetEventLisenerObj(gameObject);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// 削除
    /// </summary>
    //--------------------------------------------------------------------------------
    public void AllClear()
    {
        // Entries may already be destroyed without having been removed, for example an
        // EventTotalOvertakeNumEffect replaced by CreateEventTotalOvertakeNumEffect. Unity's null
        // comparison is true for destroyed objects, so those entries are skipped.
        foreach (var effect in m_EffectList)
        {
            if (effect != null)
            {
                // Hidden first so the object disappears this frame even if the destroy itself is
                // deferred.
                effect.SetActive(false);
                NGUITools.Destroy(effect);
            }
        }
        // The list is emptied after the loop, because removing entries inside a foreach would
        // invalidate the enumerator.
        m_EffectList.Clear();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// エフェクト削除
    /// </summary>
    //--------------------------------------------------------------------------------
    public void Clear(GameObject effectObj)
    {
        // Null and already-destroyed objects are ignored, so callers such as ClearRaceRunGuage may
        // pass a field that was never set.
        if (effectObj == null)
        {
            return;
        }
        effectObj.SetActive(false);
        // Remove does nothing for objects never passed to Add, such as the run gauge, and those
        // objects are still destroyed below.
        m_EffectList.Remove(effectObj);
        NGUITools.Destroy(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// エフェクト追加
    /// </summary>
    //--------------------------------------------------------------------------------
    public void Add(GameObject effectObj)
    {
        // The object must carry a BattleUIEffect. Otherwise GetComponent returns null and the next
        // line throws after the object has already been listed.
        m_EffectList.Add(effectObj);
        effectObj.GetComponent<BattleUIEffect>().SetEventLisenerObj(gameObject);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ステージ開始エフェクト作成
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateStageStartEffect()
    {
        // ステージ開始エフェクト
        m_StageStartEffectObj = GetRacePhase().CreateFrontEffect("StageStartEffect");
        // The field keeps the object for PlayStageStartEffectEnterAnime and the tutorial play
        // methods. A second call overwrites the field while the earlier object stays in
        // m_EffectList.
        Add(m_StageStartEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ステージ開始エフェクト作成
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialStageStartEffect()
    {
        // ステージ開始エフェクト
        m_StageStartEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialStageStartEffect");
        // Shares m_StageStartEffectObj with CreateStageStartEffect, so the tutorial play methods
        // act on whichever of the two was made last.
        Add(m_StageStartEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルの継続ステージ開始時の演出
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayContinueTutorialStageStartEnterAnime()
    {
        // チュートリアル用アニメを再生
        m_StageStartEffectObj.animation.Stop();
        // Stop leaves no clip playing, so PlayQueued starts this clip at once instead of waiting
        // for running clips to finish. Every clip switch in this class uses the same Stop then
        // PlayQueued pair.
        m_StageStartEffectObj.animation.PlayQueued("tutorial_stage_start_enter_until_stage_area");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルのステージ開始の次へボタン出現時の演出
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialStageStartNextButtonEnterAnime()
    {
        // Needs m_StageStartEffectObj from one of the create methods and a legacy Animation
        // component on it; there is no null check.
        m_StageStartEffectObj.animation.Stop();
        m_StageStartEffectObj.animation.PlayQueued("tutorial_stage_start_next_button_enter");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ステージ開始エフェクト準備アニメーション開始
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayStageStartEffectEnterAnime()
    {
        // Goes through the StageStartEffect component rather than an Animation clip, so
        // m_StageStartEffectObj must carry that component.
        m_StageStartEffectObj.GetComponent<StageStartEffect>().PlayEnterAnime();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// バトル開始エフェクト作成
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateBattleStartEffect()
    {
        // バトル開始エフェクト
        m_BattleStartEffectObj = GetRacePhase().CreateFrontEffect("BattleStartEffect");
        // Kept so PlayBattleStartEffectEnterAnime can play its fade-in clip on it.
        Add(m_BattleStartEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// バトル開始エフェクト準備アニメーション開始
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayBattleStartEffectEnterAnime()
    {
        m_BattleStartEffectObj.animation.Stop();
        m_BattleStartEffectObj.animation.PlayQueued("battle_start_fade_in");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルのバトル開始エフェクト作成
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialBattleStartEffect()
    {
        // バトル開始エフェクト
        m_BattleStartEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialBattleStartEffect");
        // Tutorial variant that shares m_BattleStartEffectObj, so PlayBattleStartEffectEnterAnime
        // plays its clip on whichever object was made last.
        Add(m_BattleStartEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// バトル報酬情報が出た時の演出
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialBattleStartBattleBonusInfoEnterAnime()
    {
        
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// 次へボタン出現時の演出
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialBattleStartNextButtonEnterAnime()
    {
        
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// アシスト選択エフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateAssistNumSelectEffect()
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("AssistNumSelectEffect");
        // Not kept in a field, so this effect can only be removed through Clear on the object an
        // event hands back, or by AllClear.
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// エースレーサー選択エフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateAceRacerSelectEffect()
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("AceSelectEffect");
        Add(effectObj);
        // Besides creating the effect, this puts the player status panel into ace selection mode.
        GetRacePhase().PlayerStatusInfo.SetAceSelectMode();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// アシストレーサー選択エフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateAssistRacerSelectEffect(int num)
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("AssistSelectEffect");
        // num is set on the RacerSelectEffect before Add, so the prefab must carry both a
        // RacerSelectEffect and a BattleUIEffect.
        effectObj.GetComponent<RacerSelectEffect>().SetNum(num);
        Add(effectObj);
        GetRacePhase().PlayerStatusInfo.SetAssistSelectMode();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルメッセージウィンドウ作成
    /// </summary>
    //--------------------------------------------------------------------------------
    public GameObject CreateTalkMessageWindow()
    {
        GameObject tutoObj = GetRacePhase().CreateFrontEffect("TalkMessageWindow");
        Add(tutoObj);
        // Returned so the caller can drive the window; it is also tracked, so AllClear removes it
        // too.
        return tutoObj;
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// クリティカル時のエフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateCriticalAttackEffect()
    {
        m_CriticalEffectObj = GetRacePhase().CreateFrontEffect("CriticalAttackEffect");
        // Kept so ExitCriticalAttackEffect can play the exit clip. A newer call, including one
        // made through OnCreateCriticalAttackEffect, replaces the field and leaves the older
        // effect only in m_EffectList.
        Add(m_CriticalEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// クリティカル時のエフェクト削除
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitCriticalAttackEffect()
    {
        // Does nothing when no critical effect was made or it has been destroyed; the field is
        // never reset.
        if (m_CriticalEffectObj != null)
        {
            m_CriticalEffectObj.animation.Stop();
            m_CriticalEffectObj.animation.PlayQueued("critical_attack_exit");
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// スキル発動時のエフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateSkillEffect(int idx)
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("SkillEffect");
        // idx selects the player card whose large texture is used; that same texture is attached
        // to both the character sprite and its overlay.
        var tex = GetRacePhase().TextureCache.GetPlayerLargeCardTexture(idx);
        AssetImage.attach(effectObj.GetComponent<SkillEffect>().m_CharaSpriteObj, tex);
        AssetImage.attach(effectObj.GetComponent<SkillEffect>().m_CharaOverlaySpriteObj, tex);
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// スキル紹介エフェクト
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateSkillDescriptEffect(int idx)
    {
        // idx indexes PlayerData.g_CharaData directly, so it must be in range. The skill name,
        // description and effect type all come from that character's assist skill data.
        RacePlayerCharacterData charaData = GetRaceManager().PlayerData.g_CharaData[idx];
        m_SkillDescriptEffectObj = GetRacePhase().CreateFrontEffect("SkillDescriptEffect");
        m_SkillDescriptEffectObj.GetComponent<SkillDescriptEffect>().SetText(charaData.g_AssistSkillData.g_Name, charaData.g_AssistSkillData.g_Descript);
        // OnPlaySkillEffectSE later reads EffectType from a SkillDescriptEffect to choose which
        // sound to play.
        m_SkillDescriptEffectObj.GetComponent<SkillDescriptEffect>().SetAssistSkillType(charaData.g_AssistSkillData.g_SkillEffectType);
        Add(m_SkillDescriptEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// スキル解説エフェクトの終了
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitSkillDescriptEffect()
    {
        // Like the critical exit, this is skipped when the object is null or destroyed; the field
        // is not reset.
        if (m_SkillDescriptEffectObj != null)
        {
            m_SkillDescriptEffectObj.animation.Stop();
            m_SkillDescriptEffectObj.animation.PlayQueued("skill_descript_exit");
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// I[擦{XGK[h[̍쐬
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateRacerRunGuage()
    {
        // The gauge is not passed to Add, so AllClear leaves it; only ClearRaceRunGuage removes
        // it.
        m_RacerRunGuageObj = GetRacePhase().CreateFrontEffect("RacerRunGuage");
        // Parenting to the player leader and zeroing the local position puts the gauge on the
        // leader. Moving it to the front effect panel then keeps that world position, because
        // assigning Transform.parent preserves world placement.
        m_RacerRunGuageObj.transform.parent = GetRacePhase().BattleRacer.PlayerRacerLeader.transform;
        m_RacerRunGuageObj.transform.localPosition = Vector3.zero;

        // ʏƃe؂GtFNg̈ʒusƂ悤ɂÖOu
        m_RacerRunGuageObj.transform.parent = GetRacePhase().m_FrontEffectPanel.transform;
        // Offset from the leader's spot in panel space, with z flattened: a leader at (100, -50,
        // 5) gives a gauge at (120, 30, 0).
        Vector3 pos = m_RacerRunGuageObj.transform.localPosition;
        pos.x += 20;
        pos.y += 80;
        pos.z = 0;
        m_RacerRunGuageObj.transform.localPosition = pos;
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GbWJ[̍폜
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ClearRaceRunGuage()
    {
        // Clear tolerates a gauge that was never created or is already destroyed; the field itself
        // is left pointing at the old object.
        Clear(m_RacerRunGuageObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GbWJ[̐ݒ
    /// </summary>
    //--------------------------------------------------------------------------------
    public void SetRacerRunGuageNum(float val)
    {
        // Rounds up to a whole number of gauge segments. With val 2.3, num starts at 2 and 2.3 > 2
        // bumps it to 3, while val 3.0 stays 3. For negatives the cast truncates toward zero,
        // which is already the ceiling: -1.5 gives -1.
        int num = (int)val;
        if (val > num)
        {
            num++;
        }
        m_RacerRunGuageObj.GetComponent<RacerRunGuage>().SetGuageNum(num);
        // The current value is reset to 0 and the unrounded val becomes the maximum, so val 2.3
        // yields three segments with a maximum of 2.3.
        m_RacerRunGuageObj.GetComponent<RacerRunGuage>().SetValue(0);              // ̏Zbg
        m_RacerRunGuageObj.GetComponent<RacerRunGuage>().SetMaxValue(val);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GbWJ[
    /// </summary>
    //--------------------------------------------------------------------------------
    public void UpRacerRunGuage()
    {
        // Needs CreateRacerRunGuage first, and must not be called after ClearRaceRunGuage has
        // destroyed the gauge.
        m_RacerRunGuageObj.GetComponent<RacerRunGuage>().SetState(RacerRunGuage.STATE.UP);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GbWJ[
    /// </summary>
    //--------------------------------------------------------------------------------
    public void DownRacerRunGuage()
    {
        // Same precondition as UpRacerRunGuage; only the state passed to the gauge differs.
        m_RacerRunGuageObj.GetComponent<RacerRunGuage>().SetState(RacerRunGuage.STATE.DOWN);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// G[XAXebZbgʂ̉
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateAceRacerGuageChargeEffect(int idx)
    {
        // The marker's local position, not its world position, is copied into the new effect's
        // local position.
        CreateRacerGuageChargeEffect(GetRacePhase().PlayerStatusInfo.m_AceRacerEffectSetPos.transform.localPosition, idx);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// AVXg[XAXebZbgʂ̉
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateAssistRacerGuageChargeEffect(int idx)
    {
        // Same as the ace variant but uses the assist marker on the status panel.
        CreateRacerGuageChargeEffect(GetRacePhase().PlayerStatusInfo.m_AssistRacerEffectSetPos.transform.localPosition, idx);
    }
    void CreateRacerGuageChargeEffect(Vector3 pos, int idx)
    {
        // The prefab needs a RacerGuageChargeEffect for Init(idx) and for the sprite. idx also
        // selects the large card texture.
        GameObject effectObj = GetRacePhase().CreateFrontEffect("RacerGuageChage");
        effectObj.transform.localPosition = pos;
        effectObj.GetComponent<RacerGuageChargeEffect>().Init(idx);
        AssetImage.attach(effectObj.GetComponent<RacerGuageChargeEffect>().m_CharaSpriteObj, GetRacePhase().TextureCache.GetPlayerLargeCardTexture(idx));
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[gAVXg[XAXebZbgʂ̉
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialAssistRacerGuageChargeEffect(int idx)
    {
        // Tutorial variant that places the effect at the assist marker.
        CreateTutorialRacerGuageChargeEffect(GetRacePhase().PlayerStatusInfo.m_AssistRacerEffectSetPos.transform.localPosition, idx);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[gAVXg[XAXebZbgʂ̉
    /// </summary>
    //--------------------------------------------------------------------------------
    void CreateTutorialRacerGuageChargeEffect(Vector3 pos, int idx)
    {
        // Overwrites m_TutorialEffectObj, so PlayTutorialRacerGuageChargeEffectWhiteOverlay and
        // ClearTutorialEffect act on this object until another tutorial effect replaces it.
        m_TutorialEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialRacerGuageChage");
        m_TutorialEffectObj.transform.localPosition = pos;
        m_TutorialEffectObj.GetComponent<RacerGuageChargeEffect>().Init(idx);
        AssetImage.attach(m_TutorialEffectObj.GetComponent<RacerGuageChargeEffect>().m_CharaSpriteObj, GetRacePhase().TextureCache.GetPlayerLargeCardTexture(idx));
        Add(m_TutorialEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[ggAVXg[XAXebZbgʂReCEFCg
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialRacerGuageChargeEffectWhiteOverlay()
    {
        if (m_TutorialEffectObj != null)
        {
            // The object must also carry a TutorialRacerGuageChargeEffect. If the battle start
            // card or an overlay has since replaced m_TutorialEffectObj, GetComponent returns
            // null.
            m_TutorialEffectObj.GetComponent<TutorialRacerGuageChargeEffect>().StartWhiteOverlay();
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ߈ꏊ֑ĂȂ\̂߁AObՓ˂̗run乭Ɣɂ
    /// qʉύXɏxX܂߂̉摜Ώ
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateRacerGuageChargeLightEffect(int stamina, bool isAce)
    {
        // Builds a prefab name from three parts: an ace or assist prefix, the map type of the
        // current battle, and the stamina. An ace on a HILL map with stamina 3 gives
        // GuageChargeAceHill_3.
        string effectName = "GuageCharge";
        if (isAce)
        {
            effectName = effectName + "Ace";
        }
        else
        {
            effectName = effectName + "Assist";
        }
        // BattleNum indexes g_StageMapType. Map types other than FLAT and HILL add nothing, so an
        // assist with stamina 2 asks for GuageChargeAssist2.
        switch (GetRaceManager().StageMapData.g_StageMapType[GetRaceManager().BattleNum])
        {
            case RaceStageMapData.STAGE_MAP_TYPE.FLAT:
                effectName = effectName + "Flat_";
                break;
            case RaceStageMapData.STAGE_MAP_TYPE.HILL:
                effectName = effectName + "Hill_";
                break;
        }
        // OтˎΕB0ɂƄ[v͍H
        if (stamina <= 0)
        {
            // Stamina of zero or below is raised to 1, so the smallest suffix is 1: an ace with
            // stamina -4 on FLAT becomes GuageChargeAceFlat_1.
            stamina = 1;
        }
        effectName = effectName + stamina;
        // Large stamina values are not capped, so a prefab with the built name must exist for
        // every stamina that reaches this point.
        GameObject effectObj = GetRacePhase().CreateFrontEffect(effectName);
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ԒǂR\̕\
    /// </summary>
    //--------------------------------------------------------------------------------
    public void EnterOvertakeRaceRankingEffect(bool isPlayerAttack)
    {
        // Any earlier ranking object is destroyed first so that only one counter exists. The new
        // one is not passed to Add, so it gets no listener here and AllClear never removes it.
        ClearOvertakeRaceRankingEffect();
        m_OvertakeRankEffectObj = GetRacePhase().CreateFrontEffect("RaceRankingEffect");
        m_OvertakeRankEffectObj.GetComponent<RaceRankingEffect>().Enter(isPlayerAttack);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ̍XV()
    /// A^bN𕹊sPȏ㗣Ă邩ǂ̔菈ŁA̍XV܂
    /// </summary>
    //--------------------------------------------------------------------------------
    public void UpdateOvertakeRaceRanking()
    {
        if (m_OvertakeRankEffectObj != null)
        {
            // Skipped when the field is null or destroyed; otherwise the field must hold a
            // RaceRankingEffect.
            m_OvertakeRankEffectObj.GetComponent<RaceRankingEffect>().UpdateRank();
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԓǂ̏ꍇ̎폜
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitOvertakeRaceRankingEffect(bool isPlayerAttack)
    {
        if (m_OvertakeRankEffectObj != null)
        {
            // isPlayerAttack is passed to Exit just as Enter received it when the effect was
            // created.
            m_OvertakeRankEffectObj.GetComponent<RaceRankingEffect>().Exit(isPlayerAttack);
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԓǂ̏ꍇAϏ
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ClearOvertakeRaceRankingEffect()
    {
        if (m_OvertakeRankEffectObj != null)
        {
            // The field is left set. An EventTotalOvertakeNumEffect destroyed here also stays in
            // m_EffectList, where AllClear's null check skips it.
            NGUITools.Destroy(m_OvertakeRankEffectObj);
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ofgvxygیŒǂR̃CxgVbINGt\
    /// </summary>
    //--------------------------------------------------------------------------------
    public void EnterEventOvertakeRaceRankingEffect()
    {
        // Replaces whichever ranking object exists with one on the back effect layer; like the
        // plain ranking effect, it is not added to m_EffectList.
        if (m_OvertakeRankEffectObj != null)
        {
            // @AX^[g̃p[eBWbgɂȂ΂PJOAj
            NGUITools.Destroy(m_OvertakeRankEffectObj);
        }
        m_OvertakeRankEffectObj = GetRacePhase().CreateBackEffect("EventOvertakeNumEffect");
        m_OvertakeRankEffectObj.GetComponent<EventOvertakeNumEffect>().Enter();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ofgvғǂR̃CxgVbINGtUI̍XV
    /// </summary>
    //--------------------------------------------------------------------------------
    public void UpdateEventOvertakeRaceRanking()
    {
        if (m_OvertakeRankEffectObj != null)
        {
            // Works only while the field holds the EventOvertakeNumEffect from
            // EnterEventOvertakeRaceRankingEffect.
            m_OvertakeRankEffectObj.GetComponent<EventOvertakeNumEffect>().UpdateRank();
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ofgvғǂR̃CxgVbINGtUI̎폜
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitEventOvertakeRaceRanking()
    {
        if (m_OvertakeRankEffectObj != null)
        {
            // Plays the counter's exit; the object itself is not destroyed here.
            m_OvertakeRankEffectObj.GetComponent<EventOvertakeNumEffect>().Exit();
        }
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// \Ԃǂ̃GtJE^[
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateEventTotalOvertakeNumEffect()
    {
        // Replaces the current ranking object. Unlike the other two kinds, this one goes through
        // Add, so it gets this GameObject as its listener and is removed by AllClear.
        if (m_OvertakeRankEffectObj != null)
        {
            // PVŃ^[Wb^ꍇ͍폜
            NGUITools.Destroy(m_OvertakeRankEffectObj);
        }
        m_OvertakeRankEffectObj = GetRacePhase().CreateFrontEffect("EventTotalOvertakeNumEffect");
        Add(m_OvertakeRankEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// yJ[hERGȂǁzڕW̎
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateGetCardLightEffect(Vector3 startPos)
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("GetCardLightEffect");
        // Move receives startPos; OnCheckGetRareCard passes the player leader's local position.
        effectObj.GetComponent<GetCardLightEffect>().Move(startPos);
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ವGtN̍쐬
    /// </summary>
    //--------------------------------------------------------------------------------
    public GameObject CreateStatusUpEffect(GameObject targetObj, float value, float prevValue)
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("AtkParamUpEffect");
        // value and prevValue are both handed to ParameterUpEffect before the object is placed.
        effectObj.GetComponent<ParameterUpEffect>().SetParameter(value, prevValue);
        // Parenting to the target with zeroed local position and rotation puts the effect on the
        // target. The reparenting to m_UIFrontEffectPanel below keeps that world placement.
        effectObj.transform.parent = targetObj.transform;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;

        // ʏƃe؂GtFNg̈ʒusƂ悤ɂÖOu
        effectObj.transform.parent = GetRacePhase().m_UIFrontEffectPanel.transform;
        Vector3 pos = effectObj.transform.localPosition;
        // Raised 60 units above the target in panel space, with z flattened: a target at (40, 10,
        // -3) ends at (40, 70, 0). Rotation and scale are then reset, because reparenting keeps
        // the world values carried over from the target.
        pos.y += 60;
        pos.z = 0;
        effectObj.transform.localPosition = pos;
        effectObj.transform.localRotation = Quaternion.identity;
        effectObj.transform.localScale = Vector3.one;
        Add(effectObj);
        // Returned to the caller and also tracked, so AllClear removes it as well.
        return effectObj;
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ಼Ԃ̍쐬
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateStatusUpBrinkEffect(GameObject targetObj)
    {
        // Uses the same placement as CreateStatusUpEffect but without the upward offset. Scale is
        // set while still under the target, so after reparenting the effect keeps the target's
        // world scale.
        GameObject effectObj = GetRacePhase().CreateFrontEffect("AtkParamUpBrinkEffect");
        effectObj.transform.parent = targetObj.transform;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;
        effectObj.transform.localScale = Vector3.one;
        effectObj.transform.parent = GetRacePhase().m_UIFrontEffectPanel.transform;
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԍʕ[EBhE
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitOvertakeBattleMessageWindow()
    {
        // m_OvertakeBattleMessageWindowObj must already have been set by
        // CreateOvertakeBattleMessageWindow.
        m_OvertakeBattleMessageWindowObj.animation.Stop();
        m_OvertakeBattleMessageWindowObj.animation.PlayQueued("overtake_battle_message_window_exit");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ʕ[EBhE
    /// </summary>
    //--------------------------------------------------------------------------------
    public void ExitBossBattleMessageWindow()
    {
        // This drives m_BossBattleScreenObj, made by CreateBossBattleMessageWindow, not the window
        // made by CreateBossMessageWindow.
        m_BossBattleScreenObj.animation.Stop();
        m_BossBattleScreenObj.animation.PlayQueued("boss_battle_message_exit");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// vC[XiL
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreatePlayerRacerExclamation(GameObject playerObj)
    {
        // Placed on playerObj by the parent-then-reparent pattern. Rotation is reset again after
        // the move because reparenting keeps world rotation.
        GameObject effectObj = GetRacePhase().CreateFrontEffect("PlayerRacerExclamation");
        effectObj.transform.parent = playerObj.transform;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localRotation = Quaternion.identity;
        effectObj.transform.localScale = Vector3.one;
        effectObj.transform.parent = GetRacePhase().m_UIFrontEffectPanel.transform;
        effectObj.transform.localRotation = Quaternion.identity;
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// {oꉉo
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateEnterBossEffect()
    {
        // ʏ̃{ʏoGtFNgǉ
        m_BossEnterEffectObj.SetActive(true);
        // Requires LoadEffect to have run. Init runs on the reused object before the message, name
        // and images are filled from the race manager's BossData.
        m_BossEnterEffectObj.GetComponent<BossEnterEffect>().Init();
        m_BossEnterEffectObj.GetComponent<BossEnterEffect>().SetMessage(GetRaceManager().BossData.GetAppearMessage());
        m_BossEnterEffectObj.GetComponent<BossEnterEffect>().SetName(GetRaceManager().BossData.g_Name);
        // The name image and the icon image are both boss textures, looked up by the file names in
        // BossData.
        AssetImage.attach(m_BossEnterEffectObj.GetComponent<BossEnterEffect>().m_NameSpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_NameFileName));
        AssetImage.attach(m_BossEnterEffectObj.GetComponent<BossEnterEffect>().m_IconSpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_IconFileName));
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[gꉉo
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialEnterBossEffect()
    {
        // `[g{ʏoGtFNg
        m_TutorialBossEnterEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialBossEnterEffect");
        // Unlike the regular boss entrance, the tutorial one is created fresh on each call,
        // tracked through Add, and gets no SetName call.
        m_TutorialBossEnterEffectObj.GetComponent<TutorialBossEnterEffect>().SetMessage(GetRaceManager().BossData.GetAppearMessage());
        AssetImage.attach(m_TutorialBossEnterEffectObj.GetComponent<TutorialBossEnterEffect>().m_NameSpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_NameFileName));
        AssetImage.attach(m_TutorialBossEnterEffectObj.GetComponent<TutorialBossEnterEffect>().m_IconSpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_IconFileName));
        Add(m_TutorialBossEnterEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルのボス登場演出を終わらせる演出再生
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialBossEnterEffectExitAnime()
    {
        // OAj
        m_TutorialBossEnterEffectObj.animation.Stop();
        // Needs CreateTutorialEnterBossEffect to have run first.
        m_TutorialBossEnterEffectObj.animation.PlayQueued("boss_enter_out");
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ボス戦メッセージウィンドウ
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateBossMessageWindow()
    {
        // Shows the boss icon, name and lose message. The object is also stored so
        // OnPlayExitAnimeBossMessageWindow can play its exit animation.
        GameObject effectObj = GetRacePhase().CreateFrontEffect("BossMessageWindow");
        AssetImage.attach(effectObj.GetComponent<BossMessageWindow>().m_SpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_IconFileName));
        effectObj.GetComponent<BossMessageWindow>().SetMessage(GetRaceManager().BossData.GetLoseMessage());
        effectObj.GetComponent<BossMessageWindow>().SetName(GetRaceManager().BossData.g_Name);
        Add(effectObj);
        m_BossMessageWindowObj = effectObj;
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Nbg̉gĂ
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateBossBattleResultLoseEffect(bool isWin)
    {
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԍʕ[EBhEcp
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateOvertakeBattleMessageWindow()
    {
        m_OvertakeBattleMessageWindowObj = GetRacePhase().CreateFrontEffect("OvertakeBattleMessageWindow");
		// g_AlignmentSeq[0], the first entry of the player's alignment order, selects the small
		// card texture, so that sequence must not be empty.
		OvertakeBattleMessageWindow psc = m_OvertakeBattleMessageWindowObj.GetComponent<OvertakeBattleMessageWindow>();
		AssetImage.attach(psc.m_PlayerSpriteObj, GetRacePhase().TextureCache.GetPlayerSmallCardTexture(GetRaceManager().PlayerData.g_AlignmentSeq[0]));
        Add(m_OvertakeBattleMessageWindowObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ʕ[EBhEcp
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateBossBattleMessageWindow()
    {
        m_BossBattleScreenObj = GetRacePhase().CreateFrontEffect("BossBattleMessageWindow");
        BossBattleMessageWindow effectCmp = m_BossBattleScreenObj.GetComponent<BossBattleMessageWindow>();
		AssetImage.attach(effectCmp.m_PlayerSpriteObj, GetRacePhase().TextureCache.GetPlayerSmallCardTexture(GetRaceManager().PlayerData.g_AlignmentSeq[0]));
        // The same first alignment entry indexes g_CharaData to get the character id and name
        // shown on the player side.
        effectCmp.SetPlayerCharaId(GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AlignmentSeq[0]].g_CharaId, GetRaceManager().PlayerData.g_CharaData[GetRaceManager().PlayerData.g_AlignmentSeq[0]].g_Name);
        AssetImage.attach(effectCmp.m_BossSpriteObj, GetRacePhase().TextureCache.GetBossTexture(GetRaceManager().BossData.g_IconFileName));
        effectCmp.SetBossCharaId(0, GetRaceManager().BossData.g_Name);
        Add(m_BossBattleScreenObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ogʉo
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateBattleResultEffect(bool isKnockOutBoss)
    {
        GameObject effectObj = GetRacePhase().CreateFrontEffect("BattleResultEffect");
        // IsKnockOutBoss is set on the component before the effect is tracked; this object is not
        // stored in a field.
        effectObj.GetComponent<BattleResultEffect>().IsKnockOutBoss = isKnockOutBoss;
        Add(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[geout
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialBattleResultEffect(bool isKnockOutBoss)
    {
        m_BattleResultEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialBattleResultEffect");
        // Stored so PlayTutorialBattleResultNextButtonEnterAnime can reach it. The tutorial prefab
        // must carry both a BattleResultEffect and a TutorialBattleResultEffect.
        m_BattleResultEffectObj.GetComponent<BattleResultEffect>().IsKnockOutBoss = isKnockOutBoss;
        Add(m_BattleResultEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[ggoʂ̎̃{^o
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialBattleResultNextButtonEnterAnime()
    {
        m_BattleResultEffectObj.GetComponent<TutorialBattleResultEffect>().PlayEnterNextButtonAnime();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Xe[WNAo
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateStageResultEffect()
    {
        // Stored so OnEndEnterAnimeStageClearEffect can show the next button on it; the tutorial
        // variant below overwrites the same field.
        m_StageResultEffectObj = GetRacePhase().CreateFrontEffect("StageResultEffect");
        Add(m_StageResultEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Xe[WNAԃ`[gĂۂ̉^[gX|
    /// </summary>
    //--------------------------------------------------------------------------------
    public void CreateTutorialStageResultEffect()
    {
        // Tutorial prefab that takes over m_StageResultEffectObj, so the stage clear handler acts
        // on this object.
        m_StageResultEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialStageResultEffect");
        Add(m_StageResultEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// `[ggXe[WNoʂ̉^[Ăȁ^[gX|
    /// </summary>
    //--------------------------------------------------------------------------------
    public void PlayTutorialStageResultNextButtonEnterAnime()
    {
    }
    //--------------------------------------------------------------------------------
    // マネージャ取得
    //--------------------------------------------------------------------------------
    RaceManager GetRaceManager()
    {
        // The as cast yields null when the current manager is not a RaceManager, and every caller
        // dereferences the result immediately, so these methods only work during a race.
        return (SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager);
    }
    RacePhase GetRacePhase()
    {
        // Finds the phase object by name and fetches its RacePhase on every call. Nothing is
        // cached, so methods that call this several times repeat the lookup each time.
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>();
    }
    public void ClearTutorialEffect()
    {
        // Clears only the object currently held in m_TutorialEffectObj and nulls the field;
        // tutorial effects it overwrote earlier stay tracked until AllClear.
        if (m_TutorialEffectObj != null)
        {
            Clear(m_TutorialEffectObj);
            m_TutorialEffectObj = null;
        }
    }

    public void CreateBattleStartCard()
    {
        m_TutorialEffectObj = GetRacePhase().CreateFrontTutorialEffect("TutorialBattleStartCard");
        TutorialBattleStartCardEffect effect = m_TutorialEffectObj.GetComponent<TutorialBattleStartCardEffect>();
        // Fills six racer slots with small card textures 0 to 5 in order, so m_RacerSpriteObj
        // needs at least six entries.
        for (int i = 0; i < 6; ++i)
        {
            AssetImage.attach(effect.m_RacerSpriteObj[i], GetRacePhase().TextureCache.GetPlayerSmallCardTexture(i));
        }
        Add(m_TutorialEffectObj);
    }

    public void CreateEnemyAttackRankGuageOverlay()
    {
        // Overwrites m_TutorialEffectObj, so ClearTutorialEffect then removes this overlay.
        m_TutorialEffectObj = GetRacePhase().CreateFrontTutorialEffect("EnemyAttackRankGuageOverlay");
        Add(m_TutorialEffectObj);
    }

    public void CreateAceAttackRankGuageOverlay()
    {
        // Same as the enemy overlay but uses the ace prefab; it also takes over
        // m_TutorialEffectObj.
        m_TutorialEffectObj = GetRacePhase().CreateFrontTutorialEffect("AceAttackRankGuageOverlay");
        Add(m_TutorialEffectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// エフェクトEnd
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnClearEffect(GameObject effectObj)
    {
        // The Animation check lets this handler remove effects without a legacy Animation
        // component. Clear then hides, untracks and destroys the object, and several end handlers
        // below delegate to this one.
        if (effectObj.animation != null)
        {
            effectObj.animation.Stop();
        }
        Clear(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// ステージ開始エフェクトEnd
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeStageStartEffect(GameObject effectObj)
    {
        // GtFNgĂ΍폜
        effectObj.animation.Stop();
        // Unlike OnClearEffect, this assumes an Animation component. The effect is removed before
        // the race phase moves to STAGE_START_EFFECT_END.
        Clear(effectObj);
        GetRacePhase().ChangeState(RacePhase.STATE.STAGE_START_EFFECT_END);

    }


    //--------------------------------------------------------------------------------
    /// <summary>
    /// 削除
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnClearRacer()
    {
        // Takes no effect argument and clears every racer through BattleRacer.AllClear.
        GetRacePhase().BattleRacer.AllClear();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GGNAaAob`JnJn
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeEnemyAttackEffect(GameObject effectObj)
    {
        // The effect is stopped but not cleared, so it stays on screen and in m_EffectList while
        // the enemy attack runs.
        effectObj.animation.Stop();
        GetRacePhase().BeginEnemyAttack();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// GGNAaAogRCvob`JnJn
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeEnemyAttackStrongEffect(GameObject effectObj)
    {
        // [v
        effectObj.animation.Stop();
        // After the intro clip ends, the looping clip is queued and the enemy attack begins with
        // the effect still shown.
        effectObj.animation.PlayQueued("enemy_attack_start_strong_roop");
        GetRacePhase().BeginEnemyAttack();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// vC[GNAaAob`JnJn
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimePlayerAttackEffect(GameObject effectObj)
    {
        // This effect is removed before the player attack begins, whereas the enemy attack
        // handlers keep theirs.
        Clear(effectObj);
        GetRacePhase().BeginPlayerAttack();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// AVXgðIŒAoExit
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeAssistNumSelectEffectExit(GameObject effectObj)
    {
        // The chosen assist count is read from AssistNumSelectUI and passed to the battle manager
        // before Clear destroys the object; swapping the two steps would read from a removed
        // object.
        GetRacePhase().BattleManager.EndAssistNumSelect(effectObj.GetComponent<AssistNumSelectUI>().AssistNum);
        Clear(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԍxāo[gRCIuWFNg̏I
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAceRacerSelectEffect(GameObject effectObj)
    {
        // Only removes the effect; the status panel mode set by CreateAceRacerSelectEffect is left
        // unchanged here.
        Clear(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// vC[xJnoECuWFNg̏I
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimePlayerAttackStartEffect(GameObject effectObj)
    {
        // Removes the effect, then tells the battle manager that the attack start effect has
        // ended.
        Clear(effectObj);
        GetRacePhase().BattleManager.EndAttackStartEffect();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// RecOTNG[gACOɂ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnRankUp(GameObject effectObj)
    {
        // Raises the player's rank by one step each time this event fires; the signalling effect
        // is left alone.
        GetRacePhase().PlayerRankingUp(1);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// EIJEgʏIӏŎ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndChangeRankAnime(GameObject effectObj)
    {
        // Uses the same removal as OnClearEffect, including the Animation check.
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Ԍʂ̍XŁAJEgXg[gĂ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnPlayOvertakeCutOut(GameObject effectObj)
    {
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// {X̏\͒ጸZbŤǂNG̐G
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnCreateCriticalAttackEffect()
    {
        // Takes no effect argument and builds a new critical effect, replacing
        // m_CriticalEffectObj.
        CreateCriticalAttackEffect();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// AoJڕWAooԂ͂ɍX̂ŕςKvʐ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnGetCard(GameObject effectObj)
    {
        // Adds one card to the race phase's count on each event; the effect stays until
        // OnEndAnimeGetCard or AllClear removes it.
        GetRacePhase().AddGetCardNum(1);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// JڕWăGtEFNg何Ă
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeGetCard(GameObject effectObj)
    {
        // The battle manager is told that the card effect has ended before the effect is removed.
        GetRacePhase().BattleManager.EndGetCardEffect();
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// KXtEFNg̏I
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndSkillEffect(GameObject effectObj)
    {
        GetRacePhase().BattleManager.EndSkillEffect();
        // The battle manager is notified first; the object is then hidden and passed to
        // OnClearEffect, which stops its animation and destroys it.
        effectObj.SetActive(false);
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// A[ggPo
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeBattleResult(GameObject effectObj)
    {
        // BattleNum is treated as zero-based. With BattleNumMax 3, BattleNum 2 gives 3 >= 3 and
        // moves to BATTLE_RESULT_END, while BattleNum 1 gives 2 < 3 and only removes the effect.
        if (GetRaceManager().BattleNum + 1 >= GetRaceManager().BattleNumMax)
        {
            GetRacePhase().ChangeState(RacePhase.STATE.BATTLE_RESULT_END);
        }
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// oEGurۂ̏
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndAnimeBossEnterEffect(GameObject effectObj)
    {
        // The reused boss enter effect is neither hidden nor destroyed here; only the entering
        // boss group is told to exit.
        GetRacePhase().BattleRacer.ExitEnterBossGroup();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// [EBhEoĂoECuWFNgðŒ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnPlayExitAnimeBossMessageWindow(GameObject effectObj)
    {
        // The exit animation is played on the window stored by CreateBossMessageWindow, while the
        // object that raised the event is the one removed.
        m_BossMessageWindowObj.GetComponent<BossMessageWindow>().PlayExitAnime();
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// J^bńḠ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnCheckGetRareCard(GameObject effectObj)
    {
        // A rare card effect is added only when the battle judges that one was obtained. The card
        // light effect is created either way, starting from the player leader's local position.
        if (GetRacePhase().BattleRace.JudgeGetRareCard())
        {
            Add(GetRacePhase().CreateFrontEffect("GetRareCardEffect"));
        }
        // yJ[hȎǂ玝Ă܂Łz
        Vector3 pos = GetRacePhase().BattleRacer.PlayerRacerLeader.transform.localPosition;
        CreateGetCardLightEffect(pos);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// [EBhEoECuWFNgðجޏI
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndExitAnimeBossMessageWindow(GameObject effectObj)
    {
        // The race phase moves to BOSS_MESSAGE_END before the effect is removed.
        GetRacePhase().ChangeState(RacePhase.STATE.BOSS_MESSAGE_END);
        OnClearEffect(effectObj);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Xe[WNĂ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndEnterAnimeStageClearEffect(GameObject effectObj)
    {
        effectObj.animation.Stop();
        // The waiting clip is queued after the enter clip, and the next button is shown on
        // m_StageResultEffectObj, which must come from CreateStageResultEffect or its tutorial
        // variant.
        effectObj.animation.PlayQueued("stage_clear_wait");
        m_StageResultEffectObj.GetComponent<StageResultEffect>().EnterNextButton();
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// Xe[WQ[II[o[EGtECôɂ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnEndEnterAnimeStageGameOverEffect(GameObject effectObj)
    {
        effectObj.animation.Stop();
        // Holds the game over effect in its waiting clip and moves the race phase to
        // GAME_OVER_INIT; the effect is not removed.
        effectObj.animation.PlayQueued("stage_gameover_wait");
        GetRacePhase().ChangeState(RacePhase.STATE.GAME_OVER_INIT);
    }
    //--------------------------------------------------------------------------------
    /// <summary>
    /// [^R\Ԃǂ̌[ߓ
    /// </summary>
    //--------------------------------------------------------------------------------
    void OnSetEventTotalOvertakeNumBrinkEffect(GameObject effectObj)
    {
        GameObject brinkEffectObj = GetRacePhase().CreateFrontEffect("BrinkRankEffect");
        // The blink effect stays parented to the marker on the total counter, so it moves with the
        // counter, unlike the front effects above that are reparented back to a panel. It is still
        // tracked for AllClear.
        brinkEffectObj.transform.parent = effectObj.GetComponent<EventTotalOvertakeNumEffect>().m_BrinkEffectSetPos.transform;
        brinkEffectObj.transform.localPosition = Vector3.zero;
        Add(brinkEffectObj);
    }
    //--------------------------------------------------------------------------------
    // SE -> BSiDvlvgēvj
    //--------------------------------------------------------------------------------
    void OnPlayStageStartSE()
    {
        // Sunny weather plays the stage's own jingle, cast from StageStartJingleId to a sound id.
        // Rain and strong wind play fixed sounds, and any other weather type plays nothing.
        switch (GetRaceManager().BattleData.g_WeatherType)
        {
            case RaceBattleData.WEATHER_TYPE.SUNNY:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe((SoundDefine.SOUND_ID)GetRaceManager().StageStartJingleId);
                break;
            case RaceBattleData.WEATHER_TYPE.RAIN:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_35);
                break;
            case RaceBattleData.WEATHER_TYPE.STRONG_WIND:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_36);
                break;
        }
    }
    //--------------------------------------------------------------------------------
    void OnPlayBikeRunSE()
    {
        // Takes no arguments and plays one fixed sound, as do the attack start handlers that
        // follow.
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_41);
    }
    void OnPlayEnemyStrengthAttackStartSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_05);
    }
    void OnPlayPlayerAttackStartSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_11);
    }
    void OnPlaySkillEffectSE(GameObject effectObj)
    {
        // どれかよく分からないから二つ同じ
        switch (effectObj.GetComponent<SkillDescriptEffect>().EffectType)
        {
            // effectObj must carry a SkillDescriptEffect. ATTACK_DOWN and STAMINA_DOWN share
            // SE_15, and any type not listed falls through to SE_14.
            case MstSkillAssist.SKILL_EFFECT_TYPE.ATTACK_DOWN:
            case MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_DOWN:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_15);
                break;
            case MstSkillAssist.SKILL_EFFECT_TYPE.STAMINA_RECOVERY:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_16);
                break;
            case MstSkillAssist.SKILL_EFFECT_TYPE.CRITICAL_RATE_UP:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_18);
                break;
            default:
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_14);
                break;
        }
    }
    void OnPlayCutInEnterSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_12);
    }
    void OnPlayBossBattleWinSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_46);
    }
    void OnPlayBossBattleLoseSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_47);
    }
    void OnPlayResultStressSE()
    {
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_25);
    }
    void OnPlayBattleTopSE()
    {
        // 1Ԗڂ̕SEbăWO
        if (GetRaceManager().PlayerRanking == 1)
        {
            // Only a first-place player hears this; any other ranking stays silent.
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_22);
        }
    }
    void OnPlayStageTopClearSE()
    {
        // 1Ԗڂ̕SEbăWO
        if (GetRaceManager().PlayerRanking == 1)
        {
            // Same first-place rule as OnPlayBattleTopSE, but with the stage clear sound.
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_23);
        }
    }
    void OnPlayRaceClearSE()
    {
    }
    void OnPlayGameOverSE()
    {
        // Plays unconditionally, unlike the ranking-gated sounds above.
        SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_28);
    }
}
