using System;
using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J18: shop and in-app purchase. The shop screens are prefab content and their dialog texts an asset that is not here:
	// the goods list runs as ShopPhase starts it, a purchase runs in ShopGoodsPhase's own steps from its purchase check on.
	public class ShopTests
	{
		static string User;
		const int RACE_POINT_RECOVER = 3;

		// The server's count of race point recovery charges.
		static int Charges(int? set = null)
		{
			GameServer.Store store = World.Server.Store;
			lock (store)
			{
				GameServer.Row player = store.Player(User);
				if (set != null) player["charge_race_point_item"] = new GameServer.Row { { "item_idx", 0 }, { "item_id", 2003 }, { "num", set.Value } };
				return ((GameServer.Row)player["charge_race_point_item"]).Int("num");
			}
		}

		// ShopPhase's first step: InAppPurchaseCtrl gets shop_get_list and the store's products.
		static InAppPurchaseCtrl Goods()
		{
			InAppPurchaseCtrl iap = InAppPurchaseCtrl.Instance;
			iap.getGoodsList();
			World.Until(() => !iap.misProccessing);
			return iap;
		}

		// ShopGoodsPhase once its confirm dialog is answered: the race point goods chosen, the purchase check next.
		static ShopGoodsPhase Buy(InAppPurchaseCtrl iap)
		{
			ShopGoodsPhase phase = Phase<ShopGoodsPhase>();
			SetField(phase, "mSelectedProductIdx", iap.mAvailableGoodsList.FindIndex(g => g.mShopGoods.mItemType == RACE_POINT_RECOVER));
			SetField(phase, "mStep", Enum.Parse(Field<object>(phase, "mStep").GetType(), "WAIT_PURCHASE_CHECK_START"));
			return phase;
		}

		static string Step(ShopGoodsPhase phase)
		{
			return Field<object>(phase, "mStep").ToString();
		}

		// J18: the shop list comes back as ShopPhase reads it: goods for its three buttons, so none is marked full.
		[Fact]
		public void ShopListComesBack()
		{
			User = NewPlayer("shop-");
			InAppPurchaseCtrl iap = Goods();

			foreach (int type in new[] { 2, 3, 4 })
				Assert.Contains(iap.mAvailableGoodsList, g => g.mShopGoods.mItemType == type && g.mShopGoods.mProductID != "");
			ShopPhase shop = Phase<ShopPhase>();
			Invoke(shop, "updateShopGoodsAvailableState");
			Assert.False(Field<bool>(shop, "mIsLifeChargeNumFull"));
			Assert.False(Field<bool>(shop, "mIsContinueChargeNumFull"));
			Assert.False(Field<bool>(shop, "mIsCardNumMaxFull"));
		}

		// Charges at the item's num_max: the goods leave the list, and a purchase chosen from the older list is refused by
		// shop_purchase_check with SHOP_DISABLE, so ShopGoodsPhase shows the server's message and never opens the store.
		[Fact]
		public void FullGoodsAreNotOfferedNorBought()
		{
			User = NewPlayer("shop-");
			InAppPurchaseCtrl iap = Goods();
			Charges(99);
			ShopGoodsPhase phase = Buy(iap);
			World.Until(() => Step(phase) == "PURCHASE_CHECK_FAILED");
			Assert.False(iap.misCanceled);
			Assert.Equal(99, Charges());

			Goods();
			Assert.DoesNotContain(iap.mAvailableGoodsList, g => g.mShopGoods.mItemType == RACE_POINT_RECOVER);
		}

		// The store stand-in answers unpaid: ShopGoodsPhase takes the cancel branch, sends no shop_buy, nothing is credited.
		[Fact]
		public void PurchaseStaysUnpaidAndBuysNothing()
		{
			User = NewPlayer("shop-");
			int charges = Charges();
			int payments = Payments(User);
			InAppPurchaseCtrl iap = Goods();
			ShopGoodsPhase phase = Buy(iap);

			World.Until(() => iap.misCanceled && !iap.misProccessing);
			PlayerLoop.RunUntil(() => false, 10);

			Assert.NotEqual("WAIT_REQUEST", Step(phase));
			Assert.Equal(charges, Charges());
			Assert.Equal(charges, DataFrameCtrl.Instance.player.charge_race_point);
			Assert.Equal(payments, Payments(User));
			UnityEngine.Object.Destroy(phase.gameObject);
		}

		// With the test's own calls setting the store stand-in to pay and the server stand-in to take its receipt: the store's
		// receipt goes to shop_buy, which verifies it and credits the goods; the phase takes the player from the reply and
		// consumes the product.
		[Fact]
		public void PaidPurchaseIsCredited()
		{
			User = NewPlayer("shop-");
			int charges = Charges();
			int payments = Payments(User);
			InAppPurchaseCtrl iap = Goods();
			InAppPurchase.testPays = World.Server.testVerifies = true;
			try
			{
				ShopGoodsPhase phase = Buy(iap);
				World.Until(() => DataFrameCtrl.Instance.player.charge_race_point == charges + 1);
				World.Until(() => !iap.misProccessing);
				UnityEngine.Object.Destroy(phase.gameObject);
			}
			finally { InAppPurchase.testPays = World.Server.testVerifies = false; }

			Assert.False(iap.misError);
			Assert.Equal(charges + 1, Charges());
			Assert.Equal(payments + 1, Payments(User));
		}
	}
}
