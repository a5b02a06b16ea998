using UnityEngine;

/// <summary>
/// レース結果複数ボタン選択ダイアログ.
/// </summary>
public class RaceResultMulutiDialog : MonoBehaviour {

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
	/// ボタン「OK」
	/// </summary>
	private GameObject mButtonOkObj;


	/// <summary>
	/// ボタンの表示設定
	/// </summary>
	public enum BUTTON_TYPE {

		/// <summary>
		///  2択選択
		/// </summary>
		TWO,

		/// <summary>
		///  1択選択
		/// </summary>
		ONE,
	};


	/// <summary>
	/// 再生中
	/// </summary>
	public bool isPlay
	{
		get {
			UiSlideIn uiSlideIn	= mSlideInObj.GetComponent<UiSlideIn>();
			return uiSlideIn.isPlay;
		}
	}

	/// <summary>
	/// <Awake> メソッド.
	/// 初期化.
	/// </summary>
	private void Awake () {
		mBackGroundObj	= Util.findChildRecursion( gameObject.transform, "BackGround" );
		mSlideInObj		= Util.findChildRecursion( gameObject.transform, "SlideIn" );

		GameObject buttonsObj				= Util.findChildRecursion( mSlideInObj.transform, "Buttons" );
		mButtonYesObj						= Util.findChildRecursion( buttonsObj.transform, "Button0" );
		mButtonNoObj						= Util.findChildRecursion( buttonsObj.transform, "Button1" );
		// Button2 is the OK button used by the one-choice layout.
		mButtonOkObj						= Util.findChildRecursion( buttonsObj.transform, "Button2" );

		// Every dialog starts with the Yes/No layout until setButtonType is called.
		setButtonType( BUTTON_TYPE.TWO );

		// ダイアログの背景部分を非表示に
		setVisibleBackGround( false );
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
	/// ボタンタイプを変える.
	/// </summary>
	/// <param name="button_type">Button type.</param>
	public void setButtonType( BUTTON_TYPE button_type ) {
		// Any value other than TWO gives the OK-only layout. The two layouts never show together.
		if( button_type == BUTTON_TYPE.TWO ) {
			mButtonYesObj.SetActive( true );
			mButtonNoObj.SetActive( true );
			mButtonOkObj.SetActive( false );
		} else {
			mButtonYesObj.SetActive( false );
			mButtonNoObj.SetActive( false );
			mButtonOkObj.SetActive( true );
		}
	}

	/// <summary>
	/// 「はい」ボタンが押されたとき、コントロールオブジェクトから送受信値を受け取るための値を設定する.
	/// </summary>
	/// <param name="int_val">整数値.</param>
	/// <param name="str_val">文字列値.</param>
	public void setYesButtonCtrl( int int_val, string str_val ) {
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
	/// 「OK」ボタンが押されたとき、コントロールオブジェクトから送受信値を受け取るための値を設定する.
	/// </summary>
	/// <param name="int_val">整数値.</param>
	/// <param name="str_val">文字列値.</param>
	public void setOkButtonCtrl( int int_val, string str_val ) {
		CtrlObject buttonNoCtrl		= mButtonOkObj.GetComponent<CtrlObject>();
		buttonNoCtrl.intVal			= int_val;
		buttonNoCtrl.strVal			= str_val;
	}

	/// <summary>
	/// ダイアログの背景表示を制御
	/// </summary>
	/// <param name="is_visible">If set to <c>true</c> is visible.</param>
	private void setVisibleBackGround( bool is_visible ) {
		Vector3 localPosition		= mBackGroundObj.transform.localPosition;
		// Unlike the comment dialog, x is always reset to 0 here, and only the active flag hides
		// the background.
		localPosition.x				= 0;
		mBackGroundObj.transform.localPosition	= localPosition;
		NGUITools.SetActive( mBackGroundObj, is_visible );
	}
}
