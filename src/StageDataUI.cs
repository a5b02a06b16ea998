/*
 * Manages per-stage panels held in parallel arrays indexed by stage slot. All five arrays are
 * indexed alike, so each must have at least as many entries as m_StageInfoPanelSpriteObj. Init
 * marks the slots up to the current one as cleared and darkens every other slot. GetPos gives slot
 * positions for placing the racer. ActiveBlackOverlaySprite darkens one slot with a fade, and
 * BrinkOverlaySprite switches a slot to cleared and lights it.
 */
using UnityEngine;

/**
* ステージ情報
**/
public class StageDataUI : MonoBehaviour {

	//クリアしているときのスプライト名
	private const string CLEAR_STAGE_SPRITE_NAME = "stageinfo_a";

	//クリアしていないときのスプライト名
	private const string NOT_CLEAR_STAGE_SPRITE_NAME = "stageinfo_h";
	
	//===============================================
	//ステージ設置位置
	public GameObject[] m_SetPos;

	//ステージ情報パネル
	public GameObject[] m_StageInfoPanelSpriteObj;

	//発光スプライト
	public GameObject[] m_OverlaySpriteObj;

	//黒いオーバーレイスプライト
	public GameObject[] m_BlackOverlaySpriteObj;

	//白いオーバーレイスプライト
	public GameObject[] m_WhiteOverlaySpriteObj;


	//===============================================
	/**
	* 数値初期化
	*/
	public void Init()
	{
		// The current slot is StageNum - 1. StageNum 0 falls back to StageNum itself, which is 0.
		// StageNum 3 gives idx 2, so slots 0 to 2 show the cleared sprite.
		int idx = GetRaceManager().StageNum - 1;
		if( idx < 0 )
		{
			idx = GetRaceManager().StageNum;
		}

		for( int i=0; i < m_StageInfoPanelSpriteObj.Length; i++ )
		{
			if( i <= idx )
			{
				//ループ番号が現在のステージ番号以下の場合、クリアスプライトに変更
				m_StageInfoPanelSpriteObj[i].GetComponent<UISprite>().spriteName = CLEAR_STAGE_SPRITE_NAME;
			}
			else
			{
				m_StageInfoPanelSpriteObj[i].GetComponent<UISprite>().spriteName = NOT_CLEAR_STAGE_SPRITE_NAME;
			}
			m_StageInfoPanelSpriteObj[i].GetComponent<UISprite>().MakePixelPerfect();

			m_OverlaySpriteObj[i].SetActive( false );
			m_WhiteOverlaySpriteObj[i].SetActive( false );
			// Every slot except the current one gets the dark overlay, including cleared slots
			// before it.
			m_BlackOverlaySpriteObj[i].SetActive( ( idx != i )? true : false );
		}
	}

	/**
	* 設置位置取得
	*/
	public Vector3 GetPos( int idx )
	{
		// There is no range check, so idx must be within m_SetPos.
		return m_SetPos[ idx ].transform.localPosition;
	}

	/**
	* 黒いオーバースプライトアクティブ
	*/
	public void ActiveBlackOverlaySprite( int idx )
	{
		m_BlackOverlaySpriteObj[ idx ].SetActive( true );
		// Enabling the TweenAlpha component starts the overlay's alpha tween.
		m_BlackOverlaySpriteObj[ idx ].GetComponent<TweenAlpha>().enabled = true;
	}

	/**
	* 発光スプライトアクティブ
	*/
	public void BrinkOverlaySprite( int idx )
	{
		m_WhiteOverlaySpriteObj[ idx ].SetActive( true );

		m_StageInfoPanelSpriteObj[ idx ].GetComponent<UISprite>().spriteName = CLEAR_STAGE_SPRITE_NAME;
		m_StageInfoPanelSpriteObj[ idx ].GetComponent<UISprite>().MakePixelPerfect();

		// The slot becomes cleared and undarkened, with both the white and the glow overlays on.
		m_BlackOverlaySpriteObj[ idx ].SetActive( false );
		m_OverlaySpriteObj[ idx ].SetActive( true );
	}

	//==============================
	/**
	* レースマネージャー取得
	*/
	private RaceManager GetRaceManager()
	{
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}
}
