using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class BrushData
	{
		public BrushCategory       Category;
		public SerializableVector2 Position;
		public Boolean             Flipped;
		public Boolean             IsFake;
		public Int32               Index;
		public float               RotationZ;
	}
}
