// Stand-in for the engine (Unity): what a coroutine can wait for.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Unlike Unity's Coroutine, which exposes nothing, this one carries its running state in
	/// internal fields.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _name;
		internal object _wait;
		internal int _frame;
		internal bool _inEnd;
		internal float _left;
		internal bool _done;
	}
}
