// Stand-in for the in-app billing API (Unity IAP): store extensions.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
