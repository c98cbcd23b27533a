/*
 * Wraps a Text label on the same GameObject and drives an Animator bool to make it blink. Awake
 * caches the Animator, Text and RectTransform, so the properties work only after Awake has run.
 */
namespace PixelRun.UI
{
	using UnityEngine;

	/// <summary>
	/// Label that can blink.
	/// </summary>
	public class BlinkingLabel : MonoBehaviour
	{
		#region Constants
		
		/// <summary>
		/// Name of the Animator bool parameter that the animator controller must define.
		/// </summary>
		private const string IsBlinkingKey = "IsBlinking";
		
		#endregion
		
		#region Parameters

		private Animator _animator;

		private UnityEngine.UI.Text _label;

		private RectTransform _rectTransform;

		#endregion

		#region Properties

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
		
		public RectTransform RectTransform
		{
			get
			{
				return _rectTransform;
			}
		}
		
		public bool IsBlinking
		{
			get
			{
				return _animator.GetBool(IsBlinkingKey);
			}

			set
			{
				_animator.SetBool(IsBlinkingKey, value);
			}
		}

		#endregion

		private void Awake()
		{
			_animator = GetComponent<Animator>();
			_label = GetComponent<UnityEngine.UI.Text>();
			_rectTransform = GetComponent<RectTransform>();
		}
	}
}
