/*
 * Plays one audio channel through a child AudioSource that init creates, so init must run before
 * playSound or stopSound do anything. playSound either reuses the clip already loaded when the
 * names match, or asks AssetCtrl to load the sound's asset bundle. soundLoadSuccess then swaps in
 * the loaded clip, using the volume and loop flag that playSound stored. After each load, non-BGM
 * tracks start autoDestroy, which removes the whole GameObject once playback ends. Pausing the app
 * or losing focus stops a looping clip and keeps its sound id so it can be played again on return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

 internal class SoundTrack : MonoBehaviour
{
	public enum TRACK_TYPE {
		NONE,
		SE,			/* 専用SEチャンネル */
		JINGLE,		/* 専用JINGLEチャンネル */
		BGM,		/* 専用BGMチャンネル */
	};
	/// <summary>
	/// Only BGM is checked here: a BGM track never destroys itself in autoDestroy.
	/// </summary>
	public TRACK_TYPE trakType = TRACK_TYPE.NONE;
	public int trackIdx = 0;

	private bool mIsBuiltIn = false;
	private AudioSource mAudioSource = null;
	private bool mIsAutoUnload = false;
	/// <summary>
	/// Nonzero while a stopped looping clip waits to resume; autoDestroy keeps the object alive
	/// while it is set.
	/// </summary>
	private int mResumeSoundId = 0;

	/// <summary>
	/// Both values are stored by playSound and applied in soundLoadSuccess when the load callback
	/// delivers the clip.
	/// </summary>
	private float mVolume = 0f;
	private bool mIsLoop = false;

	public string playSoundName {
		get {
			return ((mAudioSource) && (mAudioSource.isPlaying) && (mAudioSource.clip)) ? mAudioSource.clip.name : string.Empty;
		}
	}
	public bool isPlay{
		get{
			return ( mAudioSource ) ? mAudioSource.isPlaying : false;
		}
	}
		
	public void init ( bool _is_loop,bool _is_auto_unload )
	{
		mIsAutoUnload = _is_auto_unload;
		mIsBuiltIn = true;
		mResumeSoundId = 0;
		mAudioSource =  NGUITools.AddChild<AudioSource>(this.gameObject);
		mAudioSource.gameObject.name = "AudioSource";
		mAudioSource.clip = null;
		mAudioSource.loop = _is_loop;
		mAudioSource.playOnAwake = false;
		mAudioSource.Stop();
		mIsLoop = _is_loop;
	}
	public void playSound ( int _sound_id, bool _is_force, float _volume, bool _is_loop, bool is_built_in )
	{
		// A sound id of 0 means there is nothing to play.
		if((!mAudioSource)||(_sound_id == 0))return;

		mIsBuiltIn = is_built_in;
		string sound_asset_name = (
		    (mIsBuiltIn) ? 
		    SoundDefine.getSoundName((SoundDefine.SOUND_ID)_sound_id) : SoundDefine.getSoundName(_sound_id)
		    );
		mVolume = _volume;
		mIsLoop = _is_loop;
		if( mAudioSource.clip != null ){
			// Asset names carry a "sounds_" prefix that clip names lack, so "sounds_abc" is
			// compared with a clip named "abc".
			string next_sound_name = sound_asset_name.Replace("sounds_",string.Empty);
			// Same clip and not forced: restart it if stopped, or only update the volume, with no
			// reload.
			if(next_sound_name.Equals(mAudioSource.clip.name)&&(_is_force == false)){
				if(mAudioSource.isPlaying == false){
					mAudioSource.Play();
				} else {
					if(mAudioSource.volume != mVolume)mAudioSource.volume = mVolume;

				}

				mAudioSource.loop = mIsLoop;
				return;
			}
		}
		SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle(this.soundLoadSuccess,sound_asset_name,true,true);


	}
	public void stopSound(){
		this.stopSound(0.0f);
	}
	public void stopSound(float _time)
	{
		if(!mAudioSource)return;

		// A positive time fades the volume to 0 with iTween and never calls Stop; zero cancels any
		// running tween and stops at once.
		if(_time > 0f){
			iTween.AudioTo(mAudioSource.gameObject,0f,mAudioSource.pitch,_time);
		} else {
			iTween.Stop(mAudioSource.gameObject);
			mAudioSource.Stop();
		}
	}

	private IEnumerator autoDestroy ()
	{
		if (trakType == TRACK_TYPE.BGM) {
			yield break;
		}
		while(true){
			if(mResumeSoundId != 0){
				yield return null;
				continue;
			}
			if(isPlay == false){
				NGUITools.Destroy(this.gameObject);
				break;
			}
			yield return null;
		}
		yield break;
	}
	public void  fadeSound (float _time ,float _volume)
	{

		if(_time > 0f){
			iTween.AudioTo(mAudioSource.gameObject,_volume,mAudioSource.pitch,_time);
		} else {
			mAudioSource.volume = _volume;
		}
	}

	private void soundLoadSuccess( AssetData asset_data){
		// Unsubscribed first so that a later load for this track does not call it again.
		asset_data.callbackSuccess -= soundLoadSuccess;
		AudioClip audio_clip = asset_data.mainAssetObject as AudioClip;
		if(audio_clip != null){
			this.stopSound();
			string old_sound_name = string.Empty;
			if(mAudioSource.clip != null){
				old_sound_name = mAudioSource.clip.name;
				mAudioSource.clip = null;
			}

			mAudioSource.volume = mVolume;
			mAudioSource.loop = mIsLoop;
			mAudioSource.clip = audio_clip;
			mAudioSource.Play();

			// The old clip's bundle is unloaded only after the new clip is playing, and only on
			// auto-unload tracks.
			if( (mIsAutoUnload) && (string.IsNullOrEmpty(old_sound_name) == false ) ){
				SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle(old_sound_name);
			}
		}
		StartCoroutine(autoDestroy());
	}

	private void suspend( bool pause )
	{
		if(!mAudioSource)return;
		if(pause){
			// Only a looping clip that is playing is saved and stopped; one-shot clips are left
			// alone.
			if(mAudioSource.loop){
				AudioClip pause_audio_clip = (mAudioSource.isPlaying) ? mAudioSource.clip : null;
				if(pause_audio_clip != null){
					string sound_name = string.Format("sounds_{0}",pause_audio_clip.name);
					int playing_sound_id = SoundDefine.getSoundId(sound_name);
					if(playing_sound_id != 0)mResumeSoundId = playing_sound_id;
					this.stopSound();
				}
			}
		} else if( mResumeSoundId != 0 ){
			// Resumes at the source's current volume; playSound reloads unless the clip still
			// matches.
			playSound(mResumeSoundId,false,mAudioSource.volume,mIsLoop,mIsBuiltIn);
			mResumeSoundId = 0;
		}
	}
	private void OnApplicationPause(bool pause){
		this.suspend(pause);
	}

	/// <summary>
	/// Here false means focus was lost, so the flag is inverted to match suspend's pause meaning.
	/// </summary>
	private void OnApplicationFocus(bool pause){
		this.suspend(!pause);
	}


}
