using UnityEngine;

/// <summary>
/// アプリケーション設定を保持するクラス.
/// </summary>
public class Config
{
	public const string connect_target = "";
	
	/// <summary>
	/// Falls back to the built-in host when WEB_SERVER_URL is unset. This field must stay declared
	/// above m_asset_server_url, since static initializers run in text order.
	/// </summary>
	private static string m_web_server_url = System.Environment.GetEnvironmentVariable("WEB_SERVER_URL") ?? "http://203.0.113.10";	//!< Webサーバーのパス

	/// <summary>
	/// Derived once when the type loads, so later changes to m_web_server_url do not update it.
	/// </summary>
	private static string m_asset_server_url = string.Format("{0}/bundles/pack_a", m_web_server_url);	//	アセット配信サーバーのパス

	private const string mBundleIdentifer = "com.selvilia.yowapeda";	//!< パッケージ名
	public const string ApplicationName = "弱虫ペダル EXCITING ATTACK";	//!< アプリケーション名

	public const string projectName = "sat_pedal";
	
	// AssetBundle保存先
	public const string assetBundleExtention = ".unity3d";

	/// <summary>
	/// Webサーバーのパスを返す.
	/// </summary>
	/// <returns>Webサーバーのパス</returns>
	public static string web_server_url
	{
		get
		{
			return m_web_server_url;
		}
	}

	/// <summary>
	/// アセット配信サーバーのパスを返す.
	/// </summary>
	/// <returns>アセット配信サーバーのパス</returns>
	public static string asset_server_url
	{
		get
		{
			return m_asset_server_url;
		}
	}
	
	/// <summary>
	/// アプリケーションのバージョンコードを返す.
	/// </summary>
	/// <returns>アプリケーションのバージョンコード</returns>
	public static string application_version_code {get{return "20";}}

	/// <summary>
	/// アプリケーションのバージョン名を返す.
	/// </summary>
	/// <returns>アプリケーションのバージョン名</returns>
	public static string application_version_name {get{return "14011501";}}

	/// <summary>
	/// 各ストアのレビューページURLを取得する
	/// </summary>
	/// <returns>The market URL.</returns>
	public static string MarketUrl{ get {
			return string.Format("https://play.google.com/store/apps/details?id={0}", mBundleIdentifer);
			}
	}
	
	/// <summary>
	/// パッケージ名を返す
	/// </summary>
	/// <returns>パッケージ名</returns>
	public static string BundleIdentifer {
		get {
			return mBundleIdentifer;
		}
	}
	/// <summary>
	/// ダウンロードパス
	/// </summary>
	/// <value>The download path.</value>
	public static string downloadPath{
		get{
			// A low path of "/data" gives "/data/sat_pedal/AssetBundle".
			return MyPath.getLowPath + "/" + projectName + "/AssetBundle";
		}
	}

	/// <summary>
	/// Sets both hosts independently, and the asset URL is not re-derived from the web URL.
	/// </summary>
	public static void setHostUrl( string _web_server_url, string _asset_server_url )
	{
		m_web_server_url = _web_server_url;
		m_asset_server_url = _asset_server_url;
	}
}
