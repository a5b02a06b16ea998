/*
 * Wraps the InAppPurchase component for shop purchases and reports progress through the public
 * misProccessing, misError and misCanceled flags that callers poll. getGoodsList fetches the
 * server's goods into mGoodsList, then getProductList asks the store about those product IDs, or
 * fills placeholders when purchasing is unsupported. The store's inventory callback builds
 * mAvailableGoodsList and starts consuming the first unconsumed item; each successful consume
 * queries the inventory again, so leftovers are consumed one per round. With auto-verify off, a
 * completed payment's order data is stored in public fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InAppPurchaseCtrl : SingletonMonoBehaviour<InAppPurchaseCtrl> {
	// 販売ID
	public struct ShopGoods {
		public string mName;
		public int mItemID;
		public int mItemType;
		public string mProductID;
		public int mNum;
	};
	// 販売ID
	public struct AvailableGoods {
		public ShopGoods mShopGoods;
		public string mName;
		public string mDescription;
		public string mDispPrice;
		public int mPrice;
		public string mGain; //獲得アイテム
	};
	
	/// <summary>
	/// Caches only a true result; while false, checkSupportedPurchase asks the store again on each
	/// call.
	/// </summary>
	bool misSupportedPurchase = false;

	List<ShopGoods> mGoodsList;
	public List<AvailableGoods> mAvailableGoodsList;

	public List<GoodsData> mUnConsumedGoodsList;	// 未消費リスト

	[HideInInspector]
	public bool misProccessing;
	[HideInInspector]
	public bool misError;
	[HideInInspector]
	public bool misCanceled;
	
	[HideInInspector]
	public string mOrderID;
	[HideInInspector]
	public string mSignature;
	[HideInInspector]
	public string mSignedData;
	[HideInInspector]
	public long mOrderedTime;

	// 参照用のアクセッサ
	private InAppPurchase sInAppPurchase
	{
		// Gets or adds the InAppPurchase component on this object, so every access uses the same
		// instance.
		get
		{
			InAppPurchase inAppPurchase = this.gameObject.GetComponent<InAppPurchase>();
			if (inAppPurchase == null)
			{
				inAppPurchase = this.gameObject.AddComponent<InAppPurchase>();
			}
			return inAppPurchase;
		}
	}

	// Use this for initialization
	protected override void Awake() {
		base.Awake();

		if (!CheckInstance()) {
			return;
		}

		if (mGoodsList == null) {
			mGoodsList = new List<ShopGoods>();
		}
		if (mAvailableGoodsList == null) {
			mAvailableGoodsList = new List<AvailableGoods>();
		}
		if (mUnConsumedGoodsList == null) {
			mUnConsumedGoodsList = new List<GoodsData>();
		}
		misProccessing = false;
		misError = false;
		misCanceled = false;
		
		sInAppPurchase.init();
		sInAppPurchase.setAutoVerify(false);
	}
	
	void OnEnable ()
	{
		// The store events are static, so handlers are removed in OnDisable to keep a disabled or
		// destroyed instance from being called.
		InAppPurchase.queryInventorySuccess += queryInventorySuccess;
		InAppPurchase.queryInventoryFailed += queryInventoryFailed;
		InAppPurchase.paymentSuccess += paymentSuccess;
		InAppPurchase.paymentFailed += paymentFailed;
		InAppPurchase.paymentCancelled += paymentCancelled;
		InAppPurchase.paymentCompleteAwaitVerify += paymentCompleteAwaitVerify;
		InAppPurchase.consumeSuccess += consumeSuccess;
		InAppPurchase.consumeFailed += consumeFailed;
	}
	
	void OnDisable ()
	{
		InAppPurchase.queryInventorySuccess -= queryInventorySuccess;
		InAppPurchase.queryInventoryFailed -= queryInventoryFailed;
		InAppPurchase.paymentSuccess -= paymentSuccess;
		InAppPurchase.paymentFailed -= paymentFailed;
		InAppPurchase.paymentCancelled -= paymentCancelled;
		InAppPurchase.paymentCompleteAwaitVerify -= paymentCompleteAwaitVerify;
		InAppPurchase.consumeSuccess -= consumeSuccess;
		InAppPurchase.consumeFailed -= consumeFailed;
	}
	
	void Update()
	{

	}
	
	/// <summary>
	/// 購入できるかどうかを確認する
	/// </summary>
	/// <returns></returns>
	public bool checkSupportedPurchase() {
		if (!misSupportedPurchase) {
			misSupportedPurchase = sInAppPurchase.isInAppPurchaseSupported();
		}
		return misSupportedPurchase;
	}
	
	/// <summary>
	/// 購入自動検証を設定する
	/// </summary>
	/// <param name="is_auto"></param>
	public void setAutoVerify(bool is_auto) {
		sInAppPurchase.setAutoVerify(is_auto);
	}

	/// <summary>
	/// 商品情報を取得する
	/// </summary>
	public void getGoodsList() {
		misProccessing = true;
		misError = false;
		misCanceled = false;

		mGoodsList.Clear();
		reqestGoosList();
	}

	// 決済処理を開始
	public void startPurchase(string product_id) {
		misProccessing = true;
		misError = false;
		misCanceled = false;

		sInAppPurchase.purchaseProduct(product_id);
	}

	// 消費処理を開始
	public void startConsume(string product_id) {
		// Unlike the other starters, this leaves misCanceled as it was.
		misProccessing = true;
		misError = false;
		
		sInAppPurchase.consumeProduct(product_id);
	}

	// 金額を数字のみ抽出
	private int intPersePrice(string price_str) {
		string money = string.Empty;
		foreach (char chr in price_str){
			// Keeps only ASCII digits by ordinal comparison, e.g. ¥1,200 becomes 1200; a string
			// with no digits leaves money empty and int.Parse throws.
			if( 0 <= chr.CompareTo('0') && chr.CompareTo('9') <= 0 ){
				money += chr;
			}
		}
		return int.Parse(money);
	}
	
	private void reqestGoosList() {
		// 決済リストを取得
		NetworkCtrl.Instance.shop_get_list(new RequestBase.requestDelegat(requestGoodsListSuccess));
	}

	// 商品リストAPIから帰ってくる
	private void requestGoodsListSuccess(RequestBase nobj) {
		// Each payment_list entry must carry item_name, item_id, item_type, num and product_id;
		// the numeric fields go through int.Parse, which throws on non-numeric text.
		RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
		// 商品情報の作成
		IList paymentList = request.response["payment_list"] as IList;
		foreach(Dictionary<string, object> paymenInfo in paymentList){
			ShopGoods goods;
			goods = new ShopGoods();
			//商品名
			goods.mName = paymenInfo["item_name"].ToString();
			// アイテムID
			goods.mItemID = int.Parse(paymenInfo["item_id"].ToString());
			goods.mItemType = int.Parse(paymenInfo["item_type"].ToString());
			// 数量
			goods.mNum = int.Parse(paymenInfo["num"].ToString());
			// 商品ID
			goods.mProductID = paymenInfo["product_id"].ToString();
			
			// Goodsリストに格納
			mGoodsList.Add(goods);
		}

		// 取得した商品一覧リスト
		getProductList();
	}

	private void getProductList() {
		// Builds the product ID array from mGoodsList and clears the available list before either
		// branch refills it.
		string[] productList = new string[mGoodsList.Count];
		for (int i = 0; i < mGoodsList.Count; i++) {
			productList [i] = mGoodsList [i].mProductID;
		}
		mAvailableGoodsList.Clear ();
		// When supported, the list is filled later by queryInventorySuccess and the processing
		// flag stays set; otherwise each goods entry gets a placeholder with price -1 and the call
		// finishes at once.
		if( checkSupportedPurchase() ){
			sInAppPurchase.getProductList (productList);
			misProccessing = true;
			misError = false;
		}
		else {
			for (int i = 0; i < mGoodsList.Count; i++) {
				AvailableGoods available;
				available = new AvailableGoods();
				available.mShopGoods = mGoodsList[i];
				available.mName = string.Format("-----");
				available.mDescription = string.Format("利用不可");
				available.mDispPrice = string.Format("￥-----");
				available.mPrice = -1;
				available.mGain = string.Format("notsupported");
				mAvailableGoodsList.Add(available);
			}
			if (mUnConsumedGoodsList == null) {
				mUnConsumedGoodsList = new List<GoodsData>();
			}
			mUnConsumedGoodsList.Clear();
			
			misProccessing = false;
			misError = false;
		}
	}
	
	// 各処理のCallback
	private void queryInventorySuccess(List<GoodsData> availableList, List<GoodsData> unConsumeItemList)
	{
		// 決済可能リスト作成
		foreach (ShopGoods shopGoods in mGoodsList)
		{
			// Entries follow mGoodsList order; store products missing from it are skipped, and
			// only the first match per product is used.
			foreach (GoodsData availableItem in availableList)
			{
				if (shopGoods.mProductID.CompareTo(availableItem.productId) == 0)
				{
					AvailableGoods available;
					available = new AvailableGoods();
					available.mShopGoods = shopGoods;
					available.mName = availableItem.title;
					available.mDescription = availableItem.description;
					available.mDispPrice = availableItem.price;
					available.mPrice = intPersePrice(available.mDispPrice);
					available.mGain = availableItem.gain;
					mAvailableGoodsList.Add(available);
					break;
				}
			}
		}
		//消費処理の格納
		mUnConsumedGoodsList = unConsumeItemList;
		// The callback's list replaces the stored one, and only its first item is sent for
		// consumption here; consumeSuccess continues with the rest.
		if (mUnConsumedGoodsList.Count > 0) {
			startConsume(mUnConsumedGoodsList[0].productId);
		}

		misProccessing = false;
	}
	private void queryInventoryFailed(string message)
	{
		Debug.Log("queryInventoryFailed: " + message);
		misProccessing = false;
		misError = true;
	}
	private void paymentSuccess(string productId, string orderId)
	{
		misProccessing = false;
	}
	private void paymentFailed(string message)
	{
		Debug.Log("paymentFailed: " + message);
		misProccessing = false;
		misError = true;
	}
	private void paymentCancelled(string message)
	{
		Debug.Log("paymentCancelled: " + message);
		misProccessing = false;
		misCanceled = true;
	}
	private void paymentCompleteAwaitVerify(string signature, string order_id, long ordered_time, string signedData)
	{
		// Kept in public fields for callers, since Awake turns auto-verify off.
		mSignature = signature;
		mSignedData = signedData;
		mOrderID = order_id;
		mOrderedTime = ordered_time;
		misProccessing = false;
	}
	private void consumeSuccess(GoodsData goodsData)
	{
		bool isHit = false;
		// Removes the first entry with the consumed product ID; with a non-empty list,
		// getProductList then clears the available list and queries the store again, whose
		// callback consumes the next leftover.
		for (int i=0; i<mUnConsumedGoodsList.Count; i++) {
			isHit = true;
			if (mUnConsumedGoodsList[i].productId.CompareTo(goodsData.productId) == 0) {
				mUnConsumedGoodsList.RemoveAt(i);
				break;
			}
		}
		if (isHit) {
			getProductList();
		} else {
			misProccessing = false;
		}
	}
	private void consumeFailed(string message)
	{
		misProccessing = false;
		misError = true;
	}
}
