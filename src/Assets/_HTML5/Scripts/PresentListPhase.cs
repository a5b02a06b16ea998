/*
 * Shows the player's presents from the server, lets the player claim one or all of them, and
 * filters the shown rows by tab. initPhase gathers the tweens, widgets and list control.
 * startPhase clears the list, requests the presents and plays the slide-in tweens. Each list
 * response stores the full list in mPresentList, and initPresentPanelListCtrl rebuilds the panel
 * from a filtered copy. A claim sends present ids to the server and shows a result dialog; that
 * dialog's OK fetches the present list, player data and card list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレゼント付与確認フェーズ.
/// </summary>
public class PresentListPhase : BaseHomePhase
{
	/// <summary>
	/// フェーズ名
	/// </summary>
	public const string PHASE_NAME = "PresentListPhase";

	/// <summary>
	///  ダイアログボタン：獲得結果Ok
	/// </summary>
	private const string DLG_BT_RECIEVE_RESULT_OK				= "DialogRecieveResultOk";

	/// <summary>
	/// UI演出の使用リスト
	/// </summary>
	private List<BaseUiTween> mUiSlideList;

	/// <summary>
	/// ウィジェット管理
	/// </summary>
	private WidgetCollectionCtrl widgetCtrl;
	
	/// <summary>
	/// プレゼントリストコントロール
	/// </summary>
	private PresentPanelListCtrl mPresentPanelListCtrl;

	/// <summary>
	/// 獲得結果完了ダイアログID
	/// </summary>
	private int mRecieveResultDialogId;

	/// <summary>
	/// プレゼントリスト
	/// </summary>
	private List<Present> mPresentList;
	
	/// <summary>
	/// プレゼントリストのタブ
	/// </summary>
	private enum TAB_TYPE
	{
		ALL		= 0,
		CARD	= 1,
		ETC		= 2,
	};
	/// <summary>
	/// Current tab filter. As an enum field it starts at ALL (0), so every present is shown until a
	/// tab is chosen.
	/// </summary>
	private TAB_TYPE mTabType;

	// <summary>
	// フェーズ開始処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator initPhase ()
	{
		// ヘッダーとフレーム部分のパネルを使用リストに登録
		this.mUiSlideList		= new List<BaseUiTween>();
		// Header tweens and this phase's own tweens share one list. This lets startPhase and
		// exitPhase play them together and wait until none is still playing.
		this.mUiSlideList.AddRange( SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>() );
		this.mUiSlideList.AddRange( transform.GetComponentsInChildren<BaseUiTween>() );

		this.widgetCtrl		= this.gameObject.GetComponent<WidgetCollectionCtrl>();
		// Scans this object's widgets so initPresentPanelListCtrl can later set label_warning_msg
		// through widgetCtrl.
		this.widgetCtrl.scanWidgets( this.gameObject );

		this.mPresentPanelListCtrl			= this.transform.GetComponentInChildren<PresentPanelListCtrl>();

		// Starts empty so initPresentPanelListCtrl has a list to copy before the first server
		// response arrives.
		this.mPresentList					= new List<Present>();

		yield return StartCoroutine( base.initPhase() );
	}

	// <summary>
	// フェーズ開始処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator startPhase() {

		SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow( CommonUiHeaderCtrl.HEADER_TYPE.FRAME, CommonUiHeaderCtrl.CAPTION_TYPE.PRESENT_LIST );

		// フェードインしていなかった場合はフェードインさせる
		if( SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isClose ) {
			SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeIn();
			while( ! SingletonMonoBehaviour<FadeEffectCtrl>.Instance.isOpen ) { yield return null; }
		}
		
		// プレゼントリストを空の状態で表示
		this.mPresentPanelListCtrl.init( new List<Present>() );

		// プレゼント所持リストを取得
		SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_present_list( new RequestBase.requestDelegat(requestPlayerGetPresentListSuccess) );

		// 演出開始
		foreach( BaseUiTween slide in this.mUiSlideList ) {
			slide.playIn();
		}
		// Waits until no tween in mUiSlideList reports isPlay; only then does the base startPhase
		// run.
		while( this.mUiSlideList.FindIndex(delegate(BaseUiTween x) { return x.isPlay; }) >= 0 ) { yield return null; }

		yield return StartCoroutine( base.startPhase() );
	}

	// <summary>
	// フェーズ終了処理
	// </summary>
	// <returns>The phase.</returns>
	public override IEnumerator exitPhase() {
		
		// Frees the receive-result dialog by its stored id before the exit tweens play.
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mRecieveResultDialogId );

		this.mUiSlideList.ForEach(delegate( BaseUiTween x ) {
			x.playOut();
		});
		while( this.mUiSlideList.FindIndex(delegate(BaseUiTween x) { return x.isPlay; }) >= 0 ) {
			yield return null;
		}

		yield return StartCoroutine( base.exitPhase() );
	}

	// <summary>
	// ボタンが押されたときの処理
	// </summary>
	// <returns>The receiver.</returns>
	// <param name="obj">Object.</param>
	public override IEnumerator receiver( GameObject obj) {
		
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		
		switch( obj.name ) {
			
			// 戻るボタン
		case "bt_com_back":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_03 );
			manager.backPhase();
			break;

			// 全て受け取るボタン
		case "bt_recieve_all":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );

			// 獲得リクエスト送信
			List<string> present_idx_list = new List<string>();
			// Walks the shown list from last to first, so with three rows the ids go in as rows 2,
			// 1, 0. It reads the panel control's presentList, which is the tab-filtered copy, so
			// on the card tab only card presents are claimed.
			for( int i = this.mPresentPanelListCtrl.presentList.Count - 1 ; i >= 0; --i ) {
				Present present = this.mPresentPanelListCtrl.presentList[i];
				present_idx_list.Add( present.present_idx );
			}
			// All collected ids go in one request; success is handled by
			// requestPlayerRecievePresentSuccess.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_recieve_present( new RequestBase.requestDelegat(requestPlayerRecievePresentSuccess), present_idx_list.ToArray() );
			break;

			// 項目ボタン
		case "bt_receive":
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );

			// intVal is the list index that PresentPanelCtrl.init stored on this row's bt_receive
			// button, and getPresentPanelCtrl maps it back to the grid cell.
			PresentPanelCtrl item_ctrl = this.mPresentPanelListCtrl.getPresentPanelCtrl( ctrl.intVal );
			// 獲得リクエスト送信
			List<string> present_idx_list_ = new List<string>();
			present_idx_list_.Add( item_ctrl.present.present_idx );
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_recieve_present( new RequestBase.requestDelegat(requestPlayerRecievePresentSuccess), present_idx_list_.ToArray() );
			break;

		default:
			// Dialog buttons are told apart by CtrlObject.strVal, not by object name.
			switch( ctrl.strVal ) {
			
				// 獲得結果Okボタン(操作ロックして通信を開始)
			case DLG_BT_RECIEVE_RESULT_OK:
				// After a claim, three requests go out one after another to refresh the list, the
				// player data and the card list, and each has its own success handler.
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				// ダイアログを閉じる
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mRecieveResultDialogId );

				// プレゼント所持リストを取得
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_present_list( new RequestBase.requestDelegat(requestPlayerGetPresentListSuccess) );
				// プレイヤーデータ取得(ローンチパックを非表示に)
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_data( new RequestBase.requestDelegat(requesPlayerGetDataSuccess) );
				// マイカード・カード一覧取得(制限解除のため)
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_card_list( new RequestBase.requestDelegat(requestPlayerGetCardListSuccess) );

				break;
					
			case DLG_BT_COMMON_ERROR_OK:
				SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog( mCommonErrorDialogId );
				// Waits for the error dialog's out animation to end before releasing it and
				// retrying the list request.
				while( SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mCommonErrorDialogId) ) { yield return null; }

				// ダイアログを破棄
				SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog( mCommonErrorDialogId );

				// やり直し
				SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_present_list( new RequestBase.requestDelegat(requestPlayerGetPresentListSuccess) );
				break;

			default:
				// Any other button goes to the base receiver, and this coroutine waits for it to
				// finish.
				yield return StartCoroutine( base.receiver(obj) );
				break;
			}
			break;
		}
		yield break;
	}

	/// <summary>
	/// プレゼントリストに絞り込みを適用させる(Tab押下と同義)
	/// </summary>
	/// <param name="tab_type">タブの種類</param>
	private void initPresentPanelListCtrl(TAB_TYPE tab_type) {

		this.mTabType = tab_type;
		// Filters a copy so mPresentList keeps every present; each tab switch starts again from
		// the full list.
		List<Present> list_all		= new List<Present>( this.mPresentList.ToArray() );
		switch( this.mTabType ){
		case TAB_TYPE.CARD:
			// Keeps only presents of type CARD: from [CARD, ETC, CARD] two remain. TAB_TYPE.ALL
			// matches no case, so nothing is removed.
			list_all.RemoveAll(delegate(Present x) { return !(x.present_type.Equals(Present.PRESENT_TYPE.CARD)); });
			break;
		case TAB_TYPE.ETC:
			list_all.RemoveAll(delegate(Present x) { return !(x.present_type.Equals(Present.PRESENT_TYPE.ETC)); });
			break;
		}
		if( list_all != null ){
			this.mPresentPanelListCtrl.init( list_all );

			// An empty filtered list gets the no-presents text; otherwise the retention notice is
			// shown.
			string msg = list_all.Count == 0 ? "プレゼントがありません" : "※プレゼントは付与から[FFB10B]1ヶ月経過[FFFFFF]すると消滅します\n※プレゼントは[FFB10B]新着100件[-]まで表示されます";
			widgetCtrl.setLabel( "label_warning_msg",  msg );

			// OverlayPanel is shown only when at least one present remains after filtering.
			NGUITools.SetActive(Util.findChildRecursion(this.transform, "OverlayPanel"), !(list_all.Count==0));
		}

	}

	/// <summary>
	/// タブボタン「すべて」通知
	/// </summary>
	/// <param name="is_check">Is check.</param>
	void OnChangeCheckboxAll( bool is_check )
	{
		// Tab changes are ignored until isFinishEntryAnime is true. An unchecked event only
		// returns, so a switch filters once, for the newly checked tab.
		if( this.isFinishEntryAnime == false ) { return; }
		if( is_check ) {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			this.initPresentPanelListCtrl( TAB_TYPE.ALL );
		}
	}
	
	/// <summary>
	/// タブボタン「カード」通知
	/// </summary>
	/// <param name="is_check">Is check.</param>
	void OnChangeCheckboxCard( bool is_check )
	{
		if( this.isFinishEntryAnime == false ) { return; }
		if( is_check ) {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			this.initPresentPanelListCtrl( TAB_TYPE.CARD );
		}
	}
	
	/// <summary>
	/// タブボタン「その他」通知
	/// </summary>
	/// <param name="is_check">Is check.</param>
	void OnChangeCheckboxEtc( bool is_check )
	{
		if( this.isFinishEntryAnime == false ) { return; }
		if( is_check ) {
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
			this.initPresentPanelListCtrl( TAB_TYPE.ETC );
		}
	}
	

	/// <summary>
	/// プレゼント獲得リストリクエスト成功通知
	/// </summary>
	/// <param name="nobj">Nobj.</param>
	void requestPlayerGetPresentListSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP response_obj = (RequestAPItoMSGP)nobj;
		
		// Replaces the full list with the parsed present_list array. The last chosen tab is then
		// applied again, so a refresh after a claim keeps the current filter.
		this.mPresentList		= Cymemex.Server.Response.Data.createResponseDataList<Present>( response_obj.response["present_list"] as System.Collections.IList );

		// 表示切替
		this.initPresentPanelListCtrl( this.mTabType );
	}

	/// <summary>
	/// プレゼント獲得リクエスト成功通知
	/// </summary>
	/// <param name="nobj">Nobj.</param>
	void requestPlayerRecievePresentSuccess( RequestBase nobj )
	{
		// Only ERROR_CODE.NONE reads the response; any other code goes to requestFailure.
		switch( nobj.head.err_code ) {
		case Head.ERROR_CODE.NONE:
			RequestAPItoMSGP response_obj = (RequestAPItoMSGP)nobj;
			
			// Caption and message text for the result dialog come straight from the server
			// response.
			string result_caption	= response_obj.response["result_caption"].ToString();
			string result_message	= response_obj.response["result_message"].ToString();

			// ゲット結果表示
			if( ! SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog( mRecieveResultDialogId ) ) {
				// The OkDialog is registered once and reused for later claims. Its OK button
				// carries DLG_BT_RECIEVE_RESULT_OK, which receiver handles.
				mRecieveResultDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( "Prefabs/Common/Dialog/OkDialog" );
			}
			OkDialog result_dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>( mRecieveResultDialogId );
			result_dialog.setLabelCaption( result_caption );
			result_dialog.setLabelBody( result_message );
			result_dialog.setCtrlTypeOkBt( 0, DLG_BT_RECIEVE_RESULT_OK );
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog( mRecieveResultDialogId, true );
			break;
			
		default:
			requestFailure( nobj );
			break;
		}
	}

	/// <summary>
	/// プレイヤ情報取得リクエスト成功通知
	/// </summary>
	/// <param name="nobj">Nobj.</param>
	void requesPlayerGetDataSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP response_obj = (RequestAPItoMSGP)nobj;

		// プレイヤーデータを取得
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer( response_obj.response["player"] as System.Collections.IDictionary );
	}

	/// <summary>
	/// プレイヤー所持カードリストリクエスト成功通知
	/// </summary>
	/// <param name="nobj">Nobj.</param>
	void requestPlayerGetCardListSuccess( RequestBase nobj )
	{
		RequestAPItoMSGP response_obj = (RequestAPItoMSGP)nobj;

		// カード情報を保存
		List<CardBag> cardBagList	= Cymemex.Server.Response.Data.createResponseDataList<CardBag>( response_obj.response["card_list"] as System.Collections.IList );
		// num and num_max are parsed from their string forms and passed with the card array to
		// updateCardList.
		int num							= int.Parse( response_obj.response["num"].ToString() );
		int num_max						= int.Parse( response_obj.response["num_max"].ToString() );
		// カードリストを更新
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.updateCardList( cardBagList.ToArray(), num, num_max );
	}

}
