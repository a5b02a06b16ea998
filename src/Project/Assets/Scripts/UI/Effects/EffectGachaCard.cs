using UnityEngine;

/// <summary>
/// ガシャ演出で引いたカード1枚
/// </summary>
public class EffectGachaCard : MonoBehaviour
{
	// カード画像を貼るオブジェクト
	public GameObject cardObj;
	// 新着か
	public bool isNew;
}
