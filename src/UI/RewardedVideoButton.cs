namespace PixelRun.UI
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// Button for a rewarded video; shows the cooldown on its label as m:ss.
	/// </summary>
	public class RewardedVideoButton : UIButton
	{
		#region Parameters

		private Coroutine _timer;

		#endregion

		#region Methods

		public void ApplyTimer(int seconds)
		{
			StopTimer();
			_timer = StartCoroutine(Countdown(seconds));
		}

		public void StopTimer()
		{
			if(_timer != null)
			{
				StopCoroutine(_timer);
				_timer = null;
			}
		}

		private IEnumerator Countdown(int seconds)
		{
			while(seconds > 0)
			{
				Text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
				yield return new WaitForSeconds(1f);
				seconds--;
			}

			_timer = null;
		}

		#endregion
	}
}
