/*
 * Caches textures for a race in two ways. Small and large player cards (6 each) and continue items
 * (2) go into fixed arrays, filled in arrival order by SetTexture according to the current load
 * type. Player, boss and stage textures go into dictionaries keyed by file name. For the arrays, a
 * caller picks a type with SetLoadType and then passes textures one at a time. Stage textures also
 * carry a usage count: ClearTextureCacheCount zeroes every count, AddTextureCacheCount counts each
 * one still in use, and ReleaseDisusedStageTexture drops those left at zero.
 */
using UnityEngine;
using System.Collections.Generic;

/**
* テクスチャキャッシュ
*/
public class RaceTextureCache : MonoBehaviour 
{
	public enum LOAD_TYPE
	{
		PLAYER,
		S_PLAYER_CARD,
		L_PLAYER_CARD,
		BOSS,
		STAGE,
		CONTINUE_ITEM,
        END,
	}

	//ロードタイプ
	private LOAD_TYPE m_LoadType = LOAD_TYPE.PLAYER;

	//ロードのカウンター
	private int m_Counter = 0;

	//プレイヤーの小さいカードのテクスチャキャッシュ
	private Texture[] m_PlayerSmallCardCache;

	//プレイヤーの大きいカードのテクスチャキャッシュ
	private Texture[] m_PlayerLargeCardCache;

	//プレイヤーのカードのテクスチャキャッシュ
	private Dictionary<string, Texture> m_PlayerCache;

	//ボスのカードのテクスチャキャッシュ
	private Dictionary<string, Texture> m_BossCache;

	//ステージのカードのカウンター
	private Dictionary<string, int> m_StageCacheCount;

	//ステージのカードのテクスチャキャッシュ
	private Dictionary<string, Texture> m_StageCache;

	//コンティニューアイテムのカードのテクスチャキャッシュ
	private Texture[] m_ContinueItemCache;

	//================
	/**
	* ロードタイプ取得
	*/
	public LOAD_TYPE LoadType
	{
		get{ return m_LoadType; }
	}

	/**
	* ステージのカードのカウンター取得
	*/
	public Dictionary<string, int> StageCacheCount
	{
		// Returns the dictionary itself rather than a copy, so callers can read or change the live
		// counts.
		get{ return m_StageCacheCount; }
	}


	//=================================================
	/**
	* 生成時、生成
	* ステージ以外生成
	*/
	private void Awake()
	{
		m_Counter = 0;
		// These sizes are the capacities. A seventh card texture, or a third continue-item
		// texture, in one batch throws IndexOutOfRangeException.
		m_PlayerSmallCardCache			= new Texture[ 6 ];
		m_PlayerLargeCardCache			= new Texture[ 6 ];
		m_ContinueItemCache				= new Texture[ 2 ];
		m_PlayerCache					= new Dictionary<string, Texture>();
		m_BossCache						= new Dictionary<string, Texture>();
		m_StageCacheCount				= new Dictionary<string, int>();
		m_StageCache					= new Dictionary<string, Texture>();
	}
	
	/**
	* プレイヤーの小さいカードのテクスチャキャッシュセット
	*/
	private void SetPlayerSmallCardTexture( int idx, Texture tex )
	{
		m_PlayerSmallCardCache[ idx ] = tex;
	}

	/**
	* プレイヤーの大きいカードのテクスチャキャッシュセット
	*/
	private void SetPlayerLargeCardTexture( int idx, Texture tex )
	{
		m_PlayerLargeCardCache[ idx ] = tex;
	}

	/**
	* プレイヤーの小さでカードのテクスチャキャッシュ取得
	*/
	public Texture GetPlayerSmallCardTexture( int idx )
	{
		return m_PlayerSmallCardCache[ idx ]; 
	}

	/**
	* コンティニューアイテムのテクスチャキャッシュセット
	*/
	private void SetContinueItemTexture( int idx, Texture tex )
	{
		m_ContinueItemCache[ idx ] = tex; 
	}

	/**
	* プレイヤーの大きいカードのテクスチャキャッシュ取得
	*/
	public Texture GetPlayerLargeCardTexture( int idx )
	{
		return m_PlayerLargeCardCache[ idx ]; 
	}

	/**
	* ロードタイプセット
	*/
	public void SetLoadType( LOAD_TYPE type )
	{
		m_LoadType	= type;
		// Resetting the counter makes the next SetTexture write slot 0. Each batch must therefore
		// be sent in index order right after its SetLoadType.
		m_Counter	= 0;
	}

	/**
	* LOAD_TYPEによって　処理を分ける
	*/
	public void SetTexture( Texture tex )
	{
		// Only the three array-backed types store anything. For PLAYER, BOSS, STAGE and END the
		// texture is dropped and the counter does not move; those textures are cached by name
		// through their own Set methods.
		switch( m_LoadType )
		{
		case LOAD_TYPE.S_PLAYER_CARD :
			// After SetLoadType(S_PLAYER_CARD), the third call lands in index 2.
			SetPlayerSmallCardTexture( m_Counter , tex );
			m_Counter ++;
			break;
		case LOAD_TYPE.L_PLAYER_CARD :
			SetPlayerLargeCardTexture( m_Counter , tex );
			m_Counter ++;
			break;
		case LOAD_TYPE.CONTINUE_ITEM :
			SetContinueItemTexture( m_Counter , tex );
			m_Counter ++;
			break;
		}
	}

	/**
	* プレイヤーのカードのテクスチャキャッシュ取得
	*/
	public bool CheckPlayerTexture( string fileName )
	{
		return m_PlayerCache.ContainsKey( fileName ); 
	}

	/**
	* プレイヤーのカードのテクスチャキャッシュセット
	*/
	public void SetPlayerTexture( string fileName, Texture tex )
	{
		// On a duplicate file name the first texture is kept and the new one is ignored.
		if( !CheckPlayerTexture( fileName ) )
		{
			m_PlayerCache.Add( fileName, tex ); 
		}
	}

	/**
	* プレイヤーのカードのテクスチャキャッシュ取得
	*/
	public Texture GetPlayerTexture( string fileName )
	{
		// The dictionary indexer throws KeyNotFoundException for an unknown name, so check with
		// CheckPlayerTexture first.
		return m_PlayerCache[ fileName ]; 
	}

	/**
	* ボスのカードのテクスチャキャッシュ取得
	*/
	public bool CheckBossTexture( string fileName )
	{
		return m_BossCache.ContainsKey( fileName ); 
	}

	/**
	* ボスのカードのテクスチャキャッシュセット
	*/
	public void SetBossTexture( string fileName, Texture tex )
	{
		// Unlike SetPlayerTexture, Dictionary.Add throws ArgumentException on a duplicate name, so
		// CheckBossTexture must be false before calling this. SetStageTexture behaves the same
		// way.
		m_BossCache.Add( fileName, tex ); 
	}

	/**
	* ボスのカードのテクスチャキャッシュ取得
	*/
	public Texture GetBossTexture( string fileName )
	{
		return m_BossCache[ fileName ]; 
	}

	/**
	* ステージのカードのテクスチャキャッシュ取得
	*/
	public bool CheckStageTexture( string fileName )
	{
		return m_StageCache.ContainsKey( fileName ); 
	}

	/**
	* ステージのカードのテクスチャキャッシュセット
	*/
	public void SetStageTexture( string fileName, Texture tex )
	{
		m_StageCache.Add( fileName, tex ); 
	}

	/**
	* ステージのカードのテクスチャキャッシュ取得
	*/
	public Texture GetStageTexture( string fileName )
	{
		return m_StageCache[ fileName ]; 
	}

	/**
	* コンティニューアイテムのテクスチャキャッシュ取得
	*/
	public Texture GetContinueItemTexture( int idx )
	{
		return m_ContinueItemCache[ idx ]; 
	}

	/**
	* ステージの表示状態のテクスチャのロードで１になる
	* 表示状態のものが　１になる
	*/
	public void ClearTextureCacheCount()
	{
		// The keys are copied into a list first, because writing through the indexer while
		// enumerating Keys would invalidate the enumerator.
		List<string> keys = new List<string>( m_StageCacheCount.Keys );
		foreach(string key in keys)
		{
			// Entries are zeroed, not removed. A texture that is not counted again afterwards
			// stays at 0 and is released by ReleaseDisusedStageTexture.
			m_StageCacheCount[ key ] = 0;
		}
	}

	/**
	* ステージのテクスチャキャッシュカウンターを増やす
	*/
	public void AddTextureCacheCount( string fileName )
	{
		if( !m_StageCacheCount.ContainsKey( fileName ) )
		{
			// A name seen for the first time starts at 1; later calls add 1 each.
			m_StageCacheCount.Add( fileName, 1 );
		}
		else
		{
			m_StageCacheCount[ fileName ] ++;
		}
	}

	/**
	* 表示されていないテクスチャの開放
	*/
	public void ReleaseDisusedStageTexture()
	{
		List<string> keys = new List<string>( m_StageCacheCount.Keys );
		foreach(string key in keys)
		{
			// Only names present in the count dictionary are checked, so a stage texture that was
			// never counted is not released. The zeroed count entries themselves remain.
			if( m_StageCacheCount[ key ] <= 0 )
			{
				m_StageCache[ key ] = null;
				m_StageCache.Remove( key );
			}
		}
	}
}
