// Stand-in for gree unity-webview's WebViewObject: keeps url and visibility; no browser is opened.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visibility { get; private set; }

	Action<string> mCallback;

	// The page calls back with "name:args" messages; no page runs here, only the links the host taps on it.
	public void Init(Action<string> callback) { mCallback = callback; }

	// A link tapped on the shown page: the page calls back with its message.
	public void ClickLink(string message) { if (mCallback != null) mCallback(message); }

	public void LoadURL(string url) { this.url = url; }

	public void SetVisibility(bool visible) { visibility = visible; }

	public void SetMargins(int left, int top, int right, int bottom) { }

	public void SetAlphaAnimation(float fromAlpha, float toAlpha, float duration) { }
}
