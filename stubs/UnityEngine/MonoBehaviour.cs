// Stand-in for the engine (Unity): MonoBehaviour and its coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Invoke, CancelInvoke and the other timed-call members of Unity's MonoBehaviour are absent
	/// here.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = EngineLoop.Find(GetType(), methodName);
			if (method == null)
			{
				Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.Stop(c => c == routine);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.Stop(c => c._owner == this && c._name == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopAll(this);
		}
	}
}
