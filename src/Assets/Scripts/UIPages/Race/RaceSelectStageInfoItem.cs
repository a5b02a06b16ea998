/*
 * Fills one stage row with its number, bonus point and a colored sprint/climb summary line.
 */
using UnityEngine;

public class RaceSelectStageInfoItem : ListViewBaseItem
{
    public const string STAGE_INFO_FORMAT = "[0066ff]スプリント{0}[-] [ff0000]山岳{1}[-]";

	public int stage_idx { get; private set; }
	public int stage_no
	{
		get { return getLabelInt("stage_no"); }
		private set { setLabel("stage_no", value); }
	}
	public int battle_bonus_point
	{
		get { return getLabelInt("battle_bonus_point"); }
		private set { setLabel("battle_bonus_point", value); }
	}
	public string stage_info
	{
		get {return getLabelStr("stage_info");}
		private set {setLabel("stage_info", value);}
	}

    public void update(int _stage_no, int _stage_idx, int battle_bonus_point, int sprint_num, int climb_num)
    {
		this.stage_idx = _stage_idx;
		this.stage_no = _stage_no;
		this.battle_bonus_point = battle_bonus_point;
		// The NGUI color tags wrap each count, so sprint 2 and climb 1 give "[0066ff]スプリント2[-]
		// [ff0000]山岳1[-]".
		this.stage_info = string.Format(STAGE_INFO_FORMAT, sprint_num, climb_num);
    }
}
