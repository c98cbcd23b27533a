/*
 * Wraps a Unity Button and its Text label behind properties; Active shows or hides the whole game
 * object and reads its own flag, not whether a parent hides it.
 */
namespace PixelRun.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Button with a label.
	/// </summary>
	public class UIButton : MonoBehaviour
	{
		#region Parameters

		[SerializeField]
		private Button _button;

		[SerializeField]
		private Text _label;

		#endregion

		#region Properties

		public bool Interactable
		{
			get { return _button.interactable; }
			set { _button.interactable = value; }
		}

		public string Text
		{
			get { return _label.text; }
			set { _label.text = value; }
		}

		public bool Active
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		#endregion
	}
}
