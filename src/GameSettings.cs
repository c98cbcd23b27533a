/*
 * Reads and writes the game's settings in PlayerPrefs, and every setter calls PlayerPrefs.Save at
 * once. Unset keys read as tutorial phase 0, first launch, recording on, cooldown 0 and timestamp
 * "0".
 */
using UnityEngine;

namespace PixelRun
{
	/// <summary>
	/// The game's settings, kept in PlayerPrefs (each change is saved).
	/// </summary>
	public static class GameSettings
	{
		#region Properties
		public static int TutorialPhase
		{
			get { return PlayerPrefs.GetInt("TutorialPhase", 0); }
			set { SetInt("TutorialPhase", value); }
		}

		public static bool IsFirstLaunch
		{
			get { return PlayerPrefs.GetInt("IsFirstLaunch", 1) == 1; }
			set { SetInt("IsFirstLaunch", value ? 1 : 0); }
		}

		public static int RewardedVideoCooldown
		{
			get { return PlayerPrefs.GetInt("RewardedVideoCooldown", 0); }
			set { SetInt("RewardedVideoCooldown", value); }
		}

		public static string LastTimestamp
		{
			// Stored as a string; an unset key reads as "0".
			get { return PlayerPrefs.GetString("LastTimestamp", "0"); }
			set
			{
				PlayerPrefs.SetString("LastTimestamp", value);
				Sync();
			}
		}

		public static bool IsRecording
		{
			get { return PlayerPrefs.GetInt("IsRecording", 1) == 1; }
			set { SetInt("IsRecording", value ? 1 : 0); }
		}
		#endregion

		#region Methods
		public static void Sync()
		{
			PlayerPrefs.Save();
		}

		private static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			Sync();
		}
		#endregion
	}
}
