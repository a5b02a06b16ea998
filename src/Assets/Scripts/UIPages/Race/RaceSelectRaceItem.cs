/*
 * Shows one race row from master race data and the player's race record. Counts and names go into
 * labels, while the clear state picks the status sprite and a "1" or "0" variant of four
 * background sprites. update also tags the item's CtrlObject with a fixed name and the race id, so
 * that whatever reads the tag can tell which race row it came from.
 */
using System;
using UnityEngine;

public class RaceSelectRaceItem : ListViewBaseItem
{
    public const string RACE_ITEM_NAME = "RaceItem";

    public int race_id { get; private set; }
	public string race_name
	{
		get { return getLabelStr("race_name"); }
		private set { setLabel("race_name", value); }
	}
	public int stage_num
	{
		get { return getLabelInt("stage_num"); }
		private set { setLabel("stage_num", value); }
	}
	public int race_point
	{
		get { return getLabelInt("race_point"); }
		private set { setLabel("race_point", value); }
	}
	public int battle_num
	{
        get { return getLabelInt("battle_num"); }
        private set { setLabel("battle_num", value); }
	}
	public int sprint_num
	{
		get { return getLabelInt("sprint_num"); }
		private set { setLabel("sprint_num", value); }
	}
	public int climb_num
	{
		get { return getLabelInt("climb_num"); }
		private set { setLabel("climb_num", value); }
	}

	public void update(
		MstRace _mst_race, 
		UserRace _user_race,
		int _stage_num,
		int _sprint_num,
		int _climb_num)
    {
        this.race_id = _mst_race.race_id;
		this.race_name = _mst_race.race_name;
        this.stage_num = _stage_num;
        this.race_point = _mst_race.race_point;
		// Battle count is the sum of the two kinds, e.g. 2 sprints and 3 climbs show 5.
		this.battle_num = _sprint_num + _climb_num;
		this.sprint_num = _sprint_num;
		this.climb_num = _climb_num;
		// A race counts as new exactly when the player has not cleared it.
		setRaceState(!_user_race.is_clear);

		// requestActionのための設定.
		CtrlObject ctrlObject = base.gameObject.GetComponent<CtrlObject>();
		// When the item has no CtrlObject, the tag is skipped and the labels are still set.
		if (ctrlObject)
		{
			ctrlObject.strVal = RACE_ITEM_NAME;
			ctrlObject.intVal = _mst_race.race_id;
		}
    }

	public void setRaceState(bool is_new)
	{
		if(is_new)
		{
			// New.
			changeSprite("race_state", "stginfo_new", false);
		}
		else
		{
			// Clear.
			changeSprite("race_state", "stginfo_clear", false);
		}

		// New
		String list_bg_id = is_new ? "1" : "0";
		// New races use the "_1" variants and cleared races the "_0" variants. All four child
		// sprites must exist, since getSprite returns null for a missing one.
		getSprite("sprite_tapwin_card4_x").spriteName = "tapwin_card4_" + list_bg_id;
		getSprite("sprite_win_label10_x").spriteName = "win_label10_" + list_bg_id;
		getSprite("sprite_win_label11_x").spriteName = "win_label11_" + list_bg_id;
		getSprite("sprite_win_label12_x").spriteName = "win_label12_" + list_bg_id;

	}

	/// <summary>
	/// Searches the item's children recursively by name and returns null if the object or its
	/// UISprite is absent.
	/// </summary>
	private UISprite getSprite(string sprite_name)
	{
		UISprite sprite   = null;
		GameObject spriteObj = Util.findChildRecursion(transform, sprite_name);
		if (spriteObj != null) {

			sprite = spriteObj.GetComponent<UISprite>();
		}
		return sprite;
	}
}
