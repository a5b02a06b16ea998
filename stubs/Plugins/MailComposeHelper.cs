// Stand-in for the native mail-composer plugin (MailComposeHelper): no mail on this host; the callback answers false at once.
using System;
using UnityEngine;

public class MailComposeHelper : MonoBehaviour
{
	public bool isEmailAvailable() { return false; }

	public void startMailComposer(string to, string subject, string body, bool isHtml, Action<bool> callback)
	{
		if (callback != null) callback(false);
	}
}
