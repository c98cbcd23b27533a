// Stand-in for the engine's UI module (Unity UI): Text, Image and Button keep their values.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Text : MonoBehaviour
	{
		private string _text = "";
		private int _fontSize = 14;
		private Color _color = new Color(1f, 1f, 1f, 1f);

		public string text
		{
			get { return _text; }
			set { _text = value; }
		}

		public int fontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Image : MonoBehaviour
	{
		private Sprite _sprite;
		private float _fillAmount = 1f;

		public Sprite sprite
		{
			get { return _sprite; }
			set { _sprite = value; }
		}

		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = value; }
		}

		// The engine sizes the image to its sprite; a placeholder sprite has no size, so nothing changes.
		public void SetNativeSize()
		{
		}
	}

	public class Button : MonoBehaviour
	{
		private bool _interactable = true;
		private ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public bool interactable
		{
			get { return _interactable; }
			set { _interactable = value; }
		}

		public ButtonClickedEvent onClick
		{
			get { return _onClick; }
		}

		public class ButtonClickedEvent : UnityEvent
		{
		}
	}
}
