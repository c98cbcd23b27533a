// Stand-in for the in-app billing API (Unity IAP): starts the store: every added product is offered, none is ever paid.
using System;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Console.WriteLine("[Purchasing] Initialize " + string.Join(", ", builder.Products.Select(d => d.id)));
			Store store = new Store(listener, builder.Products.Select(d => new Product(d, Metadata(d.id))).ToArray());
			listener.OnInitialized(store, store);
		}

		// Title from the last id segment ("all_characters" -> "All Characters (<product>)"), one price for all.
		private static ProductMetadata Metadata(string id)
		{
			string name = id.Split(new[] { '.' }).Last();
			string words = string.Empty;
			for (int i = 0; i < name.Length; ++i)
			{
				char c = name[i];
				bool start = i == 0 || name[i - 1] == '_' || name[i - 1] == '-' || (char.IsUpper(c) && char.IsLower(name[i - 1]));
				if (c == '_' || c == '-')
				{
					continue;
				}
				words += (start && i > 0 ? " " : string.Empty) + (start ? char.ToUpperInvariant(c) : c);
			}
			return new ProductMetadata(words + " (" + Application.productName + ")", "$0.99", 0.99m, "USD");
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener _listener;

			private readonly ProductCollection _products;

			public Store(IStoreListener listener, Product[] products)
			{
				_listener = listener;
				_products = new ProductCollection(products);
			}

			public ProductCollection products { get { return _products; } }

			public void InitiatePurchase(Product product)
			{
				Console.WriteLine("[Purchasing] InitiatePurchase " + product.definition.id + " declined");
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>()
			{
				return (T)(object)this;
			}

			// The stand-in never defers a purchase, so the listener is never called.
			public void RegisterPurchaseDeferredListener(Action<Product> callback)
			{
			}
		}
	}
}
