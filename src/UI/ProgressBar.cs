/*
 * Animates an Image's fillAmount from 0 to a target over a time, one step per frame; Reset stops a
 * running animation and empties the bar.
 */
namespace PixelRun.UI
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Fills an image from empty to the progress over a given time.
	/// </summary>
	public class ProgressBar : MonoBehaviour
	{
		#region Parameters

		[SerializeField]
		private Image _fill;

		private Coroutine _routine;

		#endregion

		#region Methods

		public void SetProgressAnimated(float progress, float time)
		{
			_routine = StartCoroutine(Fill(progress, time));
		}

		private IEnumerator Fill(float progress, float time)
		{
			float timer = 0f;
			while(timer < time)
			{
				// Progress 0.8 over 2 seconds shows 0.4 when the timer reaches 1.
				_fill.fillAmount = timer / time * progress;
				timer += Time.deltaTime;
				yield return null;
			}

			// The loop stops before reaching the target, so it is set exactly here; a time of 0 or
			// less skips the loop and fills at once.
			_fill.fillAmount = progress;
			_routine = null;
		}

		public void Reset()
		{
			if(_routine != null)
			{
				StopCoroutine(_routine);
				_routine = null;
			}

			_fill.fillAmount = 0f;
		}

		#endregion
	}
}
