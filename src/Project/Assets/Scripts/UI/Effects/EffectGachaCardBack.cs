/*
 * Shows only the card back whose array index equals the rarity's enum value and hides the rest;
 * null slots are skipped.
 */
using UnityEngine;

/// <summary>
/// ガシャ演出で進んでくるカードの裏面。レアリティに応じた裏面を表示する。
/// </summary>
public class EffectGachaCardBack : MonoBehaviour
{
	// レアリティ毎の裏面 (EffectGachaManager.RARITY の順)
	public GameObject[] rarityObjList;

	public void setRarity(EffectGachaManager.RARITY rarity)
	{
		if (rarityObjList == null) return;
		for (int i = 0; i < rarityObjList.Length; i++)
		{
			if (rarityObjList[i] != null) NGUITools.SetActiveSelf(rarityObjList[i], i == (int)rarity);
		}
	}
}
