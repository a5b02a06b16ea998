/*
 * Shows the beginner achievement list fetched from the server as a scrollable grid of rows cloned
 * from a hidden template. startPhase requests the list and waits for the network to go idle before
 * createList builds the rows. It may then advance a tutorial dialog before playing the entry
 * animations. receiver dispatches button presses to a reward claim, a review request, a phase
 * change, a web view, dialog handling or tutorial progress. After a reward claim or review write,
 * mIsUpdate is set and the list is fetched again, and the success callback refreshes the existing
 * rows through updateList without rebuilding them. mDialogIdx and mTutorialDialogIdx hold dialog
 * handles, with -1 meaning none is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;

public class CampainBeginnerListPhase : BaseHomePhase
{
	public const string PHASE_NAME = "CampainBeginnerListPhase";

	private BaseUiSlide			mMainSlide;
	/// <summary>
	/// Replaced on every successful fetch and sorted by achievement_id ascending; rows find their
	/// entry by matching the id stored in their buttons.
	/// </summary>
	private List<PlayerBegginerAchievement> mAchievementList;
	/// <summary>
	/// Handle of the reward result dialog registered in requestBeginnerAchievementGetRewardSuccess;
	/// reset to -1 once released in exitPhase.
	/// </summary>
	private int					mDialogIdx;
	/// <summary>
	/// Handle of the current tutorial dialog, -1 when nextTutorial has none to show.
	/// </summary>
	private int					mTutorialDialogIdx;
	/// <summary>
	/// Set only before the re-fetches that follow a reward claim or review write, so the first
	/// fetch in startPhase does not run updateList before createList has built any rows.
	/// </summary>
	private bool				mIsUpdate;
	
	private GameObject			mFlickPanelObj;
	private GameObject			mGridObj;
	private GameObject			mBaseItemObj;
	private List<GameObject>	mItemObjList;

	public CampainBeginnerListPhase()
	{

	}

	public override IEnumerator initPhase()
	{
		mMainSlide = Util.findChildRecursion( gameObject.transform, "MainSlide" ).GetComponent<BaseUiSlide>();

		mFlickPanelObj = Util.findChildRecursion( mMainSlide.transform, "FlickPanel" );
		mGridObj = Util.findChildRecursion( mFlickPanelObj.transform, "Grid" );
		mBaseItemObj = Util.findChildRecursion( mGridObj.transform, "Item" );
		mItemObjList = new List<GameObject>();

		// Moving the template out of the grid and deactivating it keeps it from showing as a row
		// or being placed by Reposition, while createList still clones it.
		mBaseItemObj.transform.parent = gameObject.transform;
		mBaseItemObj.name = "BaseItem";
		NGUITools.SetActive( mBaseItemObj, false );

		mDialogIdx = -1;
		mIsUpdate = false;
		mTutorialDialogIdx = -1;

		isFinishInit = true;
		yield break;
	}

	public override IEnumerator startPhase()
	{
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.BEGINNER_MISSION );
		HeaderFrame header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME ) as HeaderFrame;
		// Makes the header back button report to receiver with the string that receiver treats as
		// the back action.
		header.backButtonFunctionName = "receiver";
		header.backButtonStrValue = "HeaderFrame_EventButtonBack";

		// The request is asynchronous, so the loop waits until no request is in flight before
		// createList reads mAchievementList.
		requestBegginerAchievementList();
		while( SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() ) yield return null;
		
		createList();
		if( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 100 ) yield return StartCoroutine( nextTutorial() );

		mMainSlide.playIn();
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playIn();
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
		// Entry is reported finished only once the slide, header and footer animations and any
		// screen fade have all stopped.
		while( mMainSlide.isPlay || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay || SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFading ) yield return null;

		isFinishEntryAnime = true;
		yield break;
	}

	public override IEnumerator exitPhase()
	{
		// The tutorial dialog is played out without waiting when the tutorial is finished or its
		// dialog is still shown; the footer is not played out here.
		if( SingletonMonoBehaviour<TutorialCtrl>.Instance.isFinish ||
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isInDialog( mTutorialDialogIdx ) ) {
			StartCoroutine( playInOutDialog( mTutorialDialogIdx, true ) );
		}
		mMainSlide.playOut();
		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.playOut();
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mDialogIdx );
		while( mMainSlide.isPlay || SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.isPlay ||
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isFading ) yield return null;

		// The result dialog is released only after the exit animations end, and the handle is
		// cleared so a later exit does not reuse it.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mDialogIdx );
		mDialogIdx = -1;

		isFinishEntryAnime = true;
		yield break;
	}

	private IEnumerator nextTutorial()
	{
		// A return of -1 from createDialog means no new dialog; the previous handle is kept so it
		// can still be played. With a new dialog, the old one is played out fully before the new
		// one plays in, and the tutorial index is advanced in every case.
		int prev_dialog_idx = mTutorialDialogIdx;
		mTutorialDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
		if( mTutorialDialogIdx == -1 ) {
			if( prev_dialog_idx != -1 ) yield return StartCoroutine( playInOutDialog( prev_dialog_idx, false ) );
		} else {
			if( prev_dialog_idx != -1 ) {
				yield return StartCoroutine( playInOutDialog( prev_dialog_idx, true ) );
				yield return StartCoroutine( playInOutDialog( mTutorialDialogIdx, false ) );
			} else {
				yield return StartCoroutine( playInOutDialog( mTutorialDialogIdx, false ) );
			}
		}

		SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
		yield break;
	}

	private IEnumerator playInOutDialog( int dialog_idx, bool is_out )
	{
		// Touch stays disabled until isPlayDialog reports the animation is over, so no button
		// press lands mid-transition.
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();

		if( is_out ) SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( dialog_idx, false );
		else SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( dialog_idx, false );
		while( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog( dialog_idx ) ) yield return null;

		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();
		yield break;
	}
	
	public override IEnumerator receiver( GameObject obj )
	{
		CtrlObject ctrlObj = obj.GetComponent<CtrlObject>();
		// While a request is in flight every button press is ignored, but base.receiver is still
		// called afterwards for every object.
		if( !SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() ) {
			if( ctrlObj.strVal.Equals( "bt_get" ) ) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// intVal was set to achievement_id in createList, which makes this lookup find the
				// row's entry.
				PlayerBegginerAchievement achievement = mAchievementList.Find( ( PlayerBegginerAchievement x ) => x.achievement_id == ctrlObj.intVal );
				// A cleared but unreceived achievement claims its reward. Otherwise the button
				// acts as a shortcut: REVIEW sends a review write, and any other scene type
				// changes to the phase named by getSceneTypePhaseName.
				if( achievement.is_clear && !achievement.is_receive ) {
					requestBegginerAchievementGetReward( achievement.achievement_id );
				} else {
					if( achievement.scene_type == PlayerBegginerAchievement.SCENE_TYPE.REVIEW ) requestReviewWrite();
					else {
						string phaseName = PlayerBegginerAchievement.getSceneTypePhaseName( achievement.scene_type );
						SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changePhase( phaseName );
					}
				}
			} else if( ctrlObj.strVal.Equals( "bt_receive_result" ) ) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mDialogIdx );
			} else if( ctrlObj.strVal.Equals( "bt_tips" ) ) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				PlayerBegginerAchievement achievement = mAchievementList.Find( ( PlayerBegginerAchievement x ) => x.achievement_id == ctrlObj.intVal );
				SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView( achievement.url );
			} else if( ctrlObj.strVal.Equals( "HeaderFrame_EventButtonBack" ) ) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.backPhase();
			} else if( ctrlObj.strVal.Equals( "dlg_bt_ok" ) && !SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ) {
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				if( SingletonMonoBehaviour<TutorialCtrl>.Instance.isFinish ) {
					if( SingletonMonoBehaviour<TutorialCtrl>.Instance.isRePlay ) {
						SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial = false;
						SingletonMonoBehaviour<TutorialCtrl>.Instance.changeNextPhase();
					} else {
						SingletonMonoBehaviour<NetworkCtrl>.Instance.player_tutorial_finish( requestTutorialFinishSuccess );
					}
				} else yield return StartCoroutine( nextTutorial() );
			}
		}
		
		yield return StartCoroutine( base.receiver( obj ) );
	}
	
	private void createList()
	{
		// Existing rows are destroyed from the end before rebuilding, so a rebuild never keeps
		// stale rows.
		while( mItemObjList.Count != 0 ) {
			GameObject item_obj = mItemObjList[mItemObjList.Count-1];
			NGUITools.Destroy( item_obj );
			mItemObjList.Remove( item_obj );
		}
		mItemObjList.Clear();

		for( int idx=0; idx<mAchievementList.Count; ++idx ) {
			PlayerBegginerAchievement achievement = mAchievementList[idx];
			GameObject item_obj = NGUITools.AddChild( mGridObj, mBaseItemObj );
			NGUITools.SetActive( item_obj, true );
			// Zero-padded index names, for example idx 3 gives "00000003", sort as text in the
			// same order as the indexes.
			item_obj.name = string.Format( "{0:D8}", idx );
			
			WidgetCollectionCtrl widget_ctrl = item_obj.GetComponent<WidgetCollectionCtrl>();
			widget_ctrl.scanWidgets( item_obj );

			widget_ctrl.setLabel( "label_title", achievement.title );
			widget_ctrl.setLabel( "label_reward_text", achievement.reward_text );

			GameObject bt_get_obj = Util.findChildRecursion( item_obj.transform, "bt_get" );
			CtrlObject ctrl_obj = bt_get_obj.GetComponent<CtrlObject>();
			// Both buttons carry the achievement_id so receiver and updateList can look up the
			// achievement.
			ctrl_obj.intVal = achievement.achievement_id;

			GameObject bt_tips_obj = Util.findChildRecursion( item_obj.transform, "bt_tips" );
			ctrl_obj = bt_tips_obj.GetComponent<CtrlObject>();
			ctrl_obj.intVal = achievement.achievement_id;
			// The tips button is hidden when the achievement has no url.
			NGUITools.SetActive( bt_tips_obj, !string.IsNullOrEmpty( achievement.url ) );

			mItemObjList.Add( item_obj );
		}
		// Row states are set before Reposition lays out the grid, and the panel is then scrolled
		// to page 0.
		updateList();

		UIGrid_Ex grid_Ex = mGridObj.GetComponent<UIGrid_Ex>();
		grid_Ex.Reposition();

		UIDraggablePanel_Ex panel = mFlickPanelObj.GetComponent<UIDraggablePanel_Ex>();
		panel.setPageForcus( 0, false );
	}

	private void updateList()
	{
		foreach( GameObject obj in mItemObjList ) {
			WidgetCollectionCtrl widget_ctrl = obj.GetComponent<WidgetCollectionCtrl>();

			GameObject bt_get_obj = Util.findChildRecursion( obj.transform, "bt_get" );
			CtrlObject ctrl_obj = bt_get_obj.GetComponent<CtrlObject>();
			PlayerBegginerAchievement achievement = mAchievementList.Find( ( PlayerBegginerAchievement x ) => x.achievement_id == ctrl_obj.intVal );
			// For NONE, the get button appears only when a reward can be claimed, and label_none
			// is shown while the achievement is uncleared. For other scene types, the button stays
			// visible until the achievement is both cleared and received, so it either navigates
			// or claims.
			if( achievement.scene_type == PlayerBegginerAchievement.SCENE_TYPE.NONE ) {
				NGUITools.SetActive( bt_get_obj, achievement.is_clear && !achievement.is_receive );
				NGUITools.SetActive( widget_ctrl.getLabel( "label_none" ).gameObject, !achievement.is_clear );
			} else {
				NGUITools.SetActive( bt_get_obj, !achievement.is_clear || !achievement.is_receive );
				NGUITools.SetActive( widget_ctrl.getLabel( "label_none" ).gameObject, false );
			}

			NGUITools.SetActive( widget_ctrl.getSprite( "sprite_clear" ).gameObject, achievement.is_clear && achievement.is_receive );

			// At tutorial index 100 the texts are set whatever the state. Otherwise they change
			// only for unreceived achievements: a cleared one gets the fixed claim caption and an
			// uncleared one gets its scene-specific text.
			if( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 100 ) {
				string format = PlayerBegginerAchievement.getSceneTypeButtonName( achievement.scene_type );
				if( achievement.scene_type == PlayerBegginerAchievement.SCENE_TYPE.NONE ) {
					// Progress is shown as received over count minus one. With 6 achievements
					// max_val is 5; 2 received gives 2 and 5, and 6 received is clamped to 5.
					int max_val = mAchievementList.Count-1;
					int cur_val = Mathf.Clamp( mAchievementList.FindAll( ( PlayerBegginerAchievement x ) => x.is_clear && x.is_receive ).Count, 0, max_val );
					widget_ctrl.setLabel( "label_none", string.Format( format, cur_val, max_val ) );
				} else {
					widget_ctrl.setLabel( "label_bt_get", format );
				}
			} else {
				if( !achievement.is_receive ) {
					if( achievement.is_clear ) widget_ctrl.setLabel( "label_bt_get", "報酬獲得" );
					else {
						string format = PlayerBegginerAchievement.getSceneTypeButtonName( achievement.scene_type );
						if( achievement.scene_type == PlayerBegginerAchievement.SCENE_TYPE.NONE ) {
							int max_val = mAchievementList.Count-1;
							int cur_val = Mathf.Clamp( mAchievementList.FindAll( ( PlayerBegginerAchievement x ) => x.is_clear && x.is_receive ).Count, 0, max_val );
							widget_ctrl.setLabel( "label_none", string.Format( format, cur_val, max_val ) );
						} else {
							widget_ctrl.setLabel( "label_bt_get", format );
						}
					}
				}
			}
		}
	}

	private void requestBegginerAchievementList()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_beginner_achievement_list_get( requestBeginnerAchievementListSuccess );
	}

	private void requestBegginerAchievementGetReward( int achievement_id )
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_beginner_achievement_get_reward( requestBeginnerAchievementGetRewardSuccess, achievement_id );
	}

	private void requestReviewWrite()
	{
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_review_write( requestReviewWriteSuccess );
	}
	
	private void requestBeginnerAchievementListSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP msg = (RequestAPItoMSGP)nobj;
		// Sorting by id keeps the row order stable between fetches because createList walks the
		// list by index.
		mAchievementList = Cymemex.Server.Response.Data.createResponseDataList<PlayerBegginerAchievement>( msg.response["achievement_list"] as IList );
		mAchievementList.Sort( ( PlayerBegginerAchievement x, PlayerBegginerAchievement y ) => x.achievement_id - y.achievement_id );

		// The flag is consumed here so only the re-fetch it was set for refreshes the rows.
		if( mIsUpdate ) {
			mIsUpdate = false;
			updateList();
		}
	}

	private void requestBeginnerAchievementGetRewardSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP msg = (RequestAPItoMSGP)nobj;
		// The result dialog shows the server's caption and message, and its OK button sends
		// "bt_receive_result", which receiver uses to play it out.
		mDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
		OkDialog ok_dlg = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>( mDialogIdx );
		ok_dlg.caption = msg.response["result_caption"].ToString();
		ok_dlg.body = msg.response["result_message"].ToString();
		ok_dlg.setCtrlTypeOkBt( 0, "bt_receive_result" );
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( mDialogIdx );

		// The re-fetch updates claim and clear states in place through updateList.
		mIsUpdate = true;
		// 一覧の再取得
		requestBegginerAchievementList();
	}

	private void requestReviewWriteSuccess( RequestBase nobj )
	{
		// Only a zero err_code sets the refresh flag and opens the market URL; any other code goes
		// to requestFailure.
		if( nobj.head.err_code == 0 ) {
			mIsUpdate = true;
			// 一覧の再取得
			requestBegginerAchievementList();
			// マーケットに飛ばす
			Application.OpenURL( Config.MarketUrl );
		} else {
			requestFailure( nobj );
		}
	}

	private void requestTutorialFinishSuccess( RequestBase nobj )
	{
		// Does the same as the replay branch in receiver, but also marks the player's tutorial as
		// finished.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setTutorialFinish( true );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial = false;
		SingletonMonoBehaviour<TutorialCtrl>.Instance.changeNextPhase();
	}
}
