/*
 * Lists the grid's child cells in a fixed order so callers can count them or fetch one by index.
 * It skips inactive children when hideInactive is set and sorts by name when sorted is set. The
 * list is rebuilt on every call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIGrid に並び順でのセル(子オブジェクト)の取得を加えたもの
/// </summary>
[AddComponentMenu("NGUI_EX/Interaction/Grid Ex")]
public class UIGrid_Ex : UIGrid
{
	// セルの数
	public int cellMax
	{
		get { return getCellList().Count; }
	}

	// 並び順で idx 番目のセル (無ければ null)
	public GameObject getCellObject(int idx)
	{
		List<Transform> cell_list = getCellList();
		return (idx >= 0 && idx < cell_list.Count) ? cell_list[idx].gameObject : null;
	}

	// Reposition と同じ並び順のセル一覧
	private List<Transform> getCellList()
	{
		List<Transform> cell_list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) cell_list.Add(t);
		}
		if (sorted)
		{
			// Ordinal order compares character codes, so "item10" comes before "item2".
			cell_list.Sort((a, b) => string.Compare(a.name, b.name, System.StringComparison.Ordinal));
		}
		return cell_list;
	}
}
