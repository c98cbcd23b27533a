/*
 * The serialized width and height of a level.
 */
using System;

namespace PixelRun.LevelCreator
{
	[Serializable]
	public class LevelSize
	{
		public float width;
		public float height;
	}
}
