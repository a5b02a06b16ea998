/*
 * Shows stamina as ten icons attached to a target object. SetTarget parents the gauge to the
 * target. SetStamina sets how many icons are lit, and PlayDecreaseAnime animates one icon. Update
 * rescales the gauge every frame by the inverse of the stage zoom.
 */
using UnityEngine;

/**
* スタミナゲージ
*/
public class StaminaGuage : MonoBehaviour {

//======================================
    //スタミナアイコンのオブジェクト
	public GameObject[] m_IconObj;

	//======================================
	// Update is called once per frame
	void Update () {
		// The inverse of the stage zoom cancels the zoom, so zoom 2 gives scale 0.5. Z scale is
		// left untouched.
		float scale = 1.0f / GetRacePhase().GetStageZoom();
		Vector3 localScale = base.gameObject.transform.localScale;
		localScale.x = scale;
		localScale.y = scale;
		base.gameObject.transform.localScale = localScale;
	}

	/**
	* スタミナのセット
	*/
	public void SetStamina( int stamina )
	{
		// The count is fixed at 10, so m_IconObj needs at least ten entries. A stamina of 10 or
		// more lights all of them, and 0 or less lights none.
		for( int i = 0; i < 10; i++ )
		{
			m_IconObj[ i ].SetActive( true );
			m_IconObj[ i ].GetComponent<StaminaIcon>().SetActiveIcon( ( i < stamina )? true : false );
		}
	}

	/**
	* アイコンパラパラアニメーション
	*/
	public void PlayDecreaseAnime( int stamina )
	{
		if( stamina <= 0 ){
			return;
		}

		// Animates icon stamina - 1, so stamina 4 animates index 3. A stamina of 0 or less does
		// nothing.
		m_IconObj[ stamina - 1 ].GetComponent<StaminaIcon>().PlayDecreaseAnime();
	}
	
	/**
	* スタミナゲージターゲットセット
	*/
	public void SetTarget( GameObject target )
	{
		base.gameObject.transform.parent = target.transform;
		// Sits 300 units back on z from the target's origin.
		base.gameObject.transform.transform.localPosition = new Vector3( 0.0f, 0.0f, -300.0f );
	}

	//=================
	/**
	* RacePhase取得
	*/
	private RacePhase GetRacePhase()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}
}
