/*
 * A level's saved deaths, collected gems and lock state, kept per world by GameManager.
 */
using System;

namespace PixelRun
{
	[Serializable]
	public class LevelSaveData
	{
		public int  Deaths;
		public int  CollectedGems;
		public bool Locked;
	}
}
