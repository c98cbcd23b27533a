/*
 * Tests the shop window against the store products from Plugins.StoreController. Product and Item
 * index products and their ShopItem views in the same order. SetStore changes a store product by
 * reflection to copy store states, and OpenShop opens the shop through the shop link. The tests
 * cover labels and disabled items, declined and completed purchases, the video cooldown in game
 * time and across a pause or relaunch, and restore.
 */
using System;
using System.Linq;
using PixelRun.UI;
using UnityEngine.Purchasing;
using Xunit;

namespace PixelRun.Tests
{
	public class ShopTests : GameTest
	{
		private const string AllId = "com.example.pixelrun.all_characters";

		private static Product Product(int i)
		{
			return Plugins.StoreController.products.all[i];
		}

		private static ShopItem Item(int i)
		{
			return Window<Shop>().GetComponentsInChildren<ShopItem>(true)[i];
		}

		private static void SetStore(Product product, string name, bool value)
		{
			// The property is found by name, so it must match a Product property exactly, such as
			// availableToPurchase or hasReceipt.
			typeof(Product).GetProperty(name).SetValue(product, value);
		}

		private void OpenShop()
		{
			Start(link: "https://example.com/app?action=shop");
			Run("wait 0.1");
		}

		[Fact]
		public void ShopFromTheResultsListsTheItems()
		{
			Start();
			Game.AddPurchasedItem(AllId);
			// An unavailable item 1 shows "?" and an owned item 3 shows Purchased, so Disabled
			// reads false, true, false, true.
			SetStore(Product(1), "availableToPurchase", false);
			Run("wait 3", "touch Portal " + IndexOf("Portal"), "wait 4", "click CoinsFrame OnShopButtonClicked", "wait 0.1");
			string shown = Run("show");
			Assert.True(IsOpen<Shop>());
			Assert.Contains("_items0/_titleLabel: 100", shown);
			Assert.Contains("_items0/_priceLabel: $0.99", shown);
			Assert.Contains("_items1/_titleLabel: ?", shown);
			Assert.Contains("_items3/_titleLabel: ALL CHARACTERS", shown);
			Assert.Contains("_items3/_priceLabel: Purchased", shown);
			Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => Item(i).Disabled));
			Assert.Equal(24, Item(3).FontSize);
		}

		[Fact]
		public void BuyingIsDeclinedAndACompletedPurchaseGrantsIt()
		{
			OpenShop();
			// The store declines this purchase, so nothing is granted and no popup opens.
			Item(3).Button.onClick.Invoke();
			Assert.Contains("[Purchasing] InitiatePurchase " + AllId + " declined", Output);
			Assert.False(Game.IsItemPurchased(AllId));
			Assert.False(IsOpen<SystemPopup>());

			// ProcessPurchase stands for a completed purchase. The 100-coin pack is paid on OK and
			// logged as InApp and as an IAP event.
			Plugins.ProcessPurchase(new PurchaseEventArgs(Product(0)));
			Assert.True(IsOpen<SystemPopup>());
			string ok = Run("click SystemPopup OnOkButtonClicked");
			Assert.Equal(100, Game.PlayerCoins);
			Assert.Contains("[AppMetrica] ReportEvent InApp {ContentId=com.example.pixelrun.coins100, ContentType=Consumable, Currency=USD, Quantity=1, Revenue=0.99}", Output);
			Assert.Contains("[Facebook] LogAppEvent IAP-coins100 {Category=Shop, Value=100}", Output);

			// Buying every character must unlock each Character value and mark item 3 Purchased.
			Plugins.ProcessPurchase(new PurchaseEventArgs(Product(3)));
			Assert.True(Game.IsItemPurchased(AllId));
			Assert.All(Enum.GetValues(typeof(Character)).Cast<int>(), c => Assert.True(Game.IsCharacterUnlocked(c)));
			Assert.Equal("Purchased", Item(3).PriceText);
			Assert.Contains("[Facebook] LogAppEvent IAP-all_characters {Category=Shop}", Output);
		}

		[Fact]
		public void FreeCoinsByVideoThenCooldown()
		{
			OpenShop();
			Assert.Equal("+25", FreeText());
			Run("click Shop OnRewardedVideoButtonClicked");
			Assert.Equal(25, Window<SystemPopup>().CoinsAmount);
			Run("click SystemPopup OnOkButtonClicked", "wait 0.1");
			Assert.Equal(25, Game.PlayerCoins);
			// After the video a 60-second cooldown shows as "1:00", with the button disabled. It
			// reads "0:50" ten seconds later and "+25" again after 50 more.
			Assert.Equal("1:00", FreeText());
			Assert.Contains("_freeCoinsButton: disabled", Run("wait 10", "show"));
			Assert.Equal("0:50", FreeText());
			Run("wait 50");
			Assert.Equal("+25", FreeText());
			Assert.Contains("_freeCoinsButton: enabled", Run("show"));
		}

		private static string FreeText()
		{
			return Window<Shop>().GetComponentsInChildren<RewardedVideoButton>(true)[0].Text;
		}

		[Fact]
		public void CooldownAcrossAnAppPauseComesFromTheSavedTimestamp()
		{
			OpenShop();
			Run("click Shop OnRewardedVideoButtonClicked", "click SystemPopup OnOkButtonClicked", "wait 10");
			// Pausing 10 s into the cooldown saves 50 and schedules a notification. Moving the
			// saved timestamp 20 s back leaves 50 − 20 = 30 on resume, and the saved cooldown is
			// cleared to 0.
			Assert.Contains("[SimpleNotifier] ScheduleNotification", Run("pause"));
			Assert.Equal(50, GameSettings.RewardedVideoCooldown);
			GameSettings.LastTimestamp = (double.Parse(GameSettings.LastTimestamp) - 20).ToString();
			Assert.Contains("[SimpleNotifier] CancelAllNotifications", Run("resume"));
			Assert.InRange(Plugins.RewardedVideoCooldown, 29, 30);
			Assert.Equal(0, GameSettings.RewardedVideoCooldown);
			Assert.Equal(string.Format("0:{0:00}", Plugins.RewardedVideoCooldown), FreeText());
			// The pause menu must be closed before the 31-second wait can run out the 30 seconds
			// left.
			Run("wait 0.1", "click PauseMenu OnResumeButtonClicked", "wait 31");
			Assert.Equal("+25", FreeText());

			// A relaunch with a saved cooldown: the rest counts down on the button; past it, nothing is left.
			foreach (int passed in new[] { 10, 50 })
			{
				// On relaunch 40 saved seconds with 10 passed leaves 30. With 50 passed nothing is
				// left and the button is enabled.
				double now = Plugins.ConvertToTimestamp(DateTime.Now);
				UnityEngine.EngineLoop.Reset();
				GameSettings.RewardedVideoCooldown = 40;
				GameSettings.LastTimestamp = (now - passed).ToString();
				OpenShop();
				Assert.InRange(Plugins.RewardedVideoCooldown, passed == 10 ? 26 : 0, passed == 10 ? 27 : 0); // 30 s less the splash
				Assert.Equal(0, GameSettings.RewardedVideoCooldown);
				Assert.Equal(passed == 10 ? string.Format("0:{0:00}", Plugins.RewardedVideoCooldown) : "+25", FreeText());
				Assert.Contains("_freeCoinsButton: " + (passed == 10 ? "disabled" : "enabled"), Run("show"));
				Run("wait 31");
				Assert.Equal("+25", FreeText());
				Assert.Contains("_freeCoinsButton: enabled", Run("show"));
			}
		}

		[Fact]
		public void RestoreGrantsOnlyNonConsumablesWithAReceipt()
		{
			OpenShop();
			// With no receipts nothing is restored. With receipts on the coin pack and all
			// characters, only all characters is granted, so coins stay 0 and the pack is not
			// marked purchased.
			Run("click Shop OnRestorePurchasesButtonClicked");
			Assert.False(Game.IsItemPurchased(AllId));
			SetStore(Product(3), "hasReceipt", true);
			SetStore(Product(0), "hasReceipt", true);
			Run("click Shop OnRestorePurchasesButtonClicked");
			Assert.True(Game.IsItemPurchased(AllId));
			Assert.Equal("Purchased", Item(3).PriceText);
			Assert.True(Game.IsCharacterUnlocked((int)Character.Skeleton));
			Assert.Equal(0, Game.PlayerCoins);
			Assert.False(Game.IsItemPurchased("com.example.pixelrun.coins100"));
		}
	}
}
