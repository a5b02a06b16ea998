using UnityEngine;

/// <summary>
/// サウンド コントローラー
/// </summary>
public class SoundCtrl : SingletonMonoBehaviour< SoundCtrl > {

	public const float STOP_SOUND_FADE_TIME	= 0.5f;
	/// <summary>
	/// Static so the values live without an instance. The range is 0 to 100, and changeVolume and
	/// isVolumeOn treat 80 as "on".
	/// </summary>
	private static int mBgmVolume = 80;
	private static int mSeVolume = 80;

	private SoundTrack mBgmTrack; 
	
	/// <summary>
	/// BGMの音量
	/// </summary>
	public static int bgmVolume {
		get {
			return mBgmVolume;
		}
		set {
			// Clamped, then scaled for the track; e.g. 80 becomes 0.8 and 150 is stored as 100.
			mBgmVolume = Mathf.Clamp( value, 0, 100 );
			
			// With no instance or BGM track yet, only the value is stored, and the next BGM play
			// picks it up.
			if( SingletonMonoBehaviour< SoundCtrl >.Instance && SingletonMonoBehaviour< SoundCtrl >.Instance.mBgmTrack )
			{
				SingletonMonoBehaviour< SoundCtrl >.Instance.mBgmTrack.fadeSound( 0.1f, Mathf.Clamp01( mBgmVolume / 100.0f ) );
			}
		}
	}
	/// <summary>
	/// SEの音量
	/// </summary>
	public static int seVolume {
		get {
			return mSeVolume;
		}
		set {
			mSeVolume = Mathf.Clamp( value, 0, 100 );

			if( SingletonMonoBehaviour< SoundCtrl >.Instance != null )
			{
				float volume = Mathf.Clamp01( mSeVolume / 100.0f );
				
				// Only SE children that already exist are refaded; SE tracks made later take the
				// stored volume in playSound.
				for( int cnt = 0; cnt < SingletonMonoBehaviour< SoundCtrl >.Instance.transform.childCount; ++cnt ) 
				{
					SoundTrack track = SingletonMonoBehaviour< SoundCtrl >.Instance.transform.GetChild(cnt).GetComponent<SoundTrack>();
					
					if( track && track.trakType == SoundTrack.TRACK_TYPE.SE )
					{
						track.fadeSound( 0.1f, volume );
					}
				}
			}
		}
	}
	
	
	
	protected override void Awake()
	{
		base.Awake();
		
		if( !CheckInstance() )
		{
			return;
		}
	}

	/// <summary>
	/// BGMの音量 ON OFF切り替え
	/// </summary>
	public void changeBgmVolume( bool _is_on )
	{
		changeVolume( SoundTrack.TRACK_TYPE.BGM, _is_on );
	}
	/// <summary>
	/// SEの音量 ON OFF切り替え
	/// </summary>
	public void changeSeVolume( bool _is_on )
	{
		changeVolume( SoundTrack.TRACK_TYPE.SE, _is_on );
	}
	/// <summary>
	/// 音量 ON OFF切り替え
	/// </summary>
	private void changeVolume( SoundTrack.TRACK_TYPE _track_type, bool _is_on )
	{
		if( _track_type == SoundTrack.TRACK_TYPE.BGM )
		{
			bgmVolume = _is_on ? 80 : 0;
		}
		else
		{
			seVolume = _is_on ? 80 : 0;
		}	
	}

	/// <summary>
	/// BGMの音量 は ON?
	/// </summary>
	private bool isBgmVolumeOn()
	{
		return isVolumeOn( SoundTrack.TRACK_TYPE.BGM );
	}
	/// <summary>
	/// SEの音量 は ON?
	/// </summary>
	private bool isSeVolumeOn()
	{
		return isVolumeOn( SoundTrack.TRACK_TYPE.SE );
	}
	/// <summary>
	/// 音量 は ON?
	/// </summary>
	private bool isVolumeOn( SoundTrack.TRACK_TYPE _track_type )
	{
		if( _track_type == SoundTrack.TRACK_TYPE.BGM )
		{
			// Only exactly 80 counts as on, so any other value set through bgmVolume reads as off.
			return bgmVolume == 80;
		}
		else
		{
			return seVolume == 80;
		}	
	}
	
	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="_sound_id"> サウンドのID </param>
	/// <param name="_is_force"> 最初からならば強制で再生するか </param>
	/// <returns> Track番号 </returns>
	public int playBgm( SoundDefine.SOUND_ID _sound_id, bool _is_force = false )
	{
		return( playSound( SoundTrack.TRACK_TYPE.BGM, (int)_sound_id, _is_force, true, true ) );
	}
	/// <summary>
	/// The int overloads pass _is_built_in false; the SOUND_ID overloads pass true.
	/// </summary>
	public int playBgm( int _sound_id, bool _is_force )
	{
		return( playSound( SoundTrack.TRACK_TYPE.BGM, _sound_id, _is_force, true, false ) );
	}
	
	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="_sound_id"> サウンドのID </param>
	/// <returns> Track番号 </returns>
	public int playSe( SoundDefine.SOUND_ID _sound_id )
	{
		// SE never loops and is never forced.
		return( playSound( SoundTrack.TRACK_TYPE.SE, (int)_sound_id, false, false, true ) );
	}
	public int playSe( int _sound_id )
	{
		return( playSound( SoundTrack.TRACK_TYPE.SE, _sound_id, false, false, false ) );
	}
	
	/// <summary>
	/// サウンド再生
	/// </summary>
	/// <param name="_sound_id"> サウンドのID </param>
	/// <param name="_is_force"> 最初からならば強制で再生するか </param>
	/// <param name="_is_loop"> ループ </param>
	/// <param name="_is_built_in"> ビルドインかどうか </param>
	/// <returns> Track番号 </returns>
	private int playSound( SoundTrack.TRACK_TYPE _track_type, int _sound_id, bool _is_force, bool _is_loop, bool _is_built_in )
	{
		// BGM reuses one track, but every SE call adds a new child track.
		SoundTrack track = getSoundTrack( _track_type );
		int volume = ( _track_type == SoundTrack.TRACK_TYPE.BGM ) ? bgmVolume : seVolume;
		float fVolume = Mathf.Clamp01( volume / 100.0f );
		
		track.playSound( _sound_id, _is_force, fVolume, _is_loop, _is_built_in );
		
		// Callers keep this index for stopSound and isPlaySound.
		return( track.trackIdx );
	}
	
	/// <summary>
	/// サウンドの取得
	/// </summary>
	/// <param name="_track_idx"> Track番号 </param>
	private SoundTrack getSoundTrack( int _track_idx )
	{
		Transform transform = gameObject.transform;

		// The first child with a matching index wins. Null means no match, and stopSound and
		// isPlaySound treat that as nothing to do.
		foreach( Transform trans in transform )
		{
			SoundTrack track = trans.GetComponent< SoundTrack >();
			
			if( track.trackIdx != _track_idx ) 	continue;
			
			return track;
		}
		
		return null;
	}
	
	
	/// <summary>
	/// トラックの取得
	/// </summary>
	private SoundTrack getSoundTrack( SoundTrack.TRACK_TYPE _track_type)
	{
		SoundTrack track;
		
		if( _track_type == SoundTrack.TRACK_TYPE.BGM )
		{
			if( !mBgmTrack )
			{
				mBgmTrack = NGUITools.AddChild< SoundTrack >( gameObject );
				mBgmTrack.init( true, false );
				// The new child is already counted, so the index is the child count plus one; e.g.
				// the first child on an empty controller gets 2.
				mBgmTrack.trackIdx = gameObject.transform.childCount+1;
			}
			track = mBgmTrack;
		}
		else 
		{
			track = NGUITools.AddChild< SoundTrack >( gameObject );
			track.init( false, false );
			track.trackIdx = gameObject.transform.childCount+1;
		}

		track.trakType = _track_type;
		
		return track;
		
	}
	
	
	/// <summary>
	/// 再生中のサウンドを止める
	/// </summary>
	/// <param name="_track_idx"> 再生中のサウンドのトラック番号 </param>
	public void stopSound( int _track_idx )
	{
		stopSound( _track_idx, 0.0f );
	}
	
	public void stopBgm()
	{
		// Creates the BGM track if none exists, as fadeBgm and getPlayBgmName also do, so these
		// calls never see null.
		SoundTrack track = getSoundTrack( SoundTrack.TRACK_TYPE.BGM );
		track.stopSound();
	}
	
	/// <summary>
	/// 再生中のサウンドを止める
	/// </summary>
	/// <param name="_track_idx"> 再生中のサウンドのトラック番号 </param>
	/// <param name="_time"> フェードアウトする秒数 </param>
	public void stopSound( int _track_idx, float _time )
	{
		SoundTrack track = getSoundTrack( _track_idx );
		
		if( track == null )
		{
			return;
		}
		
		track.stopSound( _time );
	}
	
	/// <summary>
	/// BGMのフェード
	/// </summary>
	/// <param name="_time"> フェードインかかる時間（秒） </param>
	/// <param name="_volume"> フェードで変化させる音量 </param>
	public void fadeBgm( float _time, float _volume )
	{
		SoundTrack track = getSoundTrack( SoundTrack.TRACK_TYPE.BGM );

		track.fadeSound( _time, _volume );
	}
	
	/// <summary>
	/// 再生中かどうか
	/// </summary>
	/// <param name="_track_idx"> 再生中のサウンドのトラック番号 </param>
	/// <returns> 再生中かどうか </returns>
	public bool isPlaySound( int _track_idx )
	{
		SoundTrack track = getSoundTrack( _track_idx );
		
		if( track == null )
		{
			return false;
		}
		
		return( track.isPlay );
	}
	
	/// <summary>
	/// Bgmの再生中の音楽名を取得
	/// </summary>
	public string getPlayBgmName()
	{
		SoundTrack track = getSoundTrack( SoundTrack.TRACK_TYPE.BGM );
		
		return( track.playSoundName );
	}
	
	
	/// <summary>
	/// シーンからサウンドIDを返す
	/// </summary>
	/// <returns>サウンドID</returns>
	public static int getSoundId( string _scene_name )
	{
		// "splash" falls through to "load", so both give 0; any other scene name gives 1.
		int ret = 1;
		
		switch( _scene_name )
		{
		case "splash":
			
		case "load":
			ret = 0;
			break;
		}
		return ret;
	}
}
