/*
 * Level data for the death zone's start height, read by DeathZoneController.Prepare.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class DeathZoneData
	{
		public float PositionY;
	}
}
