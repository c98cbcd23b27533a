namespace PixelRun.UI
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Holds the windows as its children and keeps the opened ones in order, the last on top.
	/// </summary>
	public class UIManager : SingletonMonoBehaviour<UIManager>
	{
		#region Parameters

		private readonly List<Window> _openedWindows = new List<Window>();

		#endregion

		#region Methods

		public T GetWindow<T>() where T : Window
		{
			return GetComponentsInChildren<T>(true).FirstOrDefault();
		}

		/// <summary>
		/// Puts the window on top; a window that is already open is not opened a second time.
		/// </summary>
		public void OpenWindow(Window window)
		{
			bool isOpen = IsWindowOpen(window);
			_openedWindows.Remove(window);
			_openedWindows.Add(window);
			if(!isOpen)
			{
				window.Open();
			}
		}

		/// <summary>
		/// Closes the top window that is still active; windows that closed themselves are dropped.
		/// </summary>
		public void CloseActiveWindow()
		{
			while(_openedWindows.Count > 0)
			{
				Window window = _openedWindows[_openedWindows.Count - 1];
				_openedWindows.RemoveAt(_openedWindows.Count - 1);
				if(window.gameObject.activeSelf)
				{
					window.Close();
					return;
				}
			}
		}

		public bool IsWindowOpen(Window window)
		{
			return _openedWindows.Contains(window) && window.gameObject.activeSelf;
		}

		#endregion
	}
}
