// Stand-in for gree unity-webview's WebViewObject: keeps url, visibility, margins and alpha; no browser is opened.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }
	public bool visibility { get; private set; }
	// left, top, right, bottom
	public Vector4 margins { get; private set; }
	public float alpha { get; private set; }

	// The page would call back with "name:args" messages; no page runs here.
	public void Init(Action<string> callback) { alpha = 1f; }

	public void LoadURL(string url) { this.url = url; }

	public void SetVisibility(bool visible) { visibility = visible; }

	public void SetMargins(int left, int top, int right, int bottom) { margins = new Vector4(left, top, right, bottom); }

	public void SetAlphaAnimation(float fromAlpha, float toAlpha, float duration) { alpha = toAlpha; }
}
