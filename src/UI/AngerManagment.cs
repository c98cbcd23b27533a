namespace PixelRun.UI
{
	using System;

	/// <summary>
	/// Offered after many deaths: skip the level or try again.
	/// </summary>
	public class AngerManagment : Window
	{
		#region Events

		public Action OnSkipLevel;

		public Action OnCancel;

		#endregion

		#region Methods

		public void OnSkipButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");

			if(OnSkipLevel != null)
			{
				OnSkipLevel();
			}
		}

		public void OnCancelButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");

			if(OnCancel != null)
			{
				OnCancel();
			}
		}

		#endregion
	}
}
