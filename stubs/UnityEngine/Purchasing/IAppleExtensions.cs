// Stand-in for the in-app billing API (Unity IAP): the deferred-purchase extension.
using System;

namespace UnityEngine.Purchasing
{
	public interface IAppleExtensions
	{
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}
}
