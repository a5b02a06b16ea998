/*
 * Runs the news list phase. initPhase collects slide tweens from the shared header and this phase,
 * scans widgets and finds the news panel list. startPhase sets the header caption, opens the fade
 * if it is closed, requests home info and waits until no API request is running, then fills the
 * list from DataFrameCtrl.newsList and slides in. Pressing a news panel plays a sound and changes
 * to the phase for its news type, and the back button returns to the previous phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewsListPhase : BasePhase
{
	//共通

	public const string PHASE_NAME = "NewsListPhase";

	List<BaseUiTween> mUiSlideList;
	WidgetCollectionCtrl widgetCtrl;
	NewsPanelListCtrl mNewsPanelListCtrl;

	//==========================================================================================
	//
	// 標準処理
	//
	//==========================================================================================
	public override IEnumerator initPhase()
	{
		mUiSlideList = new List<BaseUiTween>();
		mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );
		mUiSlideList.AddRange( transform.GetComponentsInChildren<BaseUiTween>() );

		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		widgetCtrl.scanWidgets( gameObject );

		mNewsPanelListCtrl = transform.GetComponentInChildren<NewsPanelListCtrl>();

		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase() {
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.NEWS_LIST );

		// フェードが勝手に開いた時用（近道などで追加）
		if ( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose )
		{
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while ( !SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) {
				yield return null;
			}
		}

		// ホーム情報更新
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_home_info( requestPlayerGetHomeInfoSuccess );
		// Polls once per frame until NetworkCtrl reports no request in flight; the success
		// callback replaces the news list in DataFrameCtrl, and the next line reads that list.
		while ( SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() ) {
			yield return null;
		}

		mNewsPanelListCtrl.init( SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList );

		// 各パーツを上から順番にスライドイン
		foreach ( BaseUiTween slide in mUiSlideList ) {
			slide.playIn();
		}

		// スライドし終わるまで少し待つ
		while ( mUiSlideList.FindIndex( x => x.isPlay ) >= 0 ) {
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	public override IEnumerator exitPhase() {
		// 各パーツを上から順番にスライドアウト
		mUiSlideList.ForEach( x => x.playOut() );

		// スライドし終わるまで少し待つ
		while ( mUiSlideList.FindIndex( x => x.isPlay ) >= 0 ) {
			yield return null;
		}

		isFinishEntryAnime = true;
		yield break;
	}

	public override void receiver( GameObject obj )
	{
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// Unlike InviteListPhase, this switch reads the object name; anything not named
		// bt_com_back falls to default, which acts only on names starting with News_.
		switch( ctrl.name )
		{
			case "bt_com_back":
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				manager.backPhase();
				break;

			default:
				// IndexOf returning 0 means the name begins with News_, so News_3 matches and
				// MyNews_3 does not.
				if ( ctrl.name.IndexOf( "News_" ) == 0 )
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
					
					NewsPanelCtrl newsPanelCtrl = obj.GetComponent<NewsPanelCtrl>();
					Debug.Log( " news_type:" + newsPanelCtrl.newsData.news_type + " news.text:" + newsPanelCtrl.newsData.text );
					// News types with no case here still play the sound but leave the phase
					// unchanged.
					switch ( newsPanelCtrl.newsData.news_type )
					{
						case News.NEWS_TYPE.FREE_GACHA:
							manager.changePhase( "GachaSelectPhase" );
							break;
						case News.NEWS_TYPE.PRESENT:
							manager.changePhase( "PresentListPhase" );
							break;
						case News.NEWS_TYPE.COMMENT:
							manager.changePhase( "FriendGreetHistoryListPhase" );
							break;
						case News.NEWS_TYPE.REQUEST_FRIEND:
							manager.changePhase( "FriendPendingListPhase" );
							break;
						case News.NEWS_TYPE.DICTIONARY_REWARD:
							manager.changePhase( "DictionaryListPhase" );
							break;
					}

				}
				break;
		}
	}


	//==========================================================================================
	//
	// 通信処理
	//
	//==========================================================================================
	void requestPlayerGetHomeInfoSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP api = ( RequestAPItoMSGP )nobj;
		// Because of the as casts, an entry of the wrong type reaches DataFrameCtrl as null.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer( api.response[ "player" ] as System.Collections.IDictionary );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setNewsList( api.response[ "news_list" ] as System.Collections.IList );
	}
}
