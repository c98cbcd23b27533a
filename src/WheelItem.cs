using System;

namespace PixelRun
{
	/// <summary>
	/// A fortune wheel sector: coins won (a loss when negative) and its chance weight.
	/// </summary>
	[Serializable]
	public class WheelItem
	{
		public int   Coins;
		public float Weight;
	}
}
