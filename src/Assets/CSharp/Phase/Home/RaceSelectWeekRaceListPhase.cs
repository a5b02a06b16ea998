/**
 * 週替りレース一覧フェーズクラス
 */
public class RaceSelectWeekRaceListPhase : RaceSelectRaceListBasePhase
{
	public const string PHASE_NAME = "RaceSelectWeekRaceListPhase";

	/**
	 * レースタイプを取得
	 * @return レースタイプ
	 */
	public override MstRace.RACE_TYPE raceType
	{
		// Selects weekly races from the shared race list base.
		get { return MstRace.RACE_TYPE.WEEK; }
	}

	/**
	 * レース一覧コントローラーのプレハブパスを取得
	 * @return パス
	 */
	public override string raceListCtrlPath
	{
		// Weekly races use the RaceListSCtrl prefab.
		get { return "Prefabs/Home/Ctrl/RaceListSCtrl"; }
	}
	/**
	 * バナー表示フラグを取得
	 * @return バナー表示フラグ
	 */
	public override bool isBannerView
	{
		// Turns the banner on for this list.
		get { return true; }
	}
	
}
