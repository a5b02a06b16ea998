/*
 * Switches one stamina icon's image on or off and plays its decrease animation on this object's
 * Animation component.
 */
using UnityEngine;

/**
* スタミナアイコン
*/
public class StaminaIcon : MonoBehaviour {

	//スタミナアイコンの幅
	public const float ICON_WIDTH = 13.0f;

	//アイコンとアイコンの間の空白
	public const float SPACE = 2.0f;

	//オブジェクト
	public GameObject m_IconObj;

	//=================================
	/**
	* アクティブ
	*/
	public void SetActiveIcon( bool isActive )
	{
		m_IconObj.SetActive( isActive );
	}

	/**
	* パラパラアニメーション
	*/
	public void PlayDecreaseAnime()
	{
		// Stop comes first so the queued clip starts at once instead of waiting behind a clip that
		// is still playing.
		animation.Stop();
		animation.PlayQueued( "stamina_icon_decrease" );
	}
}
