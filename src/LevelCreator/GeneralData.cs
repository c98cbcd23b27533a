/*
 * A level's title, index number and reward amount, serialized with LevelData.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class GeneralData
	{
		public string Title;
		public int    IndexNumber;
		public int    RewardAmount;
	}
}
