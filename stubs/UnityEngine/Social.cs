// Stand-in for the engine's sign-in service (Social API): signs in at once and prints what it is given.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				Console.WriteLine("[Social] Authenticate");
				authenticated = true;
				if (callback != null) callback(true);
			}
		}

		private static readonly LocalUser _localUser = new LocalUser();

		public static ILocalUser localUser { get { return _localUser; } }

		/// <summary>
		/// This and ReportScore always pass true to the callback; the engine passes whether the
		/// platform accepted the report.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("[Social] ReportProgress " + achievementID + " " + progress);
			if (callback != null) callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("[Social] ReportScore " + board + " " + score);
			if (callback != null) callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("[Social] ShowLeaderboardUI");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("[Social] ShowAchievementsUI");
		}
	}
}
