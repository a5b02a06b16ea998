/*
 * Wraps the Noah SDK for the game. Awake creates a child NoahHandler that tracks connection state,
 * and the other calls go straight to the SDK singleton. The GUID passed to setGUID is also kept
 * locally, because isSupported and setShowOffer both refuse to work until it is non-empty. Banner
 * and offer-wall display are each gated by the SDK's own flags, so calls made while those flags
 * are off do nothing.
 */
using UnityEngine;

public class NoahCtrl : SingletonMonoBehaviour< NoahCtrl > {
	private NoahHandler mNoarHandler = null;
	private string mGuid;
	private NoahUnity.Noah.BannerSize mBannerSize;

	public bool isConnected { get { return( mNoarHandler.isConnected ); } }
	public bool isConnectFailed { get { return( mNoarHandler.isConnectFailed ); } }
	public bool isSetupGUID { get { return( mNoarHandler.isSetupGUID ); } }
	public bool isOfferOpen { get { return( mNoarHandler.isOfferOpen ); } }
	/// <summary>
	/// True only when there is a live connection and setGUID has stored a GUID.
	/// </summary>
	public bool isSupported { get { return( mNoarHandler.isConnected && !string.IsNullOrEmpty( mGuid ) ); } }
	
	public bool isSupportedOffer{
		get{
			return NoahUnity.Noah.Instance.GetOfferFlag();
		}
	}

    /// <summary>
    /// iPadかどうか
    /// </summary>
    public bool isIPad {
        get {
            return false;
        }
    }

	protected override void Awake()
	{
		base.Awake();
		// A duplicate instance stops here with mNoarHandler left null, so the state properties
		// above are only usable on the instance that passes this check.
		if( !CheckInstance() )
		{
			return;
		}
		mNoarHandler = NGUITools.AddChild<NoahHandler>( gameObject );
		mNoarHandler.name = "Noah";

		mGuid = string.Empty;

		mBannerSize = NoahUnity.Noah.BannerSize.BANNER_ADSIZE_SMART;
        mBannerSize = NoahUnity.Noah.BannerSize.BANNER_ADSIZE_SMART_IMPRESSIONATRICE;
	}

	/// <summary>
	/// Noah SDK接続処理
	/// </summary>
	public void connect()
	{
		if( !mNoarHandler.isConnected )
		{
			mNoarHandler.connect();
		}
	}

	/// <summary>
	/// GUID設定
	/// </summary>
	public void setGUID( string guid )
	{
		mGuid = guid;
		NoahUnity.Noah.Instance.SetGUID( guid );
	}
	
	public bool getOfferFlag()
	{
		return NoahUnity.Noah.Instance.GetOfferFlag()  ;
	}
	
	public bool getHasNewOffer()
	{
		return NoahUnity.Noah.Instance.HasNewOffer()  ;
	}
	
	/// <summary>
	/// バナー表示/非表示設定
	/// </summary>

	public void setShowBanner( bool is_open )
	{
		if(!NoahUnity.Noah.Instance.GetBannerFlag()) return;
		
		if( is_open )
		{
			int high= 0;
			NoahUnity.Noah.Instance.ShowBannerView(  mBannerSize, high, 0.0f );
		}
		else
		{
			NoahUnity.Noah.Instance.CloseBanner();
		}
	}

	/// <summary>
	/// オファーウォール 表示/非表示設定
	/// </summary>
	public void setShowOffer( bool is_open )
	{
		// Returns silently while offers are disabled, or before setGUID has stored a non-empty
		// GUID.
		if(!NoahUnity.Noah.Instance.GetOfferFlag()) return;
		
		if( string.IsNullOrEmpty( mGuid ) )
		{
			return;
		}	
		
		if( is_open )
		{
			NoahUnity.Noah.Instance.Offer( mGuid, NoahUnity.Noah.Orientation.ORIENTATION_LANDSCAPE );
		}
		else
		{
			NoahUnity.Noah.Instance.CloseOffer();
		}
	}
}
