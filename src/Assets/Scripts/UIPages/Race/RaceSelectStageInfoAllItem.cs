/*
 * Manages the stage info rows placed directly under this object. Awake collects them, and the
 * setters look a row up by its "Info{idx}" name to show it with fresh data or to hide it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RaceSelectStageInfoAllItem : MonoBehaviour
{
	public const int STAGE_MAX = 5;

	private List<RaceSelectStageInfoItem>	mInfoList;

	void Awake()
	{
		mInfoList = new List<RaceSelectStageInfoItem>();
		// Only direct children are scanned; deeper descendants are not collected.
		foreach (Transform targetTrans in gameObject.transform)
		{
			RaceSelectStageInfoItem info = targetTrans.GetComponent<RaceSelectStageInfoItem>();
			if (info == null)
				continue;
			mInfoList.Add(info);
		}
	}

	public void setStageInfo(int idx, int _stage_idx, int _battle_bonus_point, int _sprint_num, int _climb_num)
	{
		string objName = string.Format("Info{0}", idx);
		// A child named exactly "Info{idx}" must exist, or item is null. The shown stage number is
		// idx + 1, so Info0 displays stage 1.
		RaceSelectStageInfoItem item = mInfoList.Find(x => x.name.CompareTo(objName) == 0);
		NGUITools.SetActive(item.gameObject, true);
		item.update(idx + 1, _stage_idx, _battle_bonus_point, _sprint_num, _climb_num);
	}

	public void setStageInfoDisable(int idx)
	{
		string objName = string.Format("Info{0}", idx);
		RaceSelectStageInfoItem item = mInfoList.Find(x => x.name.CompareTo(objName) == 0);
		NGUITools.SetActive(item.gameObject, false);
	}
}
