/*
 * Builds the row of battle markers for the current stage and updates them as the race goes on.
 * Init must run first: it creates one BattleLevelData per set position from a flat or hill prefab,
 * and sets the next-stage sprite. SetBattleStartEffectMode and StartBattleLevelData then read the
 * array that Init fills.
 */
using UnityEngine;

/// <summary>
/// 勝負演出番号群制御クラス
/// </summary>
public class BattleLevelUI : MonoBehaviour
{
    /// <summary>
    /// プレハブファイル名
    /// </summary>
    public const string PREFAB_NAME = "BattleLevelUI_";

	/// <summary>
    /// バトル番号平地
    /// </summary>
	private const string LEVEL_FLAT_PREFAB_NAME = "BattleLevelFlat_";

    /// <summary>
    /// バトル番号丘
    /// </summary>
    private const string LEVEL_HILL_PREFAB_NAME = "BattleLevelHill_";

    /// <summary>
    /// 演出番号設定ポジションオブジェクト群
    /// </summary>
    public GameObject[] m_BattleLevelDataSetPos;

    /// <summary>
    /// 次ステージ用スプライトオブジェクト
    /// </summary>
    public GameObject m_NextStageSprite;

    /// <summary>
    /// UI演出番号オブジェクト
    /// </summary>
    private GameObject m_StartBattleLevelDataObj;
    /// <summary>
    /// Filled by Init with one marker per entry of m_BattleLevelDataSetPos, in the same order.
    /// </summary>
    private GameObject[] m_BattleLevelDataObj;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        m_BattleLevelDataObj = new GameObject[m_BattleLevelDataSetPos.Length];

        // バトルレベルの数だけ生成
        for (int i = 0; i < m_BattleLevelDataSetPos.Length; i++)
        {
            // The prefab name is the type prefix plus the stage's battle level value, e.g. HILL
            // with level 3 gives "BattleLevelHill_3".
            GameObject battleLevelObj = null;

            // レベルUI情報から対応するフロントエフェクトを生成
            switch (GetRaceManager().StageMapData.g_StageMapType[i])
            {
            case RaceStageMapData.STAGE_MAP_TYPE.FLAT:
                // 平地
                battleLevelObj = GetRacePhase().CreateFrontEffect(LEVEL_FLAT_PREFAB_NAME + GetRaceManager().StageMapData.g_BattleLevelData[i]);
                break;
            case RaceStageMapData.STAGE_MAP_TYPE.HILL:
                // 坂道
                battleLevelObj = GetRacePhase().CreateFrontEffect(LEVEL_HILL_PREFAB_NAME + GetRaceManager().StageMapData.g_BattleLevelData[i]);
                break;
            }

            // セットポジションの子供に置く
            battleLevelObj.transform.parent = m_BattleLevelDataSetPos[i].transform;
            //バトル番号オブジェクトを初期化
            battleLevelObj.transform.localPosition = Vector3.zero;
            // With the local position zeroed, the identity rotation and unit scale seat the marker
            // exactly on its set position.
            battleLevelObj.transform.localRotation = Quaternion.identity;
            battleLevelObj.transform.localScale = Vector3.one;
            // Battle numbers are one-based, and the marker whose number equals BattleNumMax gets
            // the goal flag; with BattleNumMax 4, only i = 3 does.
            battleLevelObj.GetComponent<BattleLevelData>().SetBattleNum(i + 1, (i + 1) == GetRaceManager().BattleNumMax);
            m_BattleLevelDataObj[i] = battleLevelObj;
        }

        // 最終ステージでない場合
        if( GetRaceManager().StageNum + 1 != GetRaceManager().StageNumMax )
        {
            // 次ステージ番号を加算してスプライトを決める
            string spriteName = string.Empty;

            // Reached only when StageNum + 1 differs from StageNumMax. Each handled case names the
            // sprite after StageNum + 2, e.g. StageNum 0 gives "emo_stageinfo_2"; only StageNum +
            // 1 from 1 to 4 sets a name.
            switch( GetRaceManager().StageNum + 1 )
            {
            case 1:
                spriteName = string.Format( "emo_stageinfo_{0}", GetRaceManager().StageNum + 1 + 1 );
                break;
            case 2:
                spriteName = string.Format( "emo_stageinfo_{0}", GetRaceManager().StageNum + 1 + 1 );
                break;
            case 3:
                spriteName = string.Format( "emo_stageinfo_{0}", GetRaceManager().StageNum + 1 + 1 );
                break;
            case 4:
                spriteName = string.Format( "emo_stageinfo_{0}", GetRaceManager().StageNum + 1 + 1 );
                break;
            }

            m_NextStageSprite.GetComponent<UISprite>().spriteName = spriteName;
            m_NextStageSprite.GetComponent<UISprite>().MakePixelPerfect();
        }
    }

    /// <summary>
    /// バトル開始演出モードへ
    /// </summary>
    public void SetBattleStartEffectMode()
    {
        // バトルナンバーの数だけ
        for (int i = 0; i < m_BattleLevelDataObj.Length; i++)
        {
            // プレイヤーが描かれる順位の場合
            int rank = 0;
            // Markers before the current battle get this stage's recorded rank; the rest get 0,
            // which SetRankNum turns into an empty label.
            if (i < GetRaceManager().BattleNum)
            {
                // 結果データから描かれる順位を引き出し代入
                rank = GetRaceManager().ResultData.g_ResultRanking[GetRaceManager().StageNum, i];
            }

            // Every marker gets its rank first, then the marker at index BattleNum is marked as
            // the player's, so BattleNum must be below the marker count. For example, BattleNum 2
            // ranks markers 0 and 1 and marks marker 2.
            m_BattleLevelDataObj[i].GetComponent<BattleLevelData>().SetRankNum(rank);
        }

        // プレイヤーの進行状況を自分の進行中の番号にて変更する
        m_BattleLevelDataObj[GetRaceManager().BattleNum].GetComponent<BattleLevelData>().MarkPlayerBattle();
    }

    /// <summary>
    /// レベルセットポジションを取得する
    /// </summary>
    public Vector3 GetLevelSetPos(int idx)
    {
        // Returns the set position's local position, not the marker's own.
        return m_BattleLevelDataSetPos[idx].transform.localPosition;
    }

    //レースマネージャーを取得
    RaceManager GetRaceManager(){ return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager; }

    /// <summary>
    /// 開始バトル番号を取得する
    /// </summary>
    public BattleLevelData StartBattleLevelData
    {
        // Index 0 is the first battle's marker; it exists only after Init.
        get { return m_BattleLevelDataObj[0].GetComponent<BattleLevelData>(); }
    }

    /// <summary>レースフェーズを取得</summary>
    private RacePhase GetRacePhase()
    {
        return GetRaceManager().getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }
}
