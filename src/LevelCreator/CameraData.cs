/*
 * The camera's position in level data, which FollowCamera.Prepare shifts by half the level length.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class CameraData
	{
		public SerializableVector2 Position;
	}
}
