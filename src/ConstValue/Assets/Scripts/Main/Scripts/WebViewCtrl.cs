/*
 * Drives a single WebViewObject on this singleton's GameObject: opening pages, sizing and placing
 * the view, animating it in and out, and routing page messages back into the game. Awake runs init
 * only for the surviving instance. init adds the WebViewObject when none exists and creates a
 * child receiver whose CtrlObject carries each incoming message. setScaleUpAnime and
 * setScaleDownAnime set a state that Update advances every frame through updateScaleAnime. That
 * method resizes the view around a fixed center through setCenterPosWebView and hides it when a
 * scale-down ends.
 */
using UnityEngine;
using System;
using Cymemex.Server;

public class WebViewCtrl : SingletonMonoBehaviour<WebViewCtrl>
{
	public const string WEB_CLOSE_CMD = "web_close";	// ウェブビューを閉じるコマンド
	public const string WEB_RESTART_CMD = "web_restart";// LOGO画面にリダイレクトフラグ

	private WebViewObject mWebViewObject;
	private GameObject mWebViewReceiver;
	/// <summary>
	/// Receives the next message that is not a browser or mail command, instead of GameCtrl. It is
	/// cleared after one delivery.
	/// </summary>
	public GameObject callbackTarget;

	enum ANIME_STATE
	{
		NONE,
		SCALE_UP_ANIME,
		SCALE_DOWN_ANIME,
	}

	private ANIME_STATE mAnimeState;
	private float mAnimeTimer;
	private float mAnimeMaxTime;
	private Vector2 mViewCenterPos;
	private Vector2 mViewScale;
	/// <summary>
	/// mViewScale is the start size of each scale animation and mTargetViewScale its end size, both
	/// as width and height in pixels.
	/// </summary>
	private Vector2 mTargetViewScale;

	/// <summary>
	/// Frame rate captured when init creates the view; setVisibilityWebView restores it whenever
	/// the view is hidden.
	/// </summary>
	private int mTargetFrameRate;

	protected override void Awake()
	{
		base.Awake();

		if (!CheckInstance())
			return;

		init();
	}

	private void init()
	{
		mWebViewObject = this.gameObject.GetComponent<WebViewObject>();
		mAnimeState = ANIME_STATE.NONE;
		mViewCenterPos = Vector2.zero;
		mViewScale = Vector2.zero;
		mTargetViewScale = Vector2.zero;

		// The receiver object and the captured frame rate are set up only on this path, together
		// with the new WebViewObject.
		if (!mWebViewObject)
		{
			mTargetFrameRate = Application.targetFrameRate;

			mWebViewReceiver = new GameObject("WebViewReceiver", typeof(CtrlObject));
			mWebViewReceiver.transform.parent = this.gameObject.transform;

			CtrlObject ctrlObj = mWebViewReceiver.GetComponent<CtrlObject>();
			ctrlObj.callbackType = CtrlObject.CALLBACK_TYPE.GAME_CTRL;
			ctrlObj.functionName = "callbackWebView";
			ctrlObj.functionName = "receiver";
			ctrlObj.strVal = string.Empty;
			ctrlObj.intVal = 0;

			mWebViewObject = this.gameObject.AddComponent<WebViewObject>();
			mWebViewObject.Init(callbackWebViewForPlugin);
		}

	}

	private void Update()
	{
		switch (mAnimeState)
		{
			case ANIME_STATE.NONE:
				break;

			case ANIME_STATE.SCALE_UP_ANIME:
			case ANIME_STATE.SCALE_DOWN_ANIME:
				updateScaleAnime(mAnimeState == ANIME_STATE.SCALE_DOWN_ANIME);
				break;
		}
	}

	/// <summary>
	/// コールバック
	/// </summary>
	private void callbackWebViewForPlugin(string _msg)
	{
		// Messages are split at the first colon into a type and a payload. Only the "browser" and
		// "mail" types are handled here. Everything else, including text without a colon, goes to
		// the receiver below.
		int pos = _msg.IndexOf(":");
		if (pos != -1)
		{
			string type = _msg.Substring(0, pos);
			if ("browser".Equals(type))
			{
				string url = _msg.Substring(pos + 1);
				Application.OpenURL(url);
				return;
			}
			else if ("mail".Equals(type))
			{
				string msg = _msg.Substring(pos + 1);
				// The payload must hold at least three &-separated parts: addresses, title and
				// body.
				string[] ary = msg.Split(new string[1] { "&" } , StringSplitOptions.None);
				string addresses = ary[0];
				string title = ary[1];
				string body = ary[2];
				DataFrameCtrl dfc = DataFrameCtrl.Instance;
				body = body.Replace("＠", "\n");
				// Example: body "ID:{1}＠{3}" becomes "ID:" plus the user id, a newline, then the
				// operating system name. {0} is the player name and {2} the device model.
				body = string.Format(body, dfc.player.player_name, dfc.player.user_id, SystemInfo.deviceModel, SystemInfo.operatingSystem);
				SocialCtrl.Instance.openMail(addresses, title, body);
				return;
			}
		}
		// CtrlObject で反射
		CtrlObject ctrlObj = mWebViewReceiver.GetComponent<CtrlObject>();
		ctrlObj.strVal = _msg;
		// One-shot target: after one message it is cleared, so later messages go to GameCtrl until
		// callbackTarget is set again.
		if (callbackTarget)
		{
			callbackTarget.SendMessage("receiver", mWebViewReceiver);
			callbackTarget = null;
		}
		else
		{
			GameCtrl.Instance.SendMessage("receiver", mWebViewReceiver);
		}
	}

	/// <summary>
	/// ウェブビュー読込
	/// </summary>
	/// <param name="_url">URL</param>
	public void loadUrlWebView(string _url)
	{
		mWebViewObject.LoadURL(_url);
	}

	/// <summary>
	/// ウェブビューの表示/非表示
	/// </summary>
	/// <param name="_visible">表示するか</param>
	public void setVisibilityWebView(bool _visible)
	{
		if (_visible)
		{
		}
		else
		{
			// Restores the frame rate captured in init each time the view is hidden.
			Application.targetFrameRate = mTargetFrameRate;
		}

		GameObject rootUiObj = GameCtrl.Instance.currentManager.uiRootCommonObject;
		// The common UI root's collider is enabled only while the web view is shown.
		rootUiObj.collider.enabled = _visible;
		mWebViewObject.SetVisibility(_visible);

		if (!_visible)
		{
			// iOSでの黒いタイル状の背景が残る問題は空表示で解消されるみたいです
			mWebViewObject.LoadURL("about:blank");
		}
	}

	/// <summary>
	/// ウェブビューのマージン設定
	/// </summary>
	/// <param name="_left">左マージン</param>
	/// <param name="_top">上マージン</param>
	/// <param name="_right">右マージン</param>
	/// <param name="_bottom">下マージン</param>
	public void setMarginsWebView( int _left, int _top, int _right, int _bottom )
	{
		mWebViewObject.SetMargins(_left, _top, _right, _bottom);
	}

	/// <summary>
	/// 中心からのウェブビューのマージン設定
	/// </summary>
	/// <param name="cx">中心ｘ</param>
	/// <param name="cy">中心ｙ</param>
	/// <param name="width">幅</param>
	/// <param name="height">高さ</param>
    public void setCenterPosWebView( int cx, int cy, int width, int height )
    {
        // Example: cx 320, cy 480, width 200 and height 100 on a 640 by 960 area give left 220,
        // top 430, right 220 and bottom 430. Odd sizes lose one pixel to integer division, so a
        // size of 1 gives a zero-size view at the center.
        int left = cx - (width / 2);
        int top = cy - (height / 2);
        int right = AspectUtility.screenWidth - (cx + (width / 2));
        int bottom = AspectUtility.screenHeight - (cy + (height / 2));
        int AspectBar = 0;

        // カメラの表示領域外の帯の分だけマージンを補正
        if ((float)AspectUtility.cam.rect.width < (float)AspectUtility.cam.rect.height)
        {
            // A width smaller than the height means bars at the sides, so half the unused screen
            // width is added to left and right. Otherwise half the unused height is added to top
            // and bottom. Example: Screen.width 800 with a camera rect width of 0.8 adds 80 to
            // each side.
            AspectBar = (int)((Screen.width * (1.0f - AspectUtility.cam.rect.width)) / 2);
            left += AspectBar;
            right += AspectBar;
        }
        else
        {
            AspectBar = (int)((Screen.height * (1.0f - AspectUtility.cam.rect.height)) / 2);
            top += AspectBar;
            bottom += AspectBar;
        }

        mWebViewObject.SetMargins(left, top, right, bottom);
    }

	/// <summary>
	/// スケールアップのセットアップ
	/// </summary>
	/// <param name="cx">中心ｘ</param>
	/// <param name="cy">中心ｙ</param>
	/// <param name="sec">秒数</param>
	/// <param name="width">幅</param>
	/// <param name="height">高さ</param>
	public void setScaleUpAnime( int cx, int cy, float sec, int width, int height )
	{
		mAnimeState = ANIME_STATE.SCALE_UP_ANIME;
		mAnimeTimer = 0.0f;
		mAnimeMaxTime = sec;
		mViewCenterPos.x = cx;
		mViewCenterPos.y = cy;
		// Scale-up always starts from zero size, whatever size the view had before.
		mViewScale.x = 0.0f;
		mViewScale.y = 0.0f;
		mTargetViewScale.x = width;
		mTargetViewScale.y = height;

		// Places the view as a point at the center before the first Update of the animation.
		setCenterPosWebView((int)mViewCenterPos.x, (int)mViewCenterPos.y, 1, 1);
		SetAlphaAnimation(0.0f, 1.0f, sec);

		setVisibilityWebView(true);
	}

	/// <summary>
	/// スケールダウンのセットアップ
	/// </summary>
	/// <param name="sec">秒数</param>
	public void setScaleDownAnime( float sec )
	{
		mAnimeState = ANIME_STATE.SCALE_DOWN_ANIME;
		mAnimeTimer = 0.0f;
		mAnimeMaxTime = sec;
		mTargetViewScale.x = 0;
		mTargetViewScale.y = 0;
		// Scale-down starts from mViewScale, the size stored when the last scale animation
		// finished, and keeps the last center.
		SetAlphaAnimation(1.0f, 0.0f, sec);
	}

	/// <summary>
	/// スケールアニメーションの更新
	/// </summary>
	private void updateScaleAnime(bool isScaleDown)
	{
		mAnimeTimer += Time.deltaTime;
		if (mAnimeTimer >= mAnimeMaxTime)
		{
			mAnimeState = ANIME_STATE.NONE;
			mAnimeTimer = mAnimeMaxTime;
		}
		// Example: scaling from 0 to 400 over 0.5 seconds gives t 0.5 and width 200 after 0.25
		// seconds. The timer is clamped at the end, so the last frame lands exactly on the target.
		float t = mAnimeTimer / mAnimeMaxTime;
		Vector2 scale = mViewScale + (mTargetViewScale - mViewScale) * t;

		// Zero or negative sizes are drawn as 1, so a finished scale-down leaves a 1 by 1 view
		// until it is hidden.
		if (scale.x <= 0.0f)
			scale.x = 1.0f;
		if (scale.y <= 0.0f)
			scale.y = 1.0f;

		setCenterPosWebView((int)mViewCenterPos.x, (int)mViewCenterPos.y, (int)scale.x, (int)scale.y);

		if (mAnimeState == ANIME_STATE.NONE)
		{
			// Kept as the start point for the next scale-down.
			mViewScale = scale;
			if( isScaleDown )
			{
				setVisibilityWebView(false);
			}
		}
	}

	private void SetAlphaAnimation(float fromAlpha, float toAlpha, float sec)
	{
		mWebViewObject.SetAlphaAnimation(fromAlpha, toAlpha, sec);
	}

	/// <summary>
	/// ウェブビューを開く
	/// </summary>
	/// <param name="_page_name"> ページ名 </param>
	public void openWebView( string _page_name )
	{
		string url = createWebToUrl(_page_name);
		// Zero margins let the view fill the whole area available to it.
		setMarginsWebView(0, 0, 0, 0);
		loadUrlWebView(url);
		setVisibilityWebView(true);
	}

	/// <summary>
	/// ウェブ遷移用URL生成
	/// </summary>
	/// <param name="_target">対象ページ名</param>
	/// <returns>ウェブ遷移用URL</returns>
	public string createWebToUrl( string _target )
	{
		Player player = DataFrameCtrl.Instance.player;
		string user_id = player ? player.user_id : string.Empty;
		string target = _target;
		string query_string = string.Empty;
		// Only the first question mark separates the page name from its query.
		int pos = _target.IndexOf("?");
		if (pos != -1)
		{
			// クエリ部分を分割する
			target = _target.Substring(0, pos);
			query_string = _target.Substring(pos+1);
		}
		// Example: "news?id=5" gives target news and appends id=5 after t. With no query, the URL
		// ends in a trailing &. Time.time makes the t value change between calls, and a missing
		// player leaves user_id empty.
		return string.Format("{0}?target={1}&user_id={2}&t={3}&{4}", NetworkCtrl.getScriptURL(NetworkCtrl.REQUEST.WEBTO), target, user_id, Time.time, query_string);
	}
}
