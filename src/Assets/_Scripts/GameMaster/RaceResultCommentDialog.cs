/*
 * Drives a comment-choice dialog: a slide-in panel with yes and no buttons, a body label, and a
 * popup list filled with every comment from the master comment data. Awake caches the child
 * objects by name, so every property and method here needs Awake to have run first. Each frame,
 * Update hides the buttons and body while the popup is open. playIn and playOut also show or hide
 * the background, while the Only variants move just the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// レース結果コメント変更ダイアログ.
/// </summary>
public class RaceResultCommentDialog : MonoBehaviour {

	/// <summary>
	/// 背景
	/// </summary>
	private GameObject mBackGroundObj;

	/// <summary>
	/// スライドインのオブジェクト
	/// </summary>
	private GameObject mSlideInObj;

	/// <summary>
	/// ボタン「はい」
	/// </summary>
	private GameObject mButtonYesObj;

	/// <summary>
	/// ボタン「いいえ」
	/// </summary>
	private GameObject mButtonNoObj;

	/// <summary>
	/// ポップアップリスト
	/// </summary>
	private GameObject mPopupListObj;

	/// <summary>
	/// ボディーのオブジェクト
	/// </summary>
	private GameObject mLabelBodyObj;


	/// <summary>
	/// 再生中
	/// </summary>
	public bool isPlay
	{
		get {
			// isPlay reflects the UiSlideIn on the SlideIn object, so callers can wait for either
			// slide to finish.
			UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
			return uiSlideIn.isPlay;
		}
	}

	// ポップアップで現在選択している文字列
	public string selection {
		get {
			// selection reads and writes the UIPopupList on the PopupList child directly, with no
			// field of its own.
			UIPopupList uiPopupList	= mPopupListObj.GetComponent<UIPopupList>();
			return uiPopupList.selection;
		}
		set {
			UIPopupList uiPopupList	= mPopupListObj.GetComponent<UIPopupList>();
			uiPopupList.selection	= value;
		}
	}

	// ポップアップの候補
	public List<string> items {
		get {
			UIPopupList uiPopupList	= mPopupListObj.GetComponent<UIPopupList>();
			return uiPopupList.items;
		}
		set {
			UIPopupList uiPopupList	= mPopupListObj.GetComponent<UIPopupList>();
			uiPopupList.items		= value;
		}
	}

	/// <summary>
	/// <Awake> メソッド.
	/// 初期化.
	/// </summary>
	private void Awake () {
		mBackGroundObj	= Util.findChildRecursion( gameObject.transform, "BackGround" );
		mSlideInObj		= Util.findChildRecursion( gameObject.transform, "SlideIn" );
		
		// The buttons are found by position names: Button0 is yes and Button1 is no.
		GameObject buttonsObj				= Util.findChildRecursion( mSlideInObj.transform, "Buttons" );
		mButtonYesObj						= Util.findChildRecursion( buttonsObj.transform, "Button0" );
		mButtonNoObj						= Util.findChildRecursion( buttonsObj.transform, "Button1" );
		mPopupListObj						= Util.findChildRecursion(mSlideInObj.transform, "PopupList");

		// ポップアップの選択肢として、コメント一覧を使用
		UIPopupList popupList		= mPopupListObj.GetComponent<UIPopupList>();
		// The popup gets a new list built from getCommentList of the master comment data.
		popupList.items				= new List<string>( SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserCommentAll.getCommentList() );
		// The first comment is preselected. With an empty comment list, this index throws
		// ArgumentOutOfRangeException.
		popupList.selection			= popupList.items[0];

		GameObject statusObj				= Util.findChildRecursion( mSlideInObj.transform, "Status" );
		mLabelBodyObj						= Util.findChildRecursion( statusObj.transform, "label_body" );

		// ダイアログの背景部分を非表示に
		setVisibleBackGround( false );
	}

	private void Update() {
		UIPopupList uiPopupList = mPopupListObj.GetComponent<UIPopupList>();
		// Runs every frame, so the yes, no and body objects return as soon as the popup closes.
		NGUITools.SetActive( mButtonYesObj,		! uiPopupList.isOpen );
		NGUITools.SetActive( mButtonNoObj,		! uiPopupList.isOpen );
		NGUITools.SetActive( mLabelBodyObj,		! uiPopupList.isOpen );
	}

	/// <summary>
	/// ダイアログのスライドイン演出を再生する.
	/// </summary>
	public void playIn() {
		UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
		uiSlideIn.playIn();

		// ダイアログの背景部分を表示する
		setVisibleBackGround( true );
	}

	/// <summary>
	/// ダイアログのスライドイン演出を再生する.
	/// </summary>
	public void playInOnly() {
		// Unlike playIn, this leaves the background in whatever state it already has.
		UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
		uiSlideIn.playIn();
	}
	
	/// <summary>
	/// ダイアログのスライドアウト演出を再生する.
	/// </summary>
	public void playOut() {
		UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
		uiSlideIn.playOut();

		// ダイアログの背景部分を非表示にする
		setVisibleBackGround( false );
	}
	
	/// <summary>
	/// ダイアログのスライドアウト演出を再生する.
	/// </summary>
	public void playOutOnly() {
		UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
		uiSlideIn.playOut();
	}

	/// <summary>
	/// タイトルの表示テキストを更新する.
	/// </summary>
	/// <param name="text">Text.</param>
	public void setTitle( string text ) {
		// Title and body labels live on the ListViewItem of the SlideIn object, keyed by label
		// name.
		ListViewItem listViewItem	= mSlideInObj.GetComponent<ListViewItem>();
		listViewItem.setLabel( "title", text );
	}

	/// <summary>
	/// ボディの表示テキストを更新する.
	/// </summary>
	/// <param name="text">Text.</param>
	public void setBody( string text ) {
		ListViewItem listViewItem	= mSlideInObj.GetComponent<ListViewItem>();
		listViewItem.setLabel( "body", text );
	}

	/// <summary>
	/// 「はい」ボタンが押されたとき、コントロールオブジェクトから送受信値を受け取るための値を設定する.
	/// </summary>
	/// <param name="int_val">整数値.</param>
	/// <param name="str_val">文字列値.</param>
	public void setYesButtonCtrl( int int_val, string str_val ) {
		// The values written here come back through this button's CtrlObject when it is pressed.
		CtrlObject buttonYesCtrl	= mButtonYesObj.GetComponent<CtrlObject>();
		buttonYesCtrl.intVal		= int_val;
		buttonYesCtrl.strVal		= str_val;
	}

	/// <summary>
	/// 「いいえ」ボタンが押されたとき、コントロールオブジェクトから送受信値を受け取るための値を設定する.
	/// </summary>
	/// <param name="int_val">整数値.</param>
	/// <param name="str_val">文字列値.</param>
	public void setNoButtonCtrl( int int_val, string str_val ) {
		CtrlObject buttonNoCtrl		= mButtonNoObj.GetComponent<CtrlObject>();
		buttonNoCtrl.intVal			= int_val;
		buttonNoCtrl.strVal			= str_val;
	}

	/// <summary>
	/// ダイアログの背景表示を制御
	/// </summary>
	/// <param name="is_visible">If set to <c>true</c> is visible.</param>
	private void setVisibleBackGround( bool is_visible ) {
		Vector3 localPosition		= mBackGroundObj.transform.localPosition;
		// When hidden, the background is also moved two screen widths to the right: with a
		// 640-wide screen, x becomes 1280. When shown, x goes back to 0.
		localPosition.x				= ( is_visible ) ? 0 : AspectUtility.screenWidth * 2;
		mBackGroundObj.transform.localPosition = localPosition;
		NGUITools.SetActive( mBackGroundObj, is_visible );
	}
}
