// Stand-in for the native social-sharing plugin (SocialNetworkingHelper): nothing is posted; callbacks answer false at once.
using System;
using UnityEngine;

public class SocialNetworkingHelper : MonoBehaviour
{
	public void postTwitter(string message, Action<bool> callback) { if (callback != null) callback(false); }
	public void logoutTwitter() { }
	public void postFaceBook(string message, Action<bool> callback) { if (callback != null) callback(false); }
	public void logoutFaceBook() { }
	public void postGooglePlusShare(string message, string uri, Action<bool> callback) { if (callback != null) callback(false); }
	public void logoutGooglePlusShare() { }
}
