/*
 * Each button handler goes through Raise, which plays the click sound and invokes its action when
 * one is set; _deathCount changes only through DeathCount, which also rewrites the label, so the
 * two stay in step.
 */
namespace PixelRun.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Pause menu: shows the deaths; resume, skip and replay are handled by the listeners.
	/// </summary>
	public class PauseMenu : Window
	{
		#region Parameters

		[SerializeField]
		private Text _deathLabel;

		private int _deathCount;

		#endregion

		#region Events

		public Action OnGameResume;

		public Action OnSkipLevel;

		public Action OnGameReplay;

		#endregion

		#region Properties

		public int DeathCount
		{
			get { return _deathCount; }
			set
			{
				_deathCount = value;
				_deathLabel.text = _deathCount.ToString();
			}
		}

		#endregion

		#region Methods

		public void OnResumeButtonClicked()
		{
			Raise(OnGameResume);
		}

		public void OnSkipButtonClicked()
		{
			Raise(OnSkipLevel);
		}

		public void OnReplayButtonClicked()
		{
			Raise(OnGameReplay);
		}

		/// <summary>
		/// The sound plays even when no listener is attached.
		/// </summary>
		private void Raise(Action action)
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");

			if(action != null)
			{
				action();
			}
		}

		#endregion
	}
}
