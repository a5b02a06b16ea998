/*
 * Rotates campaign banners. init destroys existing banner children, creates one prefab instance
 * per file name, waits for asset loading and starts the first change. changeBanner plays out every
 * banner, plays in the one at mTweenIdx and advances that index cyclically. Update starts the next
 * change once the scheduled time has passed and no tween is playing, but only when there is more
 * than one banner; release stops the rotation by clearing isFinishInit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampaignSerialBannerListCtrl : MonoBehaviour
{
	/// <summary>
	/// Seconds added to the current time at the start of each change.
	/// </summary>
	private const int BANNER_FADE_INTERVAL = 6;
	
	private List<BaseUiTween>			mTweenList;
	private List<CampaignSerialBannerCtrl>			mCampaignSerialBannerCtrl;
	private List<string>				mBannerFileList;
	/// <summary>
	/// Holds the time after which Update may start the next change, not the time of the last one.
	/// </summary>
	private DateTime 					mLastUpdateTime;
	private int							mTweenIdx;

	public bool isFinishInit { get; private set; }
	
	private void Awake()
	{
		mTweenList = new List<BaseUiTween>();
		mCampaignSerialBannerCtrl = new List<CampaignSerialBannerCtrl>();
	}
	
	public IEnumerator init( List<string> banner_list )
	{
		isFinishInit = false;
		mBannerFileList = banner_list;
		mTweenIdx = 0;
		mLastUpdateTime = System.DateTime.Now;
		
		List<CampaignSerialBannerCtrl> ctrl_list = new List<CampaignSerialBannerCtrl>( gameObject.GetComponentsInChildren<CampaignSerialBannerCtrl>() );
		foreach( CampaignSerialBannerCtrl ctrl in ctrl_list ) {
			NGUITools.Destroy( ctrl.gameObject );
		}
		mTweenList.Clear();
		
		if( banner_list != null && banner_list.Count > 0 ) {
			for( int idx=0; idx<mBannerFileList.Count; ++idx ) {
				string banner_file = banner_list[idx];
				
				GameObject prefab = Resources.Load( CampaignSerialBannerCtrl.PREFAB_PATH, typeof( GameObject ) ) as GameObject;
				GameObject new_obj = NGUITools.AddChild( gameObject, prefab );
				new_obj.name = string.Format( "{0}_{1}", prefab.name, idx );
				NGUITools.SetActive( new_obj, true );

				CampaignSerialBannerCtrl ctrl = new_obj.GetComponent<CampaignSerialBannerCtrl>();
				ctrl.init( banner_file );
				mCampaignSerialBannerCtrl.Add( ctrl );
				
				mTweenList.Add( new_obj.GetComponent<BaseUiTween>() );
			}
			
			while( SingletonMonoBehaviour<AssetCtrl>.Instance.isLoadingAsset() ) yield return null;
			StartCoroutine( changeBanner() );
		}
		isFinishInit = true;
		yield break;
	}
	
	public void release()
	{
		isFinishInit = false;
	}
	
	private void Update()
	{
		// Requiring more than one tween leaves a single banner shown after its first play-in.
		if( isFinishInit && mTweenList.Count > 1 && mLastUpdateTime <= System.DateTime.Now ) {
			if( mTweenList.FindIndex( ( BaseUiTween x ) => x.isPlay ) < 0 ) StartCoroutine( changeBanner() );
		}
	}
	
	private IEnumerator changeBanner()
	{
		mLastUpdateTime = System.DateTime.Now;
		// The delay counts from the start of a change, so the fade time is part of the interval.
		mLastUpdateTime = mLastUpdateTime.AddSeconds( BANNER_FADE_INTERVAL );

		mTweenList.ForEach( ( BaseUiTween x ) => x.playOut() );
		while( mTweenList.FindIndex( ( BaseUiTween x ) => x.isPlay ) >= 0 ) yield return null;

		mTweenList[mTweenIdx].playIn();
		while( mTweenList.FindIndex( ( BaseUiTween x ) => x.isPlay ) >= 0 ) yield return null;
		
		++mTweenIdx;
		// Wraps the index; with 3 banners it cycles 0, 1, 2, 0.
		mTweenIdx %= mTweenList.Count;
		yield break;
	}
}
