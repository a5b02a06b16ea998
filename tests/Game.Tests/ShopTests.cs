using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J18: shop and in-app purchase. ShopPhase and ShopGoodsPhase as the Home scene's manager builds them: the goods list
	// comes in ShopPhase's own steps, a purchase runs in ShopGoodsPhase's own steps from its goods button on, and each ends
	// in the phase's dialog.
	public class ShopTests
	{
		/// <summary>
		/// Each test sets this through NewPlayer before anything reads it. Charges reads the player
		/// under this id, so it must be set before Charges is first called.
		/// </summary>
		static string User;
		const int RACE_POINT_RECOVER = 3;

		// The server's count of race point recovery charges.
		static int Charges(int? set = null)
		{
			GameServer.Store store = World.Server.Store;
			// Takes the same store lock as World.Edit and Payments, so the server's own handling
			// never sees a row half-written.
			lock (store)
			{
				GameServer.Row player = store.Player(User);
				// Setting replaces the whole charge row, not only its num, so item_idx and item_id
				// are written again with it.
				if (set != null) player["charge_race_point_item"] = new GameServer.Row { { "item_idx", 0 }, { "item_id", 2003 }, { "num", set.Value } };
				// Reads the row back, so with a value given this returns that value.
				return ((GameServer.Row)player["charge_race_point_item"]).Int("num");
			}
		}

		// ShopPhase once its own steps have the goods list (shop_get_list and the store's products) and wait for a choice.
		static ShopPhase Shop()
		{
			ShopPhase shop = InHome<ShopPhase>();
			// Both conditions must hold. A tap before the entry animation ends, or before the list
			// is in, would miss the goods.
			World.Until(() => shop.isFinishEntryAnime && Step(shop) == "WAIT");
			return shop;
		}

		// ShopPhase's race point charge button, then ShopGoodsPhase's goods button (the grid's copy): its purchase check next.
		static ShopGoodsPhase Buy()
		{
			Tap("bt_00_racepoint_charge");
			// Until treats a NullReferenceException as not yet reached, so a null currentPhase
			// between scenes only means another frame.
			World.Until(() => GameCtrl.Instance.currentManager.currentPhase is ShopGoodsPhase goods && goods.isFinishEntryAnime);
			ShopGoodsPhase phase = (ShopGoodsPhase)GameCtrl.Instance.currentManager.currentPhase;
			// Child 0 is the first goods button. Passing it to receiver acts as its tap and starts
			// the purchase check.
			phase.receiver(Field<GameObject>(phase, "mListGridObj").transform.GetChild(0).gameObject);
			return phase;
		}

		static string Step(BasePhase phase)
		{
			// mStep is compared by its enum member name, so renaming a step breaks these tests.
			return Field<object>(phase, "mStep").ToString();
		}

		// The body of the phase's dialog kept under this id field.
		static string Body(BasePhase phase, string dialogId)
		{
			return CommonUiDialogCtrl.Instance.getDialog<FrameWindow>(Field<int>(phase, dialogId)).body;
		}

		// J18: the shop list comes back as ShopPhase reads it: goods for its three buttons, so none is marked full.
		[Fact]
		public void ShopListComesBack()
		{
			User = NewPlayer("shop-");
			ShopPhase shop = Shop();

			// Each of the three item types needs an entry with a non-empty product id. A type
			// without a product would leave its button with nothing to sell.
			foreach (int type in new[] { 2, 3, 4 })
				Assert.Contains(InAppPurchaseCtrl.Instance.mAvailableGoodsList, g => g.mShopGoods.mItemType == type && g.mShopGoods.mProductID != "");
			Assert.False(Field<bool>(shop, "mIsLifeChargeNumFull"));
			Assert.False(Field<bool>(shop, "mIsContinueChargeNumFull"));
			Assert.False(Field<bool>(shop, "mIsCardNumMaxFull"));
		}

		// The store's goods list failing: ShopPhase asks whether to try again; its yes closes the question and loads the list.
		[Fact]
		public void FailedGoodsListIsRetried()
		{
			User = NewPlayer("shop-");
			ShopPhase shop = InHome<ShopPhase>();
			// The failure is sent only once the phase is in this step, so it lands in the
			// goods-list wait and not earlier.
			World.Until(() => Step(shop) == "WAIT_LOAD_GOODS_LIST");
			Invoke(InAppPurchaseCtrl.Instance, "queryInventoryFailed", "no store");
			World.Until(() => Step(shop) == "WAIT_LOAD_GOODS_LIST_RETRY");
			int yesNo = Field<int>(shop, "mYesNoDialogIdx");
			Assert.True(CommonUiDialogCtrl.Instance.isInDialog(yesNo));
			Tap("dlg_bt_yes");
			World.Until(() => Step(shop) == "WAIT");
			// The yes-no dialog stays registered until its close has played, so the check waits
			// for no dialog to be playing.
			World.Until(() => !CommonUiDialogCtrl.Instance.isPlayDialog());
			Assert.False(CommonUiDialogCtrl.Instance.isInDialog(yesNo));
		}

		// Charges at the item's num_max: a purchase chosen from the older list is refused by shop_purchase_check with
		// SHOP_DISABLE, so ShopGoodsPhase shows the server's message and never opens the store; the shop, opened again, marks
		// the race point goods full.
		[Fact]
		public void FullGoodsAreNotOfferedNorBought()
		{
			User = NewPlayer("shop-");
			// The order matters here. The list loads while charges are below num_max; raising them
			// afterwards makes the later purchase check refuse.
			Shop();
			Charges(99);
			ShopGoodsPhase phase = Buy();
			World.Until(() => Step(phase) == "PURCHASE_CHECK_FAILED");
			Assert.Equal("この商品は現在購入できません\nエラーコード 2400", Body(phase, "mOkDialog2Idx"));
			// Not canceled, because the store was never opened.
			Assert.False(InAppPurchaseCtrl.Instance.misCanceled);
			Assert.Equal(99, Charges());

			// Opening the shop again reads the raised count, so the goods are now marked full.
			Assert.True(Field<bool>(Shop(), "mIsLifeChargeNumFull"));
		}

		// The store stand-in answers unpaid: ShopGoodsPhase takes the cancel branch and says so, sends no shop_buy, nothing is
		// credited.
		[Fact]
		public void PurchaseStaysUnpaidAndBuysNothing()
		{
			User = NewPlayer("shop-");
			int charges = Charges();
			int payments = Payments(User);
			Shop();
			ShopGoodsPhase phase = Buy();

			// With testPays left false, the store answers unpaid and the phase reaches its cancel
			// step.
			World.Until(() => Step(phase) == "PURCHASE_CANCEL");

			Assert.Equal("レースポイント回復の購入をキャンセルしました", Body(phase, "mOkDialogIdx"));
			Assert.Equal(charges, Charges());
			Assert.Equal(charges, DataFrameCtrl.Instance.player.charge_race_point);
			Assert.Equal(payments, Payments(User));
		}

		// With the test's own calls setting the store stand-in to pay and the server stand-in to take its receipt: the store's
		// receipt goes to shop_buy, which verifies it and credits the goods; the phase takes the player from the reply,
		// consumes the product and shows what was bought.
		[Fact]
		public void PaidPurchaseIsCredited()
		{
			User = NewPlayer("shop-");
			int charges = Charges();
			int payments = Payments(User);
			Shop();
			ShopGoodsPhase phase;
			// The chained assignment sets both flags. The finally clears both, even on failure, so
			// no later test pays.
			InAppPurchase.testPays = World.Server.testVerifies = true;
			try
			{
				phase = Buy();
				World.Until(() => Step(phase) == "COMPLETE_PURCHASE");
			}
			finally { InAppPurchase.testPays = World.Server.testVerifies = false; }

			// With charges at 3, for example, the body ends "所持数 3→4".
			Assert.Equal("レースポイント回復を1個購入しました\n所持数 " + charges + "→" + (charges + 1), Body(phase, "mOkDialogIdx"));
			Assert.Equal(charges + 1, Charges());
			Assert.Equal(payments + 1, Payments(User));
		}
	}
}
