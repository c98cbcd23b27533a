// Stand-in for the in-app billing API (Unity IAP): the store's texts and price of a product.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public ProductMetadata(string title, string priceString, decimal price, string currencyCode)
		{
			localizedTitle = title;
			localizedPriceString = priceString;
			localizedPrice = price;
			isoCurrencyCode = currencyCode;
		}

		public string localizedTitle { get; private set; }

		public string localizedPriceString { get; private set; }

		public decimal localizedPrice { get; private set; }

		public string isoCurrencyCode { get; private set; }
	}
}
