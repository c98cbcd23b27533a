// Stand-in for the in-app billing API (Unity IAP): product kinds.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}
}
