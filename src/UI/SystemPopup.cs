/*
 * Shared popup window that callers configure through its properties before opening: a title, an
 * optional body, an icon picked by type, an optional signed coin amount, and Ok and Cancel
 * buttons. Pressing Ok for the coin types applies the amount to the player's coins and saves, then
 * closes the window and runs OnOkClicked.
 */
namespace PixelRun.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// SystemPopup.
	/// </summary>
	public class SystemPopup : Window
	{
		#region Parameters

		[SerializeField]
		private Text _titleLabel;

		[SerializeField]
		private UILabel _bodyLabel;

		[SerializeField]
		private Image _icon;

		[SerializeField]
		private Sprite[] _icons;

		[SerializeField]
		private UIButton _okButton;

		[SerializeField]
		private UIButton _cancelButton;

		[SerializeField]
		private UILabel _coinsLabel;

		[SerializeField]
		private Color _coinsReceivedColor;

		[SerializeField]
		private Color _coinsSpendColor;

		private SystemPopupType _type;

		private int _coinsAmount;

		#endregion

		#region Events

		/// <summary>
		/// Neither callback is reset by this class, so a value set by an earlier caller stays until
		/// it is replaced.
		/// </summary>
		public Action OnOkClicked;

		public Action OnCancelClicked;

		#endregion

		#region Properties

		public string TitleText
		{
			get
			{
				return _titleLabel.text;
			}

			set
			{
				_titleLabel.text = value;
			}
		}

		public string BodyText
		{
			get
			{
				return _bodyLabel.Text;
			}

			set
			{
				_bodyLabel.Text = value;
			}
		}
	
		public string OkTitle
		{
			get
			{
				return _okButton.Text;
			}

			set
			{
				_okButton.Text = value;
			}
		}

		public string CancelText
		{
			get
			{
				return _cancelButton.Text;
			}

			set
			{
				_cancelButton.Text = value;
			}
		}

		public SystemPopupType Type
		{
			get
			{
				return _type;
			}

			set
			{
				_type = value;
				// _icons is indexed by the enum's integer value, so its order must follow
				// SystemPopupType.
				_icon.sprite = _icons[(int)_type];
				_icon.SetNativeSize();
			}
		}

		public int CoinsAmount
		{
			get
			{
				return _coinsAmount;
			}

			set
			{
				_coinsAmount = value;
				// The format prints a sign either way; for example, 50 gives "+50" and -20 gives
				// "-20". Zero uses the first section and gives "+0", but it takes the spend color.
				_coinsLabel.Text = _coinsAmount.ToString("+0;-0");
				_coinsLabel.Color = _coinsAmount > 0 ? _coinsReceivedColor : _coinsSpendColor;
			}
		}

		public bool BodyActive
		{
			get
			{
				return _bodyLabel.Active;
			}

			set
			{
				_bodyLabel.Active = value;
			}
		}
		
		public bool CoinsActive
		{
			get
			{
				return _coinsLabel.Active;
			}
			
			set
			{
				_coinsLabel.Active = value;
			}
		}

		public bool CancelActive
		{
			get
			{
				return _cancelButton.Active;
			}
			
			set
			{
				_cancelButton.Active = value;
			}
		}
		#endregion

		#region Methods

		protected override void Awake()
		{
			base.Awake();
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
		}

		public void OnOkButtonClicked()
		{
			string sound = "ButtonClicked";
			if(_type == SystemPopupType.CoinsReceived ||
			   _type == SystemPopupType.CoinsSpend)
			{
				// Positive amounts play the earn sound, and negative or zero amounts play the
				// spend sound. Coins are added before the callback runs, so callers see the
				// updated total.
				sound = _coinsAmount > 0 ? "CoinsEearned" : "CoinsSpent";

				UpdateCoinsValue();
			}

			AudioManager.Instance.PlaySfx(sound);
			UIManager.Instance.CloseActiveWindow();
			
			if(OnOkClicked != null)
			{
				OnOkClicked();
			}
		}
		
		public void OnCancelButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			UIManager.Instance.CloseActiveWindow();
			
			if(OnCancelClicked != null)
			{
				OnCancelClicked();
			}
		}

		private void UpdateCoinsValue()
		{
			// A negative amount subtracts coins; the change is synced right after.
			GameManager.Instance.PlayerCoins += _coinsAmount;
			GameManager.Instance.SyncPlayerData();
		}

		#endregion
	}
}
