/*
 * Supplies the base race-list phase with the NOMAL race type and the list controller prefab path;
 * the friend list's back button returns here by PHASE_NAME.
 */
using UnityEngine;
using Cymemex.Server.Response;

/// <summary>
/// 通常レース一覧フェイズ
/// </summary>
public class RaceSelectNormalRaceListPhase : RaceSelectRaceListBasePhase {

	public const string PHASE_NAME = "RaceSelectNormalRaceListPhase";

    public override MstRace.RACE_TYPE raceType
    {
        get
        {
            return MstRace.RACE_TYPE.NOMAL;
        }
    }

    public override string raceListCtrlPath
    {
        get
        {
            return "Prefabs/Home/Ctrl/RaceListCtrl";
        }
    }
}
