/*
 * Offer window that unlocks a locked character in exchange for watching a rewarded video. Open
 * picks the character and subscribes to video completion. Close unsubscribes and raises OnClose.
 * Completing the video unlocks the character and shows an info popup.
 */
namespace PixelRun.UI
{
	using System;
	using System.Collections.Generic;
	using I2.Loc;
	using UnityEngine;

	/// <summary>
	/// Special offer.
	/// </summary>
	public class SpecialOffer : Window
	{
		#region Parameters

		[SerializeField]
		private UnityEngine.UI.Image _characterIcon;

		[SerializeField]
		private List<Sprite> _characterIcons;

		[SerializeField]
		private ShineButton _redeemButton;

		/// <summary>
		/// Index of the character to unlock, chosen in Open and used both as an index into
		/// _characterIcons and as a Character value.
		/// </summary>
		private int _characterToUnlock;

		#endregion

		#region Events

		public Action OnClose;

		#endregion

		#region Methods

		public override void Open()
		{
			base.Open();

			if(PluginsManager.Instance.RewardedVideoAvailable)
			{
				_redeemButton.Text = ScriptLocalization.Redeem;
				_redeemButton.Interactable = true;
			}
			else
			{
				_redeemButton.Text = ScriptLocalization.NotAvailable;
				_redeemButton.Interactable = false;
			}

			// Pick a character to unlock
			for(int i = 0; i < GameManager.Instance.TotalCharactersCount; ++i)
			{
				if(!GameManager.Instance.PlayerData.UnlockedCharacters.Contains(i))
				{
					_characterToUnlock = i;
					_characterIcon.sprite = _characterIcons[_characterToUnlock];
					break;
				}
			}

			PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
		}

		public override void Close()
		{
			base.Close();

			PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;

			if(OnClose != null)
			{
				OnClose();
			}
		}

		public void OnRedeemButtonClicked()
		{
			AudioManager.Instance.PlaySfx("GoldenButtonClicked");
			PluginsManager.Instance.ShowRewardedVideo();
			// The analytics label is the world index and level number joined by a hyphen, such as
			// "2-5".
			PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Game", Action = "OfferRedeem", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });
		}

		public void OnCancelButtonClicked()
		{
			UIManager.Instance.CloseActiveWindow();
			PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Game", Action = "OfferCancel", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });
		}

		private void OnRewardedVideoCompleted()
		{
			UIManager.Instance.CloseActiveWindow();

			GameManager.Instance.UnlockCharacter(_characterToUnlock);
			AudioManager.Instance.PlaySfx("NewCharacterUnlocked");

			SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
			popup.TitleText = ScriptLocalization.Info;
			popup.BodyActive = true;
			popup.BodyText = ScriptLocalization.NewCharacter;
			// The popup type is looked up by name, using the character's enum name followed by
			// "Unlocked". SystemPopupType therefore needs a matching member for every character
			// that can be offered.
			popup.Type = StringExtension.ToEnum<SystemPopupType>(string.Format("{0}Unlocked", (Character)_characterToUnlock));
			popup.OkTitle = ScriptLocalization.Ok;
			popup.CancelActive = false;
			popup.CoinsActive = false;
			popup.OnOkClicked = () =>
			{
				PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = "Game", Action = "OfferCharacter", Label = ((Character)_characterToUnlock).ToString() });
			};
			UIManager.Instance.OpenWindow(popup);
		}

		#endregion
	}
}
