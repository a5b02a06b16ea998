/*
 * Displays how many times the player has cleared a race at each rank from SSS down to C. Each
 * count is written into a label with the same name as its property and is read back from that
 * label.
 */
using UnityEngine;

public class RaceSelectRaceRecode : ListViewBaseItem
{
	public int clear_num_sss
	{
		get { return getLabelInt("clear_num_sss"); }
		private set { setLabel("clear_num_sss", value); }
	}
	public int clear_num_ss
	{
		get { return getLabelInt("clear_num_ss"); }
		private set { setLabel("clear_num_ss", value); }
	}
	public int clear_num_s
	{
		get { return getLabelInt("clear_num_s"); }
		private set { setLabel("clear_num_s", value); }
	}
	public int clear_num_a
	{
		get { return getLabelInt("clear_num_a"); }
		private set { setLabel("clear_num_a", value); }
	}
	public int clear_num_b
	{
		get { return getLabelInt("clear_num_b"); }
		private set { setLabel("clear_num_b", value); }
	}
	public int clear_num_c
	{
		get { return getLabelInt("clear_num_c"); }
		private set { setLabel("clear_num_c", value); }
	}

	public void update(
		UserRace _user_race)
    {
		// Each label takes the count for one rank from the player's race record, so the six calls
		// are independent of one another.
		this.clear_num_sss = _user_race.getCleaerNum(MstRaceRank.RANK.SSS);
		this.clear_num_ss = _user_race.getCleaerNum(MstRaceRank.RANK.SS);
		this.clear_num_s = _user_race.getCleaerNum(MstRaceRank.RANK.S);
		this.clear_num_a = _user_race.getCleaerNum(MstRaceRank.RANK.A);
		this.clear_num_b = _user_race.getCleaerNum(MstRaceRank.RANK.B);
		this.clear_num_c = _user_race.getCleaerNum(MstRaceRank.RANK.C);
    }
}
