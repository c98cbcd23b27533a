using System;

namespace PixelRun
{
	/// <summary>
	/// An achievement of the game service, unlocked when its count reaches TargetCount.
	/// </summary>
	[Serializable]
	public class Achievement
	{
		public string Id;
		public int    TargetCount;
	}
}
