// Stand-in for the in-app billing API (Unity IAP): the store's products.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private readonly Product[] _all;

		internal ProductCollection(Product[] all)
		{
			_all = all;
		}

		public Product[] all { get { return _all; } }
	}
}
