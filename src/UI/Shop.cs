/*
 * Shop window that lists in-app products, sells them, restores non-consumable purchases and grants
 * coins for rewarded videos. Start pairs each ShopItem with a product id, then fills titles,
 * prices and disabled state from the store controller and remote data. Open subscribes to the
 * plugin manager's video, purchase, restore and pause events, and Close removes the same handlers,
 * so the two must be called in pairs. Purchases, restores and video rewards come back through
 * those handlers, which open a SystemPopup or mark items as purchased.
 */
namespace PixelRun.UI
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine.Purchasing;
	using UnityEngine;

	/// <summary>
	/// Shop.
	/// </summary>
	public class Shop : Window
	{
		#region Parameters

		[SerializeField]
		private CoinsFrame _coinsFrame;

		[SerializeField]
		private RewardedVideoButton _freeCoinsButton;

		[SerializeField]
		private List<ShopItem> _items;

		[SerializeField]
		private int _maxTitleLength;

		[SerializeField]
		private int _overflowFontSize;

		/// <summary>
		/// Shop items keyed by in-app product id, built in Start and read by
		/// ProcessNonConsumablePurchase.
		/// </summary>
		private Dictionary<string, ShopItem> _categorizedItems;

		#endregion

		#region Events

		/// <summary>
		/// Invoked on Close so listeners can refresh their own coin display after coins changed
		/// here.
		/// </summary>
		public Action OnUpdateCoinsValue;

		#endregion

		#region Methods

		protected override void Start()
		{
			base.Start();

			// Categorize the items
			_categorizedItems = new Dictionary<string, ShopItem>();
			// Items are paired by position: the i-th serialized item gets the id of the i-th entry
			// in InAppItems, so both lists must share order and InAppItems needs at least as many
			// entries. A repeated id makes Dictionary.Add throw.
			for(int i = 0; i < _items.Count; ++i)
			{
				_categorizedItems.Add(PluginsManager.Instance.InAppItems[i].Id, _items[i]);
			}

			// Without an initialized store controller, the items keep their prefab text and get no
			// click listener.
			if(PluginsManager.Instance.StoreController != null &&
			   PluginsManager.Instance.StoreController.products != null)
			{
				for(int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
				{
					Product product = PluginsManager.Instance.StoreController.products.all[i];
					if(_categorizedItems.ContainsKey(product.definition.id))
					{
						ShopItem item = _categorizedItems[product.definition.id];
						// Index is the product's position in products.all, which
						// OnStoreItemClicked uses to fetch the product again.
						item.Index = i;
						
						bool isPurchased = GameManager.Instance.IsItemPurchased(product.definition.id);
						// Purchased items are still shown with their title even when the store no
						// longer offers them.
						if(isPurchased || product.availableToPurchase)
						{
							// Get the item with it's id
							int coinsAmount = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Value;
							ProductType productType = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Type;
							
							// If the item is consumable then show the amount itself
							string title = productType == ProductType.Consumable ? coinsAmount.ToString() :
								product.metadata.localizedTitle.Replace(string.Format(" ({0})", Application.productName), string.Empty).ToUpper();
							// Titles longer than _maxTitleLength switch to the smaller
							// _overflowFontSize; shorter ones keep the prefab size.
							if(title.Length > _maxTitleLength)
							{
								item.FontSize = _overflowFontSize;
							}
							item.TitleText = title;
							item.PriceText = isPurchased ? I2.Loc.ScriptLocalization.Purchased : product.metadata.localizedPriceString;
							item.Disabled = isPurchased;
						}
						else
						{
							item.TitleText = "?";
							item.PriceText = "?";
							item.Disabled = true;
						}
						
						// The lambda captures the item and reads Index at click time, so it uses
						// the value set above.
						item.Button.onClick.AddListener(() => { OnStoreItemClicked(item.Index); });
					}
				}
			}
		}

		public override void Open()
		{
			base.Open();

			// The free-coins button has three states: counting down while a cooldown runs,
			// offering the reward when a video is ready, or showing a not-available label.
			if(PluginsManager.Instance.RewardedVideoCooldown != 0)
			{
				_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
				_freeCoinsButton.Interactable = false;
			}
			else if(PluginsManager.Instance.RewardedVideoAvailable)
			{
				_freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
				_freeCoinsButton.Interactable = true;
			}
			else
			{
				_freeCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
				_freeCoinsButton.Interactable = false;
			}

			// Each handler added here is removed in Close; opening twice without closing would
			// subscribe twice.
			PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
			PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;
			PluginsManager.Instance.OnPurchaseInAppCompleted += OnPurchaseCompleted;
			PluginsManager.Instance.OnPurchaseInAppFailed += OnPurchaseFailed;
			PluginsManager.Instance.OnPurchasesRestored += OnPurchasesRestored;
			PluginsManager.Instance.OnGamePause += OnPause;

			// Update the coin icon
			_coinsFrame.UpdateValue();
		}

		public override void Close()
		{
			base.Close();

			PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
			PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;
			PluginsManager.Instance.OnPurchaseInAppCompleted -= OnPurchaseCompleted;
			PluginsManager.Instance.OnPurchaseInAppFailed -= OnPurchaseFailed;
			PluginsManager.Instance.OnPurchasesRestored -= OnPurchasesRestored;
			PluginsManager.Instance.OnGamePause -= OnPause;

			if(OnUpdateCoinsValue != null)
			{
				OnUpdateCoinsValue();
			}
		}

		public void OnBackButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			UIManager.Instance.CloseActiveWindow();
		}

		public void OnStoreItemClicked(int index)
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");

			Product product = PluginsManager.Instance.StoreController.products.all[index];
			PluginsManager.Instance.PurchaseItem(product);

			// The analytics action is the last dot-separated part of the product id; for example,
			// an id "game.coins100" gives "CLK-coins100".
			string action = product.definition.id.Split('.').Last();
			action = string.Format("{0}-{1}", "CLK", action);
			PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Shop", Action = action });
		}

		public void OnRewardedVideoButtonClicked()
		{
			AudioManager.Instance.PlaySfx("GoldenButtonClicked");
			PluginsManager.Instance.ShowRewardedVideo();
			PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Shop", Action = "GetCoins" });
		}

		public void OnRestorePurchasesButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			
			PluginsManager.Instance.RestorePurchases();
			PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Shop", Action = "Restore" });
		}

		/// <summary>
		/// Shows a coins-received popup for the video reward. SystemPopup adds the coins when Ok is
		/// pressed and only then runs OnOkClicked, so the frame update below sees the new total.
		/// </summary>
		public void OnRewardedVideoCompleted()
		{
			SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
			popup.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
			popup.BodyActive = false;
			popup.Type = SystemPopupType.CoinsReceived;
			popup.OkTitle = I2.Loc.ScriptLocalization.Ok;
			popup.CancelActive = false;
			popup.CoinsActive = true;
			popup.CoinsAmount = PluginsManager.Instance.RemoteData.WatchVideoReward;
			popup.OnOkClicked = () =>
			{
				_coinsFrame.UpdateValue();

				// Starts the cooldown for the next video, then shows it on the button using the
				// cooldown the plugin manager now reports.
				PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);
				_freeCoinsButton.Interactable = false;
				_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
				PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Shop", Action = "ReceivedCoins", Value = PluginsManager.Instance.RemoteData.WatchVideoReward });
			};
			UIManager.Instance.OpenWindow(popup);
		}

		/// <summary>
		/// Runs when the cooldown ends: the timer is stopped and the reward label restored, and the
		/// button is hidden if no video is ready.
		/// </summary>
		public void OnRewardedVideoTimerExpired()
		{
			_freeCoinsButton.StopTimer();
			_freeCoinsButton.Interactable = true;
			_freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
			_freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
		}

		public void OnPurchaseCompleted(Product product)
		{
			// Get the id
			InAppData data = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
			// Consumables credit coins through the popup's Ok button. Other products are applied
			// at once through ProcessNonConsumablePurchase, where the remote Value holds a
			// NonConsumableType rather than a coin amount.
			if(data.Type == ProductType.Consumable)
			{
				SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
				popup.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
				popup.BodyActive = false;
				popup.Type = SystemPopupType.CoinsReceived;
				popup.OkTitle = I2.Loc.ScriptLocalization.Ok;
				popup.CancelActive = false;
				popup.CoinsActive = true;
				popup.CoinsAmount = data.Value;
				popup.OnOkClicked = () =>
				{
					_coinsFrame.UpdateValue();
				};
				UIManager.Instance.OpenWindow(popup);
			}
			else
			{
				// It's a non-consumable purchase
				InAppData.NonConsumableType nonConsumableType = (InAppData.NonConsumableType)data.Value;
				ProcessNonConsumablePurchase(product.definition.id, nonConsumableType);
			}

			AnalyticsInApp inApp = new AnalyticsInApp
			{
				TransactionId = product.transactionID,
				Name = product.metadata.localizedTitle,
				SKU = product.definition.id,
				Category = product.definition.type.ToString(),
				Revenue = (double)product.metadata.localizedPrice,
				Currency = product.metadata.isoCurrencyCode,
				Quantity = 1
			};
			PluginsManager.Instance.LogInApp(inApp);

			string action = product.definition.id.Split('.').Last();
			action = string.Format("{0}-{1}", "IAP", action);

			AnalyticsEvent analyticsEvent = new AnalyticsEvent
			{
				Category = "Shop",
				Action = action,
				Value = data.Type == ProductType.Consumable ? data.Value : default(long?),
			};
			PluginsManager.Instance.LogEvent(analyticsEvent);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
		}

		public void OnPurchasesRestored(bool success)
		{
			// Go through all non-consumable purchases and see which of them has receipt
			if(success)
			{
				for(int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; ++i)
				{
					Product product = PluginsManager.Instance.StoreController.products.all[i];
					if(product.definition.type == ProductType.NonConsumable && product.hasReceipt)
					{
						InAppData data = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
						InAppData.NonConsumableType nonConsumableType = (InAppData.NonConsumableType)data.Value;
						ProcessNonConsumablePurchase(product.definition.id, nonConsumableType);
					}
				}
			}
		}

		/// <summary>
		/// Records the id as purchased, greys out its shop item and applies the effect of its type;
		/// only AllCharacters has an effect here.
		/// </summary>
		private void ProcessNonConsumablePurchase(string id, InAppData.NonConsumableType type)
		{
			// Item has been purchased, disable it
			if(!GameManager.Instance.IsItemPurchased(id))
			{
				GameManager.Instance.AddPurchasedItem(id);
			}

			ShopItem item = _categorizedItems[id];
			item.PriceText = I2.Loc.ScriptLocalization.Purchased;
			item.Disabled = true;
			
			switch(type)
			{
				case InAppData.NonConsumableType.AllCharacters:
					// Character indices run from 0 to one less than the number of names in the
					// Character enum, so the loop covers every enum member.
					int len = Enum.GetNames(typeof(Character)).Length;
					for(int i = 0; i < len; ++i)
					{
						if(!GameManager.Instance.IsCharacterUnlocked(i))
						{
							GameManager.Instance.UnlockCharacter(i);
						}
					}
					break;
			}
		}
		
		/// <summary>
		/// While a cooldown runs, the button's timer is stopped on pause and restarted from the
		/// plugin manager's current cooldown on resume.
		/// </summary>
		private void OnPause(bool pause)
		{
			if(PluginsManager.Instance.RewardedVideoCooldown != 0)
			{
				if(pause)
				{
					_freeCoinsButton.StopTimer();
				}
				else
				{
					_freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
				}
			}
		}
		
		#endregion
	}
}
