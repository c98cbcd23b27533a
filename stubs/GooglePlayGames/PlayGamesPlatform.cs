// Stand-in for the Google Play Games plug-in: set-up calls, printed (sign-in is the Social stand-in).
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Console.WriteLine("[GooglePlayGames] InitializeInstance");
		}

		public static void Activate()
		{
			Console.WriteLine("[GooglePlayGames] Activate");
		}
	}
}
