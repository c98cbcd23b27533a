using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class GeneralData
	{
		public String Title;
		public Int32  IndexNumber;
		public Int32  RewardAmount;
	}
}
