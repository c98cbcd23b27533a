// Stand-in for the in-app billing API (Unity IAP): the listener's answer to a purchase.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete
	}
}
