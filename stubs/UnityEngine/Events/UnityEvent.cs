// Stand-in for the engine's event module (Unity): UnityAction and UnityEvent.
namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction _listeners;

		public void AddListener(UnityAction call)
		{
			_listeners += call;
		}

		public void Invoke()
		{
			if (_listeners != null)
			{
				_listeners();
			}
		}
	}
}
