// Stand-in for the in-app billing API (Unity IAP): a product of the store. No receipt: the stand-in never takes a payment.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		public bool availableToPurchase { get; private set; }

		public bool hasReceipt { get; private set; }

		public string transactionID { get; private set; }
	}
}
