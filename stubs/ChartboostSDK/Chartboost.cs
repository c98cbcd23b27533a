// Stand-in for the Chartboost ad SDK: a component of the first scene that starts the service;
// cache... keeps an ad for a location and reports it cached, show... prints and uses it up.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		private static readonly HashSet<CBLocation> _interstitials = new HashSet<CBLocation>();

		private static readonly HashSet<CBLocation> _moreApps = new HashSet<CBLocation>();

		public static event Action<bool> didInitialize;

		public static event Action<CBLocation> didCacheInterstitial;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static event Action<CBLocation> didCacheMoreApps;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;

		// The SDK reports its start a frame later, after the game's Start has subscribed.
		private IEnumerator Start()
		{
			yield return null;
			Console.WriteLine("[Chartboost] Initialize");
			if (didInitialize != null)
			{
				didInitialize(true);
			}
		}

		public static void setShouldDisplayLoadingViewForMoreApps(bool shouldDisplay)
		{
			Console.WriteLine("[Chartboost] setShouldDisplayLoadingViewForMoreApps " + shouldDisplay);
		}

		public static void cacheInterstitial(CBLocation location)
		{
			Console.WriteLine("[Chartboost] cacheInterstitial " + location);
			_interstitials.Add(location);
			if (didCacheInterstitial != null)
			{
				didCacheInterstitial(location);
			}
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return _interstitials.Contains(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			Console.WriteLine("[Chartboost] showInterstitial " + location);
			_interstitials.Remove(location);
		}

		public static void cacheMoreApps(CBLocation location)
		{
			Console.WriteLine("[Chartboost] cacheMoreApps " + location);
			_moreApps.Add(location);
			if (didCacheMoreApps != null)
			{
				didCacheMoreApps(location);
			}
		}

		public static bool hasMoreApps(CBLocation location)
		{
			return _moreApps.Contains(location);
		}

		public static void showMoreApps(CBLocation location)
		{
			Console.WriteLine("[Chartboost] showMoreApps " + location);
			_moreApps.Remove(location);
		}
	}
}
