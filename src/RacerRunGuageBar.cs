/*
 * Sets one gauge bar's sprite from its index, cycling through three sprite variants, and draws
 * later bars above earlier ones.
 */
using UnityEngine;

/**
* レーサーのアクションゲージのバー
*/
public class RacerRunGuageBar : MonoBehaviour {

	//スプライトの名前
	private const string SPRITE_NAME = "atkgauge";

	//バースプライトオブジェクト
	public GameObject m_BarSpriteObj;

	//==============================
	/**
	* ゲージの個数のセット
	*/
	public void SetGuageNum( int num )
	{
		// num % 3 + 1 padded to two digits, so num 4 gives "atkgauge02".
		m_BarSpriteObj.GetComponent<UISprite>().spriteName = string.Format( SPRITE_NAME + "{0:D2}", num % 3 + 1 );
		// Depth num + 1 puts bar i over bars with lower indices.
		m_BarSpriteObj.GetComponent<UISprite>().depth = num + 1;

		m_BarSpriteObj.GetComponent<UISprite>().MakePixelPerfect();
	}
}
