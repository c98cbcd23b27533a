namespace PixelRun.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Shows the player's coins; its button asks for the shop.
	/// </summary>
	public class CoinsFrame : MonoBehaviour
	{
		#region Parameters

		[SerializeField]
		private Text _label;

		#endregion

		#region Events

		public Action OnShopOpen;

		#endregion

		#region Methods

		public void UpdateValue()
		{
			_label.text = GameManager.Instance.PlayerCoins.ToString();
		}

		public void OnShopButtonClicked()
		{
			if(OnShopOpen != null)
			{
				OnShopOpen();
			}
		}

		#endregion
	}
}
