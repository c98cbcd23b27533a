/*
 * Plain serializable record with no behaviour; every list starts non-null, so a fresh instance can
 * be added to at once, and UnlockedCharacters stores characters as int values while
 * SelectedCharacter keeps the enum.
 */
using System;
using System.Collections.Generic;

namespace PixelRun
{
	/// <summary>
	/// The player's progress, kept in PlayerData.dat. The first character is always owned.
	/// </summary>
	[Serializable]
	public class PlayerData
	{
		public int              Coins;
		public Character        SelectedCharacter;
		public int              SkippedLevelsCount;
		public int              SharedReplaysCount;
		public List<int>        UnlockedCharacters   = new List<int> { (int)Character.Pixel };
		public List<GameScenes> UnlockedWorlds       = new List<GameScenes>();
		public List<GameScenes> CompletedWorlds      = new List<GameScenes>();
		public List<string>     PurchasedItems       = new List<string>();
		public List<string>     UnlockedAchievements = new List<string>();
	}
}
