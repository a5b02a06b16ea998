/*
 * Lays labels side by side, centred on x = 0, taking each label's width as localScale.x times
 * relativeSize.x.
 */
using UnityEngine;

/// <summary>
/// ラベルをセンタリング
/// </summary>
public class RaceCenteringText : MonoBehaviour
{
   /// <summary>テキストオブジェクト</summary>
	public GameObject[] m_TextObj;

    /// <summary>センタリング</summary>
	public void Centering()
	{
		// 中心にある大きさの半分
		float width = 0;

		// 大きさを足す
		foreach( GameObject text in m_TextObj )
		{
			width += text.transform.localScale.x * text.GetComponent<UILabel>().relativeSize.x;
		}

		// X座標-1で動かして2倍で1ずつ動くので
		width *= 0.5f;
		// 最初の位置
		float posX = -width;

		// セットしていく
		foreach( GameObject text in m_TextObj )
		{
			// For example, widths 40 and 60 give a total of 100, so the first label goes at -50
			// and the second at -10.
			Vector3 vec = text.transform.localPosition;
			vec.x = posX;
			text.transform.localPosition = vec;
			
			posX += text.transform.localScale.x * text.GetComponent<UILabel>().relativeSize.x;
		}
	}
}
