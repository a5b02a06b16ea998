/*
 * Sets a map icon to the flat or slope sprite according to the stage map type, and shows as many
 * gauge segments as the given stage number.
 */
using UnityEngine;

/**
* ステージマップ
*/
public class StageMapUI : MonoBehaviour {

	//フラット部分のマップスプライト名
	private const string FLAT_SPRITE_NAME = "stagemap_h";

	//斜面部分のマップスプライト名
	private const string HILL_SPRITE_NAME = "stagemap_s";


	//========================================
	//スプライトマップオブジェクト
	public GameObject[] m_MapIconObj;

	//ゲージオブジェクト
	public GameObject[] m_GuageObj;

	//==========================================
	/**
	* マップのスプライトを変更
	*/
	public void ChangeMapIconSprite( int idx, RaceStageMapData.STAGE_MAP_TYPE mapType )
	{
		// Any other map type leaves the name empty, and that empty name is still assigned to the
		// sprite.
		string spriteName = string.Empty;

		switch( mapType )
		{
		case RaceStageMapData.STAGE_MAP_TYPE.FLAT :
			spriteName = FLAT_SPRITE_NAME;
			break;
		case RaceStageMapData.STAGE_MAP_TYPE.HILL :
			spriteName = HILL_SPRITE_NAME;
			break;
		}

		m_MapIconObj[ idx ].GetComponent<UISprite>().spriteName = spriteName;
		m_MapIconObj[ idx ].GetComponent<UISprite>().MakePixelPerfect();
	}
	
	/**
	* ゲージ延長
	*/
	public void ExtendGuage( int stageNum )
	{
		for( int i = 0; i < m_GuageObj.Length; i++ )
		{
			// stageNum 3 shows segments 0 to 2 and hides the rest. A value of 0 or below hides
			// them all.
			m_GuageObj[ i ].SetActive( ( i < stageNum )? true : false );
		}
	}
}
