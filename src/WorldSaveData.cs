using System;
using System.Collections.Generic;

namespace PixelRun
{
	/// <summary>
	/// A world's progress, kept in &lt;World&gt;.dat: one entry per level and the world's totals.
	/// </summary>
	[Serializable]
	public class WorldSaveData
	{
		public List<LevelSaveData> Levels = new List<LevelSaveData>();
		public int                 Deaths;
		public int                 CollectedGems;
		public int                 LastUnlockedLevel;
	}
}
