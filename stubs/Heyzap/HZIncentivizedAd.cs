// Stand-in for the Heyzap ad mediation SDK: the rewarded video. Fetch makes one ad available; Show uses it up.
using System;

namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		private static AdDisplayListener _listener;

		private static bool _available;

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_listener = listener;
		}

		public static void Fetch()
		{
			Console.WriteLine("[Heyzap] Fetch incentivized");
			_available = true;
		}

		public static bool IsAvailable()
		{
			return _available;
		}

		public static void Show()
		{
			Console.WriteLine("[Heyzap] Show incentivized" + (_available ? string.Empty : " failed"));
			if (_available)
			{
				_available = false;
				_listener("show", null);
				_listener("incentivized_result_complete", null);
				_listener("hide", null);
			}
			else
			{
				_listener("failed", null);
			}
		}
	}
}
