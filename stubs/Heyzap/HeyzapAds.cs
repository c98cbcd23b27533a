// Stand-in for the Heyzap ad mediation SDK: start-up calls, printed.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
			Console.WriteLine("[Heyzap] Start " + publisherId + " " + options);
		}

		public static void HideDebugLogs()
		{
			Console.WriteLine("[Heyzap] HideDebugLogs");
		}

		public static void ShowMediationTestSuite()
		{
			Console.WriteLine("[Heyzap] ShowMediationTestSuite");
		}
	}
}
