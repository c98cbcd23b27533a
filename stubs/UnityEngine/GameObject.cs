// Stand-in for the engine (Unity): GameObject, its components, activation and life cycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static List<GameObject> _all = new List<GameObject>();

		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keep;
		internal string _prefab;
		private readonly bool _asset;
		private bool _dying;
		private Transform _transform;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_asset = asset;
			_transform = new Transform { _gameObject = this };
			_components.Add(_transform);
			if (!asset)
			{
				_all.Add(this);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent on a change here, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			ActiveChanged(wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { required._type0, required._type1, required._type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(_transform))
				{
					Transform replacement = (Transform)Activator.CreateInstance(type);
					_transform.CopyTo(replacement);
					_components[0] = _transform = replacement;
				}
				return _transform;
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component._gameObject = this;
			_components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !_asset)
			{
				EngineLoop._behaviours.Add(behaviour);
				if (activeInHierarchy)
				{
					EngineLoop.Awaken(behaviour);
				}
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			return _components.Find(type.IsInstanceOfType);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Tree())
			{
				if (includeInactive || go.activeInHierarchy)
				{
					foreach (Component c in go._components)
					{
						if (c is T found)
						{
							list.Add(found);
						}
					}
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in _components.ToArray())
			{
				if (c is MonoBehaviour behaviour && EngineLoop.Send(behaviour, methodName, value))
				{
					received = true;
				}
			}
			if (!received)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		// This object and every object below it, parents first.
		internal List<GameObject> Tree()
		{
			List<GameObject> list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
			{
				foreach (Transform child in list[i]._transform._children)
				{
					list.Add(child.gameObject);
				}
			}
			return list;
		}

		// Awake, then OnApplicationPause(false), on first activation; deactivation stops the coroutines below.
		internal void ActiveChanged(bool wasActive)
		{
			bool active = activeInHierarchy;
			foreach (GameObject go in Tree())
			{
				foreach (Component c in go._components.ToArray())
				{
					if (c is MonoBehaviour behaviour && !behaviour._destroyed)
					{
						if (wasActive && !active)
						{
							EngineLoop.StopAll(behaviour);
						}
						else if (!wasActive && active && go.activeInHierarchy && !behaviour._awoken && !_asset)
						{
							EngineLoop.Awaken(behaviour);
						}
					}
				}
			}
		}

		internal void DestroyNow()
		{
			if (_dying)
			{
				return;
			}
			_dying = true;
			foreach (Component c in _components.ToArray())
			{
				RemoveComponent(c);
			}
			foreach (Transform child in _transform._children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			if (_transform._parent != null)
			{
				_transform._parent._children.Remove(_transform);
			}
			_destroyed = true;
			_all.Remove(this);
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour behaviour)
			{
				EngineLoop.StopAll(behaviour);
				EngineLoop._behaviours.Remove(behaviour);
				if (behaviour._awoken)
				{
					EngineLoop.Send(behaviour, "OnDestroy", null);
				}
			}
			c._destroyed = true;
			if (!(c is Transform))
			{
				_components.Remove(c);
			}
		}
	}
}
