/*
 * Builds per-stage map information from battle data: a map type for each battle, derived from its
 * battle type, and a battle level for each battle. The level is random outside the tutorial and 1
 * during it. The constructor reads the race phase, so it depends on RacePhase being reachable from
 * the current manager. The texture file name fields are not set by the constructor.
 */
using UnityEngine;

public class RaceStageMapData
{
    public enum STAGE_MAP_TYPE
    {
        FLAT = 0,
        HILL,
    }

    public int g_StageNum;
    public STAGE_MAP_TYPE[] g_StageMapType;

    public int[] g_BattleLevelData;

    public string g_SkyFileName;
    public string g_BackGroundFileName;
    public string g_MiddleGroundFileName;
    public string g_NearGroundFileName;

    public string g_GoalFileName;
    public string g_GoalLineFileName;

    private int BATTLE_LEVEL_MAX = 10;

    public RaceStageMapData( RaceBattleData battleData )
    {
        g_StageNum = battleData.g_BattleNum;
        // g_BattleType needs at least g_BattleNum entries.
        g_StageMapType = new STAGE_MAP_TYPE[g_StageNum];
        for ( int i = 0; i < g_StageMapType.Length; ++i )
        {
            g_StageMapType[i] = GetStageMapTypeFromBattleType( battleData.g_BattleType[i] );
        }

        // バトルのレベルをランダムで設定
        g_BattleLevelData = new int[g_StageNum];
        for ( int i = 0; i < g_BattleLevelData.Length; ++i )
        {
            // The tutorial check runs again for each battle.
            if ( !GetRacePhase().RaceTutorialCtrl.IsPlayTutorial() )
            {
                // The integer Random.Range excludes its upper bound, so this gives 0 to 9, and
                // adding 1 gives levels 1 to 10.
                g_BattleLevelData[i] = Random.Range( 0, BATTLE_LEVEL_MAX ) + 1;
            }
            else
            {
                g_BattleLevelData[i] = 1;// チュートリアル時はレベルを１に固定する
            }
        }
    }

    private STAGE_MAP_TYPE GetStageMapTypeFromBattleType( RaceBattleData.BATTLE_TYPE battleType )
    {
        switch ( battleType )
        {
        case RaceBattleData.BATTLE_TYPE.HOT_SPOT:
        case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_FLAT:
            return STAGE_MAP_TYPE.FLAT;

        case RaceBattleData.BATTLE_TYPE.KING_OF_MOUNTAIN:
        case RaceBattleData.BATTLE_TYPE.GOAL_SPRINT_HILL:
            return STAGE_MAP_TYPE.HILL;
        }

        // Battle types not listed above map to FLAT.
        return STAGE_MAP_TYPE.FLAT;
    }

    private RacePhase GetRacePhase()
    {
        return ( SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>() );
    }
}
