/*
 * Tests the plugin layer around the SDKs, whose calls appear as bracketed lines in Output for the
 * tests to match. Do keeps just the output of one call. StartWithServer starts the game against a
 * local HttpListener that answers at the remote-data host with a fixed status and body. The tests
 * use it to check whether remote data is kept, replaced, saved and read on the next start. Other
 * tests cover deep links, pushes, query parsing, analytics fields, game services, Chartboost
 * caching, support mail, invites, ratings and service screens.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PixelRun.UI;
using UnityEngine;
using Xunit;

namespace PixelRun.Tests
{
	public class ServicesTests : GameTest
	{
		private const string ShopLink = "https://example.com/app?action=shop";

		private string Do(Action call)
		{
			// Only text after this length is returned. Carriage returns are dropped so the
			// expected strings can use "\n" alone.
			int from = Output.Length;
			call();
			return Output.Substring(from).Replace("\r", string.Empty);
		}

		[Fact]
		public void InitSetsUpEverySdkAndKeepsTheFirstLaunch()
		{
			Start();
			foreach (string line in new[] { "[AdWords] Init", "[GooglePlayGames] Activate", "[Heyzap] Start", "[Chartboost] cacheInterstitial",
				"[Purchasing] Initialize", "[Facebook] FetchDeferredAppLinkData", "[Everyplay] SetDisableSingleCoreDevices", "[SimpleNotifier] RegisterForNotifications", "[OneSignal] Init", "[Social] Authenticate" })
			{
				Assert.Contains(line, Output);
			}

			// The first start is a first launch and saves the remote data file. After
			// EngineLoop.Reset a second start is not a first launch and logs GetAppLink, where the
			// first logged FetchDeferredAppLinkData.
			Assert.True(Plugins.IsFirstLaunch);
			Assert.Equal(25, Plugins.RemoteData.WatchVideoReward);
			Assert.True(ResourcesUtility.CheckIfDataFileExists("RemoteData", "dat"));
			EngineLoop.Reset();
			Start();
			Assert.False(Plugins.IsFirstLaunch);
			Assert.Contains("[Facebook] GetAppLink", Output);
		}

		// Serves an answer on the remote data URL while the game starts, then runs frames (bounded) until done.
		private void StartWithServer(int status, string body, Func<bool> done = null)
		{
			// The URL comes from the PluginsManager resource JSON. The listener binds the root of
			// its scheme, host and port, so any path on that host is answered.
			string url = (string)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "PluginsManager.json")))["PluginsManager"]["_remoteDataUrl"];
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(new Uri(url).GetLeftPart(UriPartial.Authority) + "/");
			listener.Start();
			int asked = 0;
			// Every request gets the same status and body, and asked counts the answers. Closing
			// the listener makes GetContext throw, which ends the loop through the empty catch.
			Task serve = Task.Run(() =>
			{
				try
				{
					for (;;)
					{
						HttpListenerContext context = listener.GetContext();
						byte[] bytes = Encoding.UTF8.GetBytes(body);
						context.Response.StatusCode = status;
						context.Response.OutputStream.Write(bytes, 0, bytes.Length);
						context.Response.Close();
						Interlocked.Increment(ref asked);
					}
				}
				catch (Exception)
				{
				}
			});
			try
			{
				Start();
				// At most 150 rounds of 20 ms sleep and 0.1 s game time run. Before any answer the
				// loop goes on. After one it stops at round 15 if done is null, or once done
				// returns true; for example, an answer at round 3 with no done stops at 15.
				for (int i = 0; i < 150 && (asked == 0 || (done == null ? i < 15 : !done())); i++)
				{
					Thread.Sleep(20);
					Run("wait 0.1");
				}
			}
			finally
			{
				// Closing first makes the serving loop throw out of GetContext, and the task then
				// gets up to a second to end.
				listener.Close();
				serve.Wait(1000);
			}
		}

		[Theory]
		[InlineData(0, null)]
		[InlineData(200, "not json {")]
		[InlineData(500, "{\"WatchVideoReward\": 99}")]
		public void RemoteDataIsKeptOnABadAnswerOrNoServer(int status, string body)
		{
			// A null body means no server at all, so the game starts and waits one second.
			if (body == null)
			{
				Start();
				Run("wait 1");
			}
			else
			{
				StartWithServer(status, body);
			}

			// The memory copy and the saved file must both keep 25. This holds with no server, an
			// unparsable 200 body and valid JSON sent with status 500.
			Assert.Equal(25, Plugins.RemoteData.WatchVideoReward);
			Assert.Equal(25, ResourcesUtility.LoadDataFromBson<RemoteData>("RemoteData", "dat").WatchVideoReward);
		}

		[Fact]
		public void RemoteDataIsReplacedByAValidAnswerAndReadOnTheNextStart()
		{
			// done waits until the reward reads 99, so the assertions do not race the fetch.
			StartWithServer(200, "{\"WatchVideoReward\": 99, \"InAppItems\": {\"com.example.pixelrun.coins100\": {\"Type\": \"Consumable\", \"Value\": 150}}}", () => Plugins.RemoteData.WatchVideoReward == 99);
			Assert.Equal(99, Plugins.RemoteData.WatchVideoReward);
			Assert.Equal(150, Plugins.RemoteData.InAppItems["com.example.pixelrun.coins100"].Value);
			EngineLoop.Reset();
			Start();
			Assert.Equal(99, Plugins.RemoteData.WatchVideoReward);
			// On the next start the saved product id reaches Purchasing Initialize, and the
			// newline requires that line to end right after the id.
			Assert.Contains("[Purchasing] Initialize com.example.pixelrun.coins100\n", Output.Replace("\r", string.Empty));
		}

		[Fact]
		public void DeepLinksAndPushesOpenTheShop()
		{
			// The shop opens from a launch link and again when resuming with that link. A push
			// opens it only with action=shop, and a title-only push leaves it closed.
			Start(link: ShopLink);
			Assert.True(IsOpen<Shop>());
			Run("click Shop OnBackButtonClicked", "pause");
			Assert.Contains("[Facebook] GetAppLink " + ShopLink, Run("resume"));
			Assert.True(IsOpen<Shop>());
			Run("click Shop OnBackButtonClicked", "push title=hi");
			Assert.False(IsOpen<Shop>());
			Assert.Contains("[Facebook] LogAppEvent PushOpen {Category=System, Label=shop}", Run("push action=shop"));
			Assert.True(IsOpen<Shop>());
		}

		[Theory]
		[InlineData("https://example.com/app?action=shop", "shop")]
		[InlineData("https://example.com/app?ref=ad&action=shop&x=1", "shop")]
		[InlineData("action=shop", "shop")]
		[InlineData("https://example.com/app?ref=ad&action", "")]
		[InlineData("https://example.com/app?ref=ad", null)]
		[InlineData("https://example.com/app", null)]
		public void ParseQueryStringFindsTheAction(string url, string action)
		{
			Start();
			// The cases cover the action key alone, in the middle of a query, and without any URL.
			// A key with no value gives an empty string, and a missing key or query gives null.
			Assert.Equal(action, Plugins.ParseQueryString(url)[PluginsManager.ActionKey]);
		}

		[Fact]
		public void AnalyticsSendTheGameFieldsOnlyForGameEvents()
		{
			Start();
			Plugins.LogEvent(new AnalyticsEvent { Category = "Game", Action = "Test", Label = "0-1", Value = 5, Deaths = "2", TotalGems = "3", CollectedGems = "1" });
			Plugins.LogEvent(new AnalyticsEvent { Category = "Shop", Action = "Buy", Deaths = "2" });
			Plugins.ReportRemarketing(new AnalyticsEvent { Category = "Game", Action = "Test", Value = 5, Deaths = "2" });
			Plugins.LogInApp(new AnalyticsInApp { SKU = "id", Category = "Consumable", Revenue = 0.5, Currency = "USD", Quantity = 1 });
			// Only the Game event carries Deaths and the gem fields, and the Shop event loses its
			// Deaths. AppMetrica keys are expected in alphabetical order, Facebook keys in field
			// order.
			Assert.Contains("[Facebook] LogAppEvent Test {Category=Game, Label=0-1, Value=5, Deaths=2, TotalGems=3, CollectedGems=1}", Output);
			Assert.Contains("[AppMetrica] ReportEvent Test {Category=Game, CollectedGems=1, Deaths=2, Label=0-1, TotalGems=3, Value=5}", Output);
			Assert.Contains("[Facebook] LogAppEvent Buy {Category=Shop}", Output);
			Assert.Contains("[AppMetrica] ReportEvent Buy {Category=Shop}", Output);
			Assert.Contains("[AdWords] reportRemarketing {Action=Test, Category=Game, Value=5, Deaths=2}", Output);
			Assert.Contains("[Facebook] LogPurchase 0.5 USD {Quantity=1, ContentType=Consumable, ContentId=id}", Output);
			Assert.Contains("[AppMetrica] ReportEvent InApp {ContentId=id, ContentType=Consumable, Currency=USD, Quantity=1, Revenue=0.5}", Output);
		}

		[Fact]
		public void GameServicesShowAndReport()
		{
			Start();
			bool reported = false;
			string shown = Do(() =>
			{
				Plugins.ShowLeaderboards();
				Plugins.ShowAchievements();
				// The callback sets reported, and all four calls are expected to log in the order
				// made.
				Plugins.IncrementAchievement("Ouch", 50f, ok => reported = ok);
				Plugins.ReportScore("ForestDeaths", 7, null);
			});
			Assert.True(reported);
			Assert.Equal("[Social] ShowLeaderboardUI\n[Social] ShowAchievementsUI\n[Social] ReportProgress Ouch 50\n[Social] ReportScore ForestDeaths 7\n", shown);
		}

		[Fact]
		public void ChartboostShowsWhenCachedElseCachesThenShows()
		{
			Start();
			// Caching must follow OneSignal init. The first show then uses that cache, and the
			// next one with an empty cache caches before showing; more-apps works the same way.
			Assert.True(Output.IndexOf("[Chartboost] cacheInterstitial") > Output.IndexOf("[OneSignal] Init"));
			Assert.Equal("[Chartboost] showInterstitial Startup\n", Do(Plugins.ShowChartboostInterstitial));
			Assert.Equal("[Chartboost] cacheInterstitial Startup\n[Chartboost] showInterstitial Startup\n", Do(Plugins.ShowChartboostInterstitial));
			Assert.Equal("[Chartboost] showMoreApps Home Screen\n", Do(Plugins.ShowChartboostMoreApps));
			Assert.Equal("[Chartboost] cacheMoreApps Home Screen\n[Chartboost] showMoreApps Home Screen\n", Do(Plugins.ShowChartboostMoreApps));
		}

		[Fact]
		public void EmailSupportOpensAnEscapedMailto()
		{
			Start();
			// The product name and version are escaped with Uri.EscapeDataString, and "%2C%20" is
			// an escaped ", " between fields.
			string mail = "[Application] OpenURL mailto:support@example.com?subject=" + Uri.EscapeDataString(Application.productName + " Support") + "&body=Android%2C%20" + Uri.EscapeDataString(Application.version) + "%2C%20";
			string on = Do(Plugins.EmailSupport);
			// Only the second mail is sent with recording off, so the first ends in "EP On" and
			// the second in "EP Off".
			GameSettings.IsRecording = false;
			Assert.StartsWith(mail, on);
			Assert.EndsWith("%2C%20English%2C%20EP%20On\n", on);
			Assert.EndsWith("%2C%20English%2C%20EP%20Off\n", Do(Plugins.EmailSupport));
		}

		[Fact]
		public void FreeGameOpensTheAndroidLink()
		{
			Start();
			Assert.Equal("[Application] OpenURL https://example.com/freegame/android\n", Do(Plugins.FreeGame));
		}

		[Fact]
		public void AppInviteSendsTheLinksAndReportsSuccess()
		{
			Start();
			bool success = false;
			Plugins.FacebookAppInvite(ok => success = ok);
			Assert.True(success);
			Assert.Contains("[Facebook] AppInvite https://example.com/pixelrun/app https://example.com/pixelrun/preview.png", Output);
		}

		[Fact]
		public void RatingAnswersAreLogged()
		{
			Start();
			// The rate, decline and remind answers must log UniRate with the labels Rate, Cancel
			// and Remind.
			string logged = Run("rate rate", "rate decline", "rate remind");
			foreach (string label in new[] { "Rate", "Cancel", "Remind" })
			{
				Assert.Contains("[Facebook] LogAppEvent UniRate {Category=System, Label=" + label + "}", logged);
			}
		}

		[Fact]
		public void ServiceScreensReachTheirSdks()
		{
			Start();
			Assert.Equal("[Everyplay] Show\n", Do(Plugins.ShowEveryPlay));
			Assert.Equal("[Heyzap] ShowMediationTestSuite\n", Do(Plugins.ShowHeyZapTestSuite));
		}
	}
}
