// Stand-in for the Heyzap ad mediation SDK: the interstitial ad (see HZAdSlot).
namespace Heyzap
{
	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		private static readonly HZAdSlot _slot = new HZAdSlot("interstitial", false);

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			_slot.Listener = (state, tag) => listener(state, tag);
		}

		public static void Fetch()
		{
			_slot.Fetch();
		}

		public static bool IsAvailable()
		{
			return _slot.IsAvailable();
		}

		public static void Show()
		{
			_slot.Show();
		}
	}
}
