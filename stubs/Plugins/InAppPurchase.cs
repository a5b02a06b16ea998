// Stand-in for the in-app-purchase native plugin (InAppPurchase, GoodsData): a store that answers unpaid; only a test may make it pay.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodsData
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public string gain;
}

public class InAppPurchase : MonoBehaviour
{
	public static event Action<List<GoodsData>, List<GoodsData>> queryInventorySuccess;
	public static event Action<string> queryInventoryFailed;
	public static event Action<string, string> paymentSuccess;
	public static event Action<string> paymentFailed;
	public static event Action<string> paymentCancelled;
	// signature, order id, ordered time (ms since 1970), signed data
	public static event Action<string, string, long, string> paymentCompleteAwaitVerify;
	public static event Action<GoodsData> consumeSuccess;
	public static event Action<string> consumeFailed;

	// Set by tests only: purchases go through (nothing is charged) instead of being cancelled.
	public static bool testPays;

	static int sOrderNo;

	bool mAutoVerify;
	readonly List<string> mOwned = new List<string>();
	readonly List<Action> mPending = new List<Action>();

	public void init() { }

	public void setAutoVerify(bool autoVerify) { mAutoVerify = autoVerify; }

	public bool isInAppPurchaseSupported() { return true; }

	// Answers on the next frame with the products named, at a price of 0, and the bought but unconsumed ones.
	public void getProductList(string[] productIds)
	{
		List<GoodsData> available = new List<GoodsData>();
		foreach (string id in productIds ?? new string[0])
			available.Add(new GoodsData { productId = id, title = id, description = "", price = "¥0", gain = "" });
		List<GoodsData> unconsumed = new List<GoodsData>();
		foreach (string id in mOwned) unconsumed.Add(new GoodsData { productId = id, title = id, description = "", price = "¥0", gain = "" });
		mPending.Add(() => { if (queryInventorySuccess != null) queryInventorySuccess(available, unconsumed); });
	}

	// Cancelled on the next frame; when a test set testPays, completed and waiting for verification.
	public void purchaseProduct(string productId)
	{
		if (!testPays)
		{
			mPending.Add(() => { if (paymentCancelled != null) paymentCancelled("purchase cancelled: no store on this host"); });
			return;
		}
		string orderId = "TEST." + (++sOrderNo);
		long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		string signedData = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\",\"purchaseTime\":" + time + ",\"purchaseState\":0}";
		mPending.Add(() =>
		{
			mOwned.Add(productId);
			if (mAutoVerify) { if (paymentSuccess != null) paymentSuccess(productId, orderId); }
			else if (paymentCompleteAwaitVerify != null) paymentCompleteAwaitVerify("TEST-SIGNATURE", orderId, time, signedData);
		});
	}

	public void consumeProduct(string productId)
	{
		mPending.Add(() =>
		{
			if (mOwned.Remove(productId)) { if (consumeSuccess != null) consumeSuccess(new GoodsData { productId = productId, title = productId, description = "", price = "¥0", gain = "" }); }
			else if (consumeFailed != null) consumeFailed("not owned: " + productId);
		});
	}

	void Update()
	{
		if (mPending.Count == 0) return;
		Action[] due = mPending.ToArray();
		mPending.Clear();
		foreach (Action a in due) a();
	}
}
