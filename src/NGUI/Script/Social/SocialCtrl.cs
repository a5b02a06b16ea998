using UnityEngine;

/// <summary>
/// Drives mail and social posting through helper components on this GameObject. mIsProc stays true
/// from a request until its callback or a logout, and mIsPostSuccess holds the last callback's
/// result.
/// </summary>
public class SocialCtrl : SingletonMonoBehaviour< SocialCtrl > {
	private SocialNetworkingHelper mSnHelper = null;
	private MailComposeHelper mMcHelper = null;
	public bool mIsPostSuccess = false;
	public bool mIsProc = false;

	protected override void Awake()
	{
		base.Awake();

		if( !CheckInstance() )
		{
			return;
		}

		init();
	}
	
	private void init()
	{
		// The helpers are looked up only on this GameObject and stay null if the component is
		// absent.
		if( mSnHelper == null )
		{
			mSnHelper = GetComponent< SocialNetworkingHelper >();
		}
		if( mMcHelper == null )
		{
			mMcHelper = GetComponent< MailComposeHelper >();
		}
		mIsPostSuccess = false;
		mIsProc = false;
	}
	
	/// <summary>
	/// email作成画面を開く
	/// </summary>
	/// <param name="to_address"> 送信先 </param>
	/// <param name="title"> タイトル </param>
	/// <param name="body"> 本文 </param>
	public void openMail( string to_address, string title, string body ) 
	{
		mIsProc = true;
		// Cleared before the request so a success from an earlier post is not read while this one
		// is pending.
		mIsPostSuccess = false;
		mMcHelper.startMailComposer( to_address, title, body , false, onMailComposerFinished );
	}
	
	/// <summary>
	/// emailが利用可能かどうか
	/// </summary>
	public bool isMailAvailable() 
	{
		return mMcHelper.isEmailAvailable();

	}
	
	/// <summary>
	/// twitter投稿
	/// </summary>
	/// <param name="msg"> 送信物 </param>
	public void postTwitter( string msg )
	{
		mIsProc = true;
		mIsPostSuccess = false;
		mSnHelper.postTwitter( msg, onTwitterEventHandler );
	}
	
	/// <summary>
	/// twitter ログアウト
	/// </summary>
	public void logoutTwitter()
	{
		mSnHelper.logoutTwitter();
		
		// Logout clears mIsProc directly and leaves mIsPostSuccess as it was.
		mIsProc = false;
	}
	
	/// <summary>
	/// FaceBook投稿
	/// </summary>
	/// <param name="msg"> 送信物 </param>
	public void postFaceBook( string msg )
	{
		mIsProc = true;
		mIsPostSuccess = false;
		mSnHelper.postFaceBook( msg, onFaceBookEventHandler );
	}
	
	/// <summary>
	/// FaceBook ログアウト
	/// </summary>
	public void logoutFaceBook()
	{
		mSnHelper.logoutFaceBook();
		
		mIsProc = false;
	}
	
	/// <summary>
	/// GooglePlus投稿
	/// </summary>
	/// <param name="msg"> 送信物 </param>
	public void postGooglePlus( string msg, string uri )
	{
		mIsProc = true;
		mIsPostSuccess = false;
		mSnHelper.postGooglePlusShare( msg, uri, onGooglePlusEventHandler );
	}
	
	/// <summary>
	/// GooglePlus ログアウト
	/// </summary>
	public void logoutGooglePlusShare()
	{
		mSnHelper.logoutGooglePlusShare();
		
		mIsProc = false;
	}
	
	private void onMailComposerFinished( bool is_success ) {
		mIsPostSuccess = is_success;
		
		mIsProc = false;
	}
	
	private void onTwitterEventHandler( bool is_success )
	{
		mIsPostSuccess = is_success;
		
		mIsProc = false;
	}

	private void onFaceBookEventHandler( bool is_success )
	{
		mIsPostSuccess = is_success;
		
		mIsProc = false;
	}

	private void onGooglePlusEventHandler( bool is_success )
	{
		mIsPostSuccess = is_success;
		
		mIsProc = false;
	}
}
