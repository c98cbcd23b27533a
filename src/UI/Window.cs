namespace PixelRun.UI
{
	using UnityEngine;

	/// <summary>
	/// Base of every window: shown and hidden by activating its game object.
	/// </summary>
	public class Window : MonoBehaviour
	{
		#region Methods

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		public virtual void Open()
		{
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			gameObject.SetActive(false);
		}

		#endregion
	}
}
