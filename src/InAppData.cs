using System;
using UnityEngine.Purchasing;

namespace PixelRun
{
	/// <summary>
	/// An in-app item: coins for a consumable, a NonConsumableType for a non-consumable.
	/// </summary>
	[Serializable]
	public class InAppData
	{
		public enum NonConsumableType
		{
			AllCharacters
		}

		public ProductType Type;
		public int         Value;
	}
}
