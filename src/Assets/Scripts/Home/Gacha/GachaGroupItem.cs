/*
 * Holds the Gacha entries of one group and re-sorts them by ascending sort_idx after every add.
 * The id, type and sort_idx fields are copied from the gacha added last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GachaGroupItem {
    public int gacha_group_id = -1;
    public Gacha.GACHA_TYPE gacha_type;
    public int sort_idx = -1;
	
	public GachaGroupItem() {
        gachaList = new List<Gacha>();
    }

    public List<Gacha> gachaList { get; private set; }

    public void setGacha(Gacha gacha) {
        gacha_group_id = gacha.gacha_group_id;
		gacha_type=gacha.gacha_type;
		sort_idx=gacha.sort_idx;
        gachaList.Add(gacha);
        gachaList.Sort((x, y) => x.sort_idx - y.sort_idx);
    }
}
