/*
 * The private constructor fills every numeric default, so values missing from parsed JSON keep
 * them; the public one builds the in-app dictionary, keyed by id, from a list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PixelRun
{
	/// <summary>
	/// Values the remote data URL can change: in-app items, wheel items and the game's numbers.
	/// </summary>
	[Serializable]
	public class RemoteData
	{
		public Dictionary<string, InAppData> InAppItems;
		public List<WheelItem>               WheelItems;

		public int   TutorialReward;
		public int   DeathsToAngerManagment;
		public int   DeathsToInterstitial;
		public int   FirstInterstitialLevel;
		public int   InterstitialLevelFrequency;
		public int   ShareReplayReward;
		public int   WatchVideoReward;
		public int   DelayBetweenRewardedVideo;
		public float MinMultiplier;
		public float MaxMultiplier;
		public float OfferProbability;

		/// <summary>
		/// Marking the private constructor lets Json.NET run it, so the defaults are set before the
		/// JSON's values overwrite them.
		/// </summary>
		[JsonConstructor]
		private RemoteData()
		{
			TutorialReward             = 50;
			DeathsToAngerManagment     = 6;
			DeathsToInterstitial       = 4;
			FirstInterstitialLevel     = 1;
			InterstitialLevelFrequency = 2;
			ShareReplayReward          = 30;
			WatchVideoReward           = 25;
			DelayBetweenRewardedVideo  = 60;
			MinMultiplier              = 1.5f;
			MaxMultiplier              = 2.5f;
			OfferProbability           = 0.3f;
		}

		/// <summary>
		/// inAppItems must not be null, since the loop would throw.
		/// </summary>
		public RemoteData(List<InAppDataWithId> inAppItems, List<WheelItem> wheelItems) : this()
		{
			InAppItems = new Dictionary<string, InAppData>();
			foreach (InAppDataWithId item in inAppItems)
			{
				// Assigning by indexer means a repeated Id keeps the last item rather than
				// throwing as Add would.
				InAppItems[item.Id] = new InAppData { Type = item.Type, Value = item.Value };
			}

			WheelItems = wheelItems;
		}
	}
}
