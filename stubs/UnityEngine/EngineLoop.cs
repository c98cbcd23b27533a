// Stand-in for the engine (Unity): the frame loop and coroutine runner, the one place the host
// drives the engine stand-in from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static List<Coroutine> _coroutines = new List<Coroutine>();
		private static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static string _pendingScene;
		private static int _frame;
		private static bool _endPhase;

		// Builds the named scene; called on a scene load.
		public static Action<string> SceneBuilder;

		/// <summary>
		/// Each frame applies any pending scene load, then sends Start to awoken live behaviours
		/// not yet started. That pass repeats, so behaviours added by a Start also start this
		/// frame. Update and the coroutines follow; LateUpdate and FixedUpdate are never sent here,
		/// unlike Unity.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			_frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			// A load destroys the root objects not marked by DontDestroyOnLoad, then calls
			// SceneBuilder; with no SceneBuilder set, the new scene stays empty.
			if (_pendingScene != null)
			{
				string scene = _pendingScene;
				_pendingScene = null;
				foreach (GameObject go in GameObject._all.ToArray())
				{
					if (go.transform._parent == null && !go._keep)
					{
						go.DestroyNow();
					}
				}
				if (SceneBuilder != null)
				{
					SceneBuilder(scene);
				}
			}
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour behaviour in _behaviours.ToArray())
				{
					if (behaviour._awoken && !behaviour._started && IsLive(behaviour))
					{
						behaviour._started = any = true;
						Send(behaviour, "Start", null);
					}
				}
			}
			foreach (MonoBehaviour behaviour in _behaviours.ToArray())
			{
				if (behaviour._started && IsLive(behaviour))
				{
					Send(behaviour, "Update", null);
				}
			}
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && IsReady(c))
				{
					Step(c);
				}
			}
			_endPhase = true;
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && c._wait is WaitForEndOfFrame && !(c._frame == _frame && c._inEnd))
				{
					Step(c);
				}
			}
			_endPhase = false;
		}

		// Frames of 1/30 s for the given real (unscaled) time.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds * 30f - 0.001f);
			for (int i = 0; i < frames; i++)
			{
				Frame(1f / 30f);
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour behaviour in _behaviours.ToArray())
			{
				if (behaviour._awoken && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy)
				{
					Send(behaviour, "OnApplicationPause", paused);
				}
			}
		}

		// Destroys every object (scene objects first), for tests.
		public static void Reset()
		{
			foreach (GameObject go in GameObject._all.OrderBy(g => g._keep).ToArray())
			{
				if (go.transform._parent == null)
				{
					go.DestroyNow();
				}
			}
			GameObject._all.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_pendingScene = null;
			Time.timeScale = 1f;
			Time.deltaTime = 0f;
			PlayerPrefs.Forget();
		}

		internal static void LoadScene(string sceneName)
		{
			_pendingScene = sceneName;
		}

		private static bool IsLive(MonoBehaviour behaviour)
		{
			return !behaviour._destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		// A method of that name (private too) taking no argument or one, searched from the most derived type.
		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo found;
			if (!_methods.TryGetValue((type, name), out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				_methods[(type, name)] = found;
			}
			return found;
		}

		// Awake, then OnApplicationPause(false), as the engine does while it initializes a component.
		internal static void Awaken(MonoBehaviour behaviour)
		{
			behaviour._awoken = true;
			Send(behaviour, "Awake", null);
			Send(behaviour, "OnApplicationPause", false);
		}

		internal static bool Send(MonoBehaviour behaviour, string name, object value)
		{
			MethodInfo method = Find(behaviour.GetType(), name);
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			// An exception thrown by a message method propagates out to the host's caller here,
			// where Unity logs it and carries on with the frame.
			object result = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (name == "Start" && result is IEnumerator routine)
			{
				behaviour.StartCoroutine(routine);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner, _routine = routine, _name = name };
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in _coroutines.FindAll(match))
			{
				c._done = true;
				_coroutines.Remove(c);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			Stop(c => c._owner == owner);
		}

		private static bool IsReady(Coroutine c)
		{
			if (c._frame >= _frame)
			{
				return false;
			}
			object wait = c._wait;
			if (wait is WaitForSeconds)
			{
				c._left -= Time.deltaTime;
				return c._left <= 0.0001f;
			}
			if (wait is WWW www)
			{
				return www.isDone;
			}
			return !(wait is Coroutine || wait is WaitForEndOfFrame);
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		private static void Step(Coroutine c)
		{
			bool more = c._routine.MoveNext();
			if (c._done)
			{
				return;
			}
			if (!more)
			{
				c._done = true;
				_coroutines.Remove(c);
				foreach (Coroutine waiting in _coroutines.ToArray())
				{
					if (!waiting._done && waiting._wait == c)
					{
						Step(waiting);
					}
				}
				return;
			}
			object wait = c._routine.Current;
			if (wait is IEnumerator nested)
			{
				wait = c._owner.StartCoroutine(nested);
			}
			if (wait is Coroutine child && child._done)
			{
				wait = null;
			}
			c._wait = wait;
			c._frame = _frame;
			c._inEnd = _endPhase;
			c._left = wait is WaitForSeconds seconds ? seconds._seconds : 0f;
		}
	}
}
