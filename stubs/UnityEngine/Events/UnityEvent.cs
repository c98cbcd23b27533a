// Stand-in for the engine's event module (Unity): UnityAction and UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		// The host presses a button by calling its handler by name (`click`), so listeners are not kept.
		public void AddListener(UnityAction call)
		{
		}
	}
}
