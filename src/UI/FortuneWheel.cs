/*
 * The prize is drawn the moment the button is clicked, before the spin delay; after the delay the
 * top window closes and the shared SystemPopup is filled and opened, with a negative amount shown
 * as a spend under the Info title. OnUpdateCoinsValue is raised only from that popup's OK.
 */
namespace PixelRun.UI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using I2.Loc;
	using UnityEngine;

	/// <summary>
	/// A spin picks a remote wheel item by weight; its coins are shown in the system popup, whose
	/// OK adds them, then OnUpdateCoinsValue is raised.
	/// </summary>
	public class FortuneWheel : Window
	{
		#region Parameters

		[SerializeField]
		private float _spinDuration = 2f;

		#endregion

		#region Events

		public Action OnUpdateCoinsValue;

		#endregion

		#region Methods

		public void OnSpinButtonClicked()
		{
			AudioManager.Instance.PlaySfx("GoldenButtonClicked");
			StartCoroutine(Spin(PickItem()));
		}

		private WheelItem PickItem()
		{
			List<WheelItem> items = PluginsManager.Instance.RemoteData.WheelItems;
			float total = 0f;
			foreach(WheelItem item in items)
			{
				total += item.Weight;
			}

			// Weights 1 and 3 give total 4; a draw of 2.5 becomes 1.5 after the first item and
			// -1.5 after the second, so the second item wins.
			float random = UnityEngine.Random.Range(0f, total);
			foreach(WheelItem item in items)
			{
				random -= item.Weight;
				if(random < 0f)
				{
					return item;
				}
			}

			// Reached when the draw equals the total, since Range includes its maximum and the
			// remainder then ends at 0, not below; an empty list throws here.
			return items[items.Count - 1];
		}

		private IEnumerator Spin(WheelItem item)
		{
			yield return new WaitForSeconds(_spinDuration);

			UIManager.Instance.CloseActiveWindow();

			bool loss = item.Coins < 0;
			SystemPopup popup = UIManager.Instance.GetWindow<SystemPopup>();
			popup.TitleText = loss ? ScriptLocalization.Info : ScriptLocalization.CoinsReceived;
			popup.BodyActive = false;
			popup.Type = loss ? SystemPopupType.CoinsSpend : SystemPopupType.CoinsReceived;
			popup.OkTitle = ScriptLocalization.Ok;
			popup.CancelActive = false;
			popup.CoinsActive = true;
			popup.CoinsAmount = item.Coins;
			popup.OnOkClicked = () =>
			{
				if(OnUpdateCoinsValue != null)
				{
					OnUpdateCoinsValue();
				}
			};
			UIManager.Instance.OpenWindow(popup);
		}

		#endregion
	}
}
