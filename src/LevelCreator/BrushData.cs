/*
 * Serialized description of one placed level object in LevelData.Brushes; its fields match the
 * setters of LevelObject and Obstacle.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class BrushData
	{
		public BrushCategory       Category;
		public SerializableVector2 Position;
		public bool                Flipped;
		public bool                IsFake;
		public int                 Index;
		public float               RotationZ;
	}
}
