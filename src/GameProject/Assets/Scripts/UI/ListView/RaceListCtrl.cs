/*
 * Builds the scrollable race list shown on the race screen, one item per UserRace, and fills the
 * event score panel. createList clears old items, creates an item for each race, and passes it the
 * race master row, the stage count and the sprint and climb battle counts from getBattleTypeNum.
 * It sorts the list and resets the scroll only after every item exists. setRaceInfo writes to the
 * score panel that Awake found.
 */
using System.Collections.Generic;
using UnityEngine;

/*********************
 レース画面の一覧コントローラー
*********************/
public class RaceListCtrl : ListView {
    public const string PREFAB_PATH = "Prefabs/Home/Ctrl/RaceListCtrl";
    public const string PREFAB_NAME = "RaceListCtrl";
    public const string S_PREFAB_PATH = "Prefabs/Home/Ctrl/RaceListSCtrl";
    public const string EVENT_PREFAB_PATH = "Prefabs/Home/Ctrl/RaceListEventCtrl";

    public const string RACE_INFO_BT_NAME = "bt_race_info";       // キー登録用のインフォボタン

    ///////////////////////////////////////////
    // メンバ定義

    private WidgetCollectionCtrl mRaceInfo;      // イベント情報(スコア)格納

    // ---------------------------------------
    // 初期化

    protected override void Awake() {
        // The base ListView setup runs before this class looks up its own child.
        base.Awake();
        // レース情報の取得
        var raceInfo = Util.findChildRecursion(gameObject.transform, "RaceInfo");
        if (raceInfo) {
            mRaceInfo = raceInfo.GetComponent<WidgetCollectionCtrl>();
        }
    }

    // ---------------------------------------
    // リスト生成

    public void createList(List<UserRace> userRaceList) {
        clearList();
        
        int count = 0;
        foreach (UserRace userRaceObj in userRaceList) {
            GameObject baseObj = createItem(this.baseItemObj);
            RaceSelectRaceItem raceItem = baseObj.GetComponent<RaceSelectRaceItem>();
            // The count is zero-padded to eight digits, so item 7 is named "RaceItem_00000007" and
            // names order by creation.
            raceItem.name = string.Format("{0}_{1:D8}", "RaceItem", count);

            // マスタデータを取得
            MstRace mstRaceObj = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(userRaceObj.race_id);
            List<MstRaceStage> mstRaceStageList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(userRaceObj.race_id);
            int sprintNum = 0;
            int climbNum = 0;
            this.getBattleTypeNum(userRaceObj.race_id, out sprintNum, out climbNum);
            // The stage list is fetched here and again inside getBattleTypeNum; only its count is
            // passed to the item.
            raceItem.update(mstRaceObj, userRaceObj, mstRaceStageList.Count, sprintNum, climbNum);
            ++count;
        }
        sortList();
        resetScrollPosition();
    }

    /// <summary>スプリント数とクライム数を取得</summary>
    /// <param name="race_id">取得したいレースのID</param>
    /// <param name="sprint_num">取得したスプリント数の返却先</param>
    /// <param name="climb_num">取得したクライム数の返却先</param>
    private void getBattleTypeNum(int race_id, out int sprint_num, out int climb_num) {
        // Counts battles across every stage of the race. SPRINT and GOAL_SPRINT count as sprint,
        // KOM and GOAL_KOM count as climb, and other types count as neither. For example, stages
        // with [SPRINT, KOM] and [GOAL_SPRINT] give sprint 2 and climb 1.
        List<MstRaceStage> mstRaceStageList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(race_id);
        int sprintNum = 0;
        int climbNum = 0;
        foreach (MstRaceStage mstRaceStage in mstRaceStageList) {
            List<MstRaceStageBattle> battleList = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll(race_id, mstRaceStage.stage_idx);
            foreach (MstRaceStageBattle raceStageBattle in battleList) {
                if (raceStageBattle.battle_type == MstRaceStageBattle.BATTLE_TYPE.SPRINT || raceStageBattle.battle_type == MstRaceStageBattle.BATTLE_TYPE.GOAL_SPRINT) {
                    ++sprintNum;
                }
                else if (raceStageBattle.battle_type == MstRaceStageBattle.BATTLE_TYPE.KOM || raceStageBattle.battle_type == MstRaceStageBattle.BATTLE_TYPE.GOAL_KOM) {
                    ++climbNum;
                }
            }
        }
        // Both outputs are assigned on every path, so a race with no stages returns 0 and 0.
        sprint_num = sprintNum;
        climb_num = climbNum;
    }

    // ---------------------------------------
    // イベント情報を表示

    public void setRaceInfo(int score, string next_reward_text) {
        // The score goes to label_score and the reward text to label_next_reward_text.
        this.mRaceInfo.setLabel("label_score", score);
        this.mRaceInfo.setLabel("label_next_reward_text", next_reward_text);
    }
}
