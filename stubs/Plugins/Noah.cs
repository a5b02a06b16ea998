// Stand-in for the Noah (NoahPass) ad SDK Unity plugin (NoahUnity.Noah, NoahHandler): no ad service here, so connecting fails and nothing is shown.
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum BannerSize { BANNER_ADSIZE_SMART, BANNER_ADSIZE_SMART_IMPRESSIONATRICE }
		public enum Orientation { ORIENTATION_LANDSCAPE }

		static Noah sInstance;
		public static Noah Instance { get { if (sInstance == null) sInstance = new Noah(); return sInstance; } }

		public bool isGUIDSet { get; private set; }

		public void SetGUID(string guid) { isGUIDSet = !string.IsNullOrEmpty(guid); }
		public bool GetOfferFlag() { return false; }
		public bool GetBannerFlag() { return false; }
		public bool HasNewOffer() { return false; }
		public void ShowBannerView(BannerSize size, int height, float y) { }
		public void CloseBanner() { }
		public void Offer(string guid, Orientation orientation) { }
		public void CloseOffer() { }
	}
}

public class NoahHandler : MonoBehaviour
{
	public bool isConnected { get; private set; }
	public bool isConnectFailed { get; private set; }
	public bool isSetupGUID { get { return NoahUnity.Noah.Instance.isGUIDSet; } }
	public bool isOfferOpen { get { return false; } }

	public void connect() { isConnected = false; isConnectFailed = true; }
}
