// Stand-in for the Facebook SDK: initializes at once, prints the events it is given, and answers
// app-link requests with the link the app was opened with (FB.LaunchUrl, set by the host).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public static class FB
	{
		public static string LaunchUrl;

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			Console.WriteLine("[Facebook] Init");
			IsInitialized = true;
			// The callback runs before Init returns; the real SDK initializes asynchronously.
			onInitComplete();
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Console.WriteLine("[Facebook] GetAppLink " + LaunchUrl);
			callback(LinkResult());
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Console.WriteLine("[Facebook] LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum : string.Empty) + " " + Format(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Console.WriteLine("[Facebook] LogPurchase " + logPurchase + " " + currency + " " + Format(parameters));
		}

		private static string Format(Dictionary<string, object> parameters)
		{
			return parameters == null ? "{}" : "{" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		}

		private static FBResult LinkResult()
		{
			return string.IsNullOrEmpty(LaunchUrl) ? new FBResult() : new FBResult(LaunchUrl, "{\"url\":\"" + LaunchUrl + "\"}");
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
			{
				Console.WriteLine("[Facebook] FetchDeferredAppLinkData " + LaunchUrl);
				callback(LinkResult());
			}

			// The invite dialog: the stand-in's user sends the invite.
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Console.WriteLine("[Facebook] AppInvite " + appLinkUrl + " " + previewImageUrl);
				if (callback != null)
				{
					// Always reports a completed invite; the real dialog's result depends on the
					// user.
					callback(new FBResult(null, "{\"didComplete\":true}"));
				}
			}
		}
	}
}
