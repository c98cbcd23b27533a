// Stand-in for the Heyzap ad mediation SDK: one kind of ad. Fetch makes one ad available; Show
// uses it up and tells the listener show (then complete for a rewarded ad) and hide, or failed.
using System;

namespace Heyzap
{
	internal sealed class HZAdSlot
	{
		private readonly string _kind;

		private readonly bool _rewarded;

		private bool _available;

		public HZAdSlot(string kind, bool rewarded)
		{
			_kind = kind;
			_rewarded = rewarded;
		}

		public Action<string, string> Listener { get; set; }

		public void Fetch()
		{
			Console.WriteLine("[Heyzap] Fetch " + _kind);
			_available = true;
		}

		public bool IsAvailable()
		{
			return _available;
		}

		public void Show()
		{
			Console.WriteLine("[Heyzap] Show " + _kind + (_available ? string.Empty : " failed"));
			if (!_available)
			{
				Listener("failed", null);
				return;
			}

			_available = false;
			Listener("show", null);
			if (_rewarded)
			{
				Listener("incentivized_result_complete", null);
			}

			Listener("hide", null);
		}
	}
}
