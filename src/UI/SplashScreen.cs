/*
 * Splash window that waits for the engine's own splash to finish, then types a developer line and
 * after it a publisher line, each preceded by a short cursor blink. The step time is chosen so
 * both animations fit in the game's splash time minus a trailing delay.
 */
namespace PixelRun.UI
{
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// SplashScreen.
	/// </summary>
	public class SplashScreen : Window
	{
		#region Parameters

		[SerializeField]
		private Text _developerLabel;

		[SerializeField]
		private Text _publisherLabel;

		[SerializeField]
		private string _developerText;

		[SerializeField]
		private string _publisherText;

		[SerializeField]
		private string _blinkText;

		[SerializeField]
		private float _delayAfterFinished;

		[SerializeField]
		private int _developerCharsPerTime;

		[SerializeField]
		private int _publishCharsPerTime;

		#endregion

		#region Methods

		protected override void Start()
		{
			base.Start();
		}

		public override void Open()
		{
			base.Open();
			StartCoroutine(WaitForSplashScreen());
		}

		private IEnumerator WaitForSplashScreen()
		{
			while(Application.isShowingSplashScreen)
			{
				yield return null;
			}
	
			// Both animations blink the full _blinkText, hence the factor 2. Steps per text are
			// the length divided by characters per step, so those counts must be above zero. For
			// example, blink text of 3, developer text of 20 at 2 per step and publisher text of
			// 12 at 3 per step give 6 + 10 + 4 = 20 steps; a splash time of 5 with a delay of 1
			// then gives 0.2 seconds per step.
			int blinkCharsCount = _blinkText.Length * 2;
			int developerCharsCount = _developerText.Length / _developerCharsPerTime;
			int publisherCharsCount = _publisherText.Length / _publishCharsPerTime;
			int totalCharsCount = blinkCharsCount + developerCharsCount + publisherCharsCount;
			float typeSpeed = (GameManager.Instance.SplashScreenTime - _delayAfterFinished) / totalCharsCount;

			StartCoroutine(
				TextAnimation(
					_developerLabel, 
					_developerText, 
					typeSpeed,
					_developerCharsPerTime, () =>
			{
				StartCoroutine(
					TextAnimation(
						_publisherLabel, 
						_publisherText, 
						typeSpeed,
						_publishCharsPerTime));
			}));
		}

		public override void Close()
		{
			base.Close();
		}

		private IEnumerator TextAnimation(Text label, string text, float speed, int lettersPerType, Action done = null)
		{
			string gradualText = string.Empty;

			// Blink the cursor
			for(int i = 0; i < _blinkText.Length; ++i)
			{
				label.text = _blinkText[i].ToString();
				yield return new WaitForSeconds(speed);
			}

			label.text = string.Empty;

			for (int i = 0; i < text.Length; i += lettersPerType)
			{
				for(int j = 0; j < lettersPerType && i + j < text.Length; j++)
				{
					gradualText += text[i + j];
				}

				label.text = string.Format("{0}_", gradualText);
				AudioManager.Instance.PlayRandomKeyPressSound();
				yield return new WaitForSeconds(speed);
			}

			// The final text replaces the trailing underscore cursor with a space.
			label.text = string.Format("{0} ", text);

			if (done != null)
			{
				done();
			}
		}

		#endregion
	}
}
