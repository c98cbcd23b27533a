using System;
using UnityEngine;

namespace PixelRun
{
	/// <summary>
	/// One kept instance: the live one, else the one in the scene, else one made from the [Prefab]
	/// named prefab, else a new object with T.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		#region Fields
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						PrefabAttribute prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
						GameObject original = prefab != null ? Resources.Load<GameObject>(prefab.Name) : null;
						_instance = original != null ? Instantiate(original).GetComponent<T>() : new GameObject(typeof(T).Name).AddComponent<T>();
					}

					DontDestroyOnLoad(_instance.gameObject);
				}

				return _instance;
			}
		}
		#endregion

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(_instance, this))
			{
				_instance = null;
			}
		}
	}
}
