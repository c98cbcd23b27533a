/*
 * Wrapper that exposes a Text label's content and color and shows or hides the whole GameObject.
 * SystemPopup uses it for its body and coin lines.
 */
namespace PixelRun.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	
	/// <summary>
	/// Label for adding logic on a gameobject.
	/// </summary>
	public class UILabel : MonoBehaviour
	{
		#region Parameters
		
		[SerializeField]
		private Text _label;
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Toggles this GameObject, not just the Text component.
		/// </summary>
		public bool Active
		{
			get
			{
				return gameObject.activeSelf;
			}
			
			set
			{
				gameObject.SetActive(value);
			}
		}

		public string Text
		{
			get
			{
				return _label.text;
			}

			set
			{
				_label.text = value;
			}
		}

		public Color Color
		{
			get
			{
				return _label.color;
			}
			
			set
			{
				_label.color = value;
			}
		}
		
		#endregion
	}
}
