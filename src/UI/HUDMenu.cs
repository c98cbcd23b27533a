/*
 * A window that exposes its gem and death labels for other code to write, sets its title and the
 * pause button's interactivity through properties, and turns a pause click into a click sound
 * followed by OnGamePause.
 */
namespace PixelRun.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Shown while a level plays: title, gems, deaths and the pause button.
	/// </summary>
	public class HUDMenu : Window
	{
		#region Parameters

		[SerializeField]
		private Text _gemLabel;

		[SerializeField]
		private Text _deathLabel;

		[SerializeField]
		private Text _titleLabel;

		[SerializeField]
		private Button _pauseButton;

		#endregion

		#region Events

		public Action OnGamePause;

		#endregion

		#region Properties

		public Text GemLabel
		{
			get { return _gemLabel; }
		}

		public Text DeathLabel
		{
			get { return _deathLabel; }
		}

		public string TitleText
		{
			get { return _titleLabel.text; }
			set { _titleLabel.text = value; }
		}

		/// <summary>
		/// Turning this off keeps the button visible but ignores its clicks.
		/// </summary>
		public bool PauseButtonEnabled
		{
			get { return _pauseButton.interactable; }
			set { _pauseButton.interactable = value; }
		}

		#endregion

		#region Methods

		public void OnPauseButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");

			if(OnGamePause != null)
			{
				OnGamePause();
			}
		}

		#endregion
	}
}
