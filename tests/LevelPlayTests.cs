using PixelRun.Host;
using PixelRun.UI;
using UnityEngine;
using Xunit;

namespace PixelRun.Tests
{
	public class LevelPlayTests : GameTest
	{
		/// <summary>
		/// Looked up again on every read and never kept, so after a restart, replay or new launch
		/// it gives whichever Player is live.
		/// </summary>
		private static Player Player
		{
			get { return Object.FindObjectOfType<Player>(); }
		}

		private static GameEngine Engine
		{
			get { return Object.FindObjectOfType<GameEngine>(); }
		}

		/// <summary>
		/// Each round touches the first real (not fake) obstacle and waits 2.5 s, longer than the 2
		/// s in which DeathCountsAndRestartsTheLevel sees the restart. The text of all rounds is
		/// joined so callers can search it whole. A times of 0 or less gives an empty string.
		/// </summary>
		private string Die(int times = 1)
		{
			string printed = string.Empty;
			for (int i = 0; i < times; i++)
			{
				// The index is taken again each round rather than once, so it matches the objects
				// active at that moment.
				printed += Run("touch Obstacle " + IndexOf("Obstacle"), "wait 2.5");
			}

			return printed;
		}

		/// <summary>
		/// Touches the first real portal and waits 2 s, enough for the tests to then find
		/// LevelCompleted printed and CompleteMenu open.
		/// </summary>
		private string Finish()
		{
			return Run("touch Portal " + IndexOf("Portal"), "wait 2");
		}

		/// <summary>
		/// Shows any interstitial already on hand, so a test that calls this first can expect its
		/// own [Heyzap] Fetch interstitial line.
		/// </summary>
		private static void NoAdCached()
		{
			if (Heyzap.HZInterstitialAd.IsAvailable())
			{
				Heyzap.HZInterstitialAd.Show();
			}
		}

		[Fact]
		public void TutorialYesAsksForTheMoveThenRuns()
		{
			// tutorial: true leaves TutorialPhase as the fresh data folder has it instead of
			// forcing 5, so the popup with +50 coins comes first.
			Start(tutorial: true);
			Assert.Contains("SystemPopup/_coinsLabel/_label: +50", Run("show"));
			Run("click SystemPopup OnOkButtonClicked", "wait 1");
			Assert.True(IsOpen<Tutorial>());
			Assert.Contains("Tutorial/_label: Tap", Run("show"));
			// Hold alone must not start the run. Only Tap starts it, and with it the recording
			// starts and the phase becomes 1.
			Run("click Tutorial OnMove Hold", "wait 0.5");
			Assert.False(Player.IsRunning);
			Assert.Contains("[Everyplay] StartRecording", Run("click Tutorial OnMove Tap", "wait 0.5"));
			Assert.Equal(1, GameSettings.TutorialPhase);
			Assert.True(Player.IsRunning);
		}

		[Fact]
		public void TutorialPhasesSkipMiddleAndEnd()
		{
			Start(tutorial: true);
			Assert.Contains("TutorialSkipped", Run("click SystemPopup OnCancelButtonClicked"));
			Assert.Equal(5, GameSettings.TutorialPhase);
			Assert.True(IsOpen<ControlTypePopup>());

			// Each block is a new launch in the same data folder. The phase is set between the
			// reset and Start so that launch begins in that tutorial phase.
			EngineLoop.Reset();
			GameSettings.TutorialPhase = 2;
			Start(level: 1, tutorial: true);
			// With 2 passed levels, InterstitialBetweenLevels sees an ad on finishing level 1.
			// Here the tutorial phase keeps it away and the phase moves on to 3.
			Plugins.PassedLevelsToInterstitial = 2;
			Run("wait 1");
			Assert.True(IsOpen<Tutorial>());
			Assert.False(IsOpen<SystemPopup>());
			Run("click Tutorial OnMove Hold", "wait 0.5");
			string done = Finish();
			Assert.Contains("LevelCompleted", done);
			Assert.DoesNotContain("Show interstitial", done);
			Assert.False(IsOpen<Tutorial>());
			Assert.Equal(3, GameSettings.TutorialPhase);

			EngineLoop.Reset();
			GameSettings.TutorialPhase = 3;
			Start("Castle", tutorial: true);
			Run("wait 1", "click Tutorial OnMove Hold", "wait 0.5");
			Finish();
			// Cancel on the world offer declines moving on, which is why this launch ends in
			// Castle on level 1.
			Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnNextButtonClicked", "click SystemPopup OnCancelButtonClicked", "wait 0.5");
			Assert.Contains("You know the controls", Run("show"));
			string coins = Run("click SystemPopup OnOkButtonClicked", "show");
			Assert.Contains("SystemPopup/_titleLabel: Coins received!", coins);
			Assert.Contains("+50", coins);
			int coins0 = Game.PlayerCoins;
			Assert.Contains("TutorialCompleted", Run("click SystemPopup OnOkButtonClicked"));
			Assert.Equal(coins0 + 50, Game.PlayerCoins);
			// Read back from the saved player data, so the 50 coins were written out and not only
			// added in memory.
			Assert.Equal(coins0 + 50, ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat").Coins);
			Assert.Equal(5, GameSettings.TutorialPhase);
			Assert.True(IsOpen<ControlTypePopup>());
			Assert.Equal(GameScenes.Castle, Game.WorldScene);
			Assert.Equal(1, Game.LevelNumber);
		}

		[Fact]
		public void GemPickupCountsOnlyRealGems()
		{
			Start();
			Run("wait 3", "touch Gem " + IndexOf("Gem"));
			Assert.Contains("_gemLabel: 1/3", Run("show"));
			// Taking a fake gem leaves no fake gem active (FindIndex gives -1), yet the collected
			// count stays at 1.
			Run("touch Gem " + IndexOf("Gem", true));
			Assert.Equal(-1, IndexOf("Gem", true));
			Assert.Equal(1, Engine.GemsCollected);
		}

		[Fact]
		public void DeathCountsAndRestartsTheLevel()
		{
			Start();
			Run("wait 3", "touch Gem 0");
			Vector3 camera = Object.FindObjectOfType<FollowCamera>().transform.position;
			Run("touch Obstacle 0", "wait 0.1");
			// Within 0.1 s of the death the camera's height has changed.
			Assert.NotEqual(camera.y, Object.FindObjectOfType<FollowCamera>().transform.position.y);
			string shown = Run("show");
			Assert.Contains("_deathLabel: 1", shown);
			// The gem taken before dying no longer counts: 0/3.
			Assert.Contains("_gemLabel: 0/3", shown);
			// Within 2 s the recording is stopped and started back to back. The gem is back at
			// -12,-1, and the player runs again from near x = -18.
			Assert.Contains("[Everyplay] StopRecording\n[Everyplay] StartRecording", Run("wait 2"));
			Assert.Contains("Gem at -12,-1", Run("show"));
			Assert.True(Player.IsRunning);
			Assert.InRange(Player.Position.x, -18f, -17f);
		}

		[Fact]
		public void DeathAchievementsAtTheirTargetCounts()
		{
			Start();
			// At 99 the anger popup stays away while 10 deaths are counted: Ouch comes at the 3rd
			// (2 + 1) and BetterDead at the 10th (2 + 1 + 6 + 1), neither earlier nor again.
			Plugins.RemoteData.DeathsToAngerManagment = 99;
			Run("wait 3");
			Assert.DoesNotContain("Ouch", Die(2));
			Assert.Contains("[Social] ReportProgress Ouch 100", Die());
			Assert.True(Game.IsAchievementUnlocked("Ouch"));
			string more = Die(6);
			Assert.DoesNotContain("Ouch", more);
			Assert.DoesNotContain("BetterDead", more);
			Assert.Contains("[Social] ReportProgress BetterDead 100", Die());
			Assert.True(Game.IsAchievementUnlocked("BetterDead"));

			// Only the output of the two calls below is searched. 66.6 fits 2 of 3 steps, as a
			// single skip reports 33.3 in SkipFromPauseTeleportsWithNoReward.
			int from = Output.Length;
			Game.IncrementAchievement("DontSkip", 2);
			Assert.False(Game.IsAchievementUnlocked("DontSkip"));
			Game.IncrementAchievement("DontSkip", 3);
			Assert.Contains("ReportProgress DontSkip 66.6", Output.Substring(from));
			Assert.Contains("ReportProgress DontSkip 100", Output.Substring(from));
			Assert.Contains("DontSkip", ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat").UnlockedAchievements);
		}

		[Fact]
		public void InterstitialAfterDeathsThenRestart()
		{
			Start();
			// With default remote data nothing from Heyzap prints on the 1st death and the fetch
			// comes on the 2nd. The ad shows by the 4th death, after which recording starts again
			// and the player runs.
			NoAdCached();
			Run("wait 3");
			Assert.DoesNotContain("Heyzap", Die());
			Assert.Contains("[Heyzap] Fetch interstitial", Die());
			string shown = Die(2);
			Assert.Contains("[Heyzap] Show interstitial\n", shown);
			Assert.EndsWith("[Everyplay] StartRecording\n", shown);
			Assert.True(Player.IsRunning);
		}

		[Theory]
		[InlineData(2, 2, 1)]
		[InlineData(3, 5, 2)]
		[InlineData(5, 3, 1)]
		public void InterstitialAndAngerCounting(int anger, int interstitial, int fetchAt)
		{
			// (2,2,1) fetches at death 1, reaches 2 deaths, shows no ad and opens AngerManagment.
			// (3,5,2) reaches 3 deaths and opens AngerManagment, then after Cancel shows the ad on
			// death 5. (5,3,1) shows the ad at death 3 and opens AngerManagment only at death 5.
			Start();
			NoAdCached();
			Plugins.RemoteData.DeathsToAngerManagment = anger;
			Plugins.RemoteData.DeathsToInterstitial = interstitial;
			Run("wait 3");
			string printed = Die(fetchAt);
			Assert.Contains("[Heyzap] Fetch interstitial", printed);
			// Dies up to the smaller of the two targets. When anger equals interstitial, the anger
			// popup opens and no ad shows.
			printed += Die(System.Math.Min(anger, interstitial) - fetchAt);
			Assert.Equal(interstitial < anger, printed.Contains("Show interstitial"));
			Assert.Equal(anger <= interstitial, IsOpen<AngerManagment>());
			if (anger < interstitial)
			{
				Run("click AngerManagment OnCancelButtonClicked", "wait 2");
				// The interstitial count runs on through the popup, so only the remaining
				// interstitial - anger deaths are needed.
				Assert.Contains("Show interstitial", Die(interstitial - anger));
			}
			else if (interstitial < anger)
			{
				Die(anger - interstitial);
				Assert.True(IsOpen<AngerManagment>());
			}
		}

		[Fact]
		public void AngerManagementCancelOrSkip()
		{
			Start();
			// The popup stops time until Cancel, which lets the run go on. The next two deaths
			// open it again, and Skip ends the level with one skip counted and no reward.
			Plugins.RemoteData.DeathsToAngerManagment = 2;
			Run("wait 3");
			Die(2);
			Assert.True(IsOpen<AngerManagment>());
			Assert.Equal(0f, Time.timeScale);
			Run("click AngerManagment OnCancelButtonClicked", "wait 2");
			Assert.False(IsOpen<AngerManagment>());
			Assert.True(Player.IsRunning);
			Die(2);
			Run("click AngerManagment OnSkipButtonClicked", "wait 2");
			Assert.True(IsOpen<CompleteMenu>());
			Assert.Equal(1, Game.PlayerData.SkippedLevelsCount);
			Assert.Equal(0, Window<CompleteMenu>().RewardAmount);
		}

		[Fact]
		public void PauseAndResume()
		{
			Start();
			Run("wait 3");
			Die();
			// Pausing also pauses the recording. Resuming restores timeScale 1, and the player
			// moves forward again.
			Assert.Contains("[Everyplay] PauseRecording", Run("click HUDMenu OnPauseButtonClicked", "wait 0.2"));
			Assert.True(IsOpen<PauseMenu>());
			Assert.Contains("PauseMenu/_deathLabel: 1", Run("show"));
			Assert.Equal(0f, Time.timeScale);
			float x = Player.Position.x;
			Assert.Contains("[Everyplay] ResumeRecording", Run("click PauseMenu OnResumeButtonClicked", "wait 0.5"));
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Player.Position.x > x);
			// The typed pause command opens PauseMenu during play, but not once the level is
			// finished.
			Run("pause", "wait 0.1");
			Assert.True(IsOpen<PauseMenu>());
			Run("resume", "click PauseMenu OnResumeButtonClicked", "wait 0.5");
			Finish();
			Run("pause", "wait 0.1");
			Assert.False(IsOpen<PauseMenu>());
		}

		[Fact]
		public void ReplayFromPauseResetsCounters()
		{
			Start();
			Run("wait 3");
			Die();
			// The gem is taken after the death. Replay then clears deaths and gems at once, the
			// player is at x = -18 within 0.2 s, and recording restarts within 1 s.
			Run("touch Gem 0", "click HUDMenu OnPauseButtonClicked", "wait 0.2", "click PauseMenu OnReplayButtonClicked");
			Assert.Equal(0, Engine.DeathCount);
			Assert.Equal(0, Engine.GemsCollected);
			Run("wait 0.2");
			Assert.Equal(-18f, Player.Position.x);
			Assert.Contains("[Everyplay] StartRecording", Run("wait 1"));
			Assert.Equal(4, GameHost.Active("Gem").Count);
			Assert.True(Player.IsRunning);
		}

		[Fact]
		public void SkipFromPauseTeleportsWithNoReward()
		{
			Start();
			// A gem is taken first, so the 0 coins and 0 reward show that a skip pays nothing.
			// Hacker unlocks at once and DontSkip moves one step, to 33.3.
			Run("wait 3", "touch Gem 0", "click HUDMenu OnPauseButtonClicked", "wait 0.2");
			string printed = Run("click PauseMenu OnSkipButtonClicked", "wait 2");
			Assert.Contains("[Social] ReportProgress Hacker 100", printed);
			Assert.Contains("[Social] ReportProgress DontSkip 33.3", printed);
			Assert.Equal(1, ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat").SkippedLevelsCount);
			string shown = Run("show");
			Assert.Contains("CompleteMenu/_reward: 0", shown);
			Assert.Contains("_fortuneWheelButton: disabled", shown);
			Assert.Contains("_doubleCoinsButton: disabled", shown);
			Assert.Equal(0, Game.PlayerCoins);
		}

		[Fact]
		public void CompletionPaysSavesAndReports()
		{
			Start();
			Run("wait 3");
			Die();
			Run("touch Gem 0");
			string printed = Finish();
			// With one death and one of three gems the level pays 18 coins, the same figure the
			// LevelCompleted event gives as Value.
			Assert.Equal(18, Game.PlayerCoins);
			Assert.True(IsOpen<CompleteMenu>());
			Assert.Contains("LevelCompleted {Category=Game, Label=0-0, Value=18, Deaths=1, TotalGems=3, CollectedGems=1}", printed);
			Assert.Contains("[AdWords] reportRemarketing {Action=LevelCompleted", printed);
			Assert.Contains("[Social] ReportProgress ForestLevels 33.3", printed);
			Assert.Contains("[Social] ReportProgress ForestGems 20", printed);
			Assert.Contains("[UniRate] LogEvent", printed);
			// The world's save holds the totals (1 death, 1 gem), level 0's deaths and level 1 as
			// the last unlocked level.
			WorldSaveData saved = ResourcesUtility.LoadDataFromBson<WorldSaveData>("Forest", "dat");
			Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { saved.Deaths, saved.CollectedGems, saved.Levels[0].Deaths, saved.LastUnlockedLevel });
			Assert.False(saved.Levels[1].Locked);
		}

		[Theory]
		[InlineData(Character.Pixel, 14)]
		[InlineData(Character.Slime, 16)]
		[InlineData(Character.Bookface, 28)]
		[InlineData(Character.Zombie, 18)]
		[InlineData(Character.Ghost, 34)]
		[InlineData(Character.Skeleton, 20)]
		public void CoinsPerCharacterPerk(Character character, int coins)
		{
			// The character is set after Start but before the level runs. Every case dies 3 times
			// and takes 1 gem, so only the character changes the pay, and CompleteMenu's Result
			// shows the same number.
			Start();
			Game.PlayerData.SelectedCharacter = character;
			Run("wait 3");
			Die(3);
			Run("touch Gem 0");
			Finish();
			Assert.Equal(coins, Game.PlayerCoins);
			Assert.Equal(coins, Window<CompleteMenu>().Result);
		}

		[Fact]
		public void InterstitialBetweenLevels()
		{
			// On level 1 with 2 passed levels, the portal touch fetches an ad, the ad shows before
			// LevelCompleted is printed, and the count returns to 0.
			Start(level: 1);
			NoAdCached();
			Plugins.PassedLevelsToInterstitial = 2;
			Run("wait 3");
			Assert.Contains("[Heyzap] Fetch interstitial", Run("touch Portal " + IndexOf("Portal")));
			string printed = Run("wait 2");
			Assert.InRange(printed.IndexOf("Show interstitial"), 0, printed.IndexOf("LevelCompleted"));
			Assert.Equal(0, Plugins.PassedLevelsToInterstitial);
			Assert.True(IsOpen<CompleteMenu>());
			// After restarting from CompleteMenu, the ad driven by deaths still comes within 4
			// deaths.
			Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnRestartButtonClicked", "wait 2");
			Assert.Contains("Show interstitial", Die(4));
			Assert.False(IsOpen<CompleteMenu>());
			Assert.True(Player.IsRunning);

			EngineLoop.Reset();
			Start(level: 1);
			Run("wait 3");
			Assert.DoesNotContain("interstitial", Finish());
			Assert.Equal(1, Plugins.PassedLevelsToInterstitial);
			EngineLoop.Reset();
			Start(level: 0);
			Run("wait 3");
			Finish();
			Assert.Equal(0, Plugins.PassedLevelsToInterstitial);
		}

		[Theory]
		[InlineData(true, "Castle", 0)]
		[InlineData(false, "Forest", 1)]
		public void NextWorldUnlockedAtHalf(bool yes, string world, int level)
		{
			// Finishing Forest level 0 alone unlocks Castle. On Next, OK moves to Castle level 0,
			// while Cancel stays in Forest on level 1.
			Start();
			Run("wait 3");
			Finish();
			Assert.Contains("Castle unlocked!", Run("show"));
			Assert.True(Game.IsWorldUnlocked(GameScenes.Castle));
			Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnNextButtonClicked");
			Assert.Contains("Castle is unlocked! Go there now?", Run("show"));
			Run("click SystemPopup " + (yes ? "OnOkButtonClicked" : "OnCancelButtonClicked"));
			Assert.Contains("[Scene] " + world, Run("wait 0.5"));
			Assert.Equal(level, Game.LevelNumber);
		}

		[Fact]
		public void WorldUnlockRules()
		{
			// The second Castle run finds Cave already unlocked from the first launch, so no popup
			// opens, though level 1 still unlocks. In Cave no popup follows, and CompleteMenu
			// keeps Cave as the scene to load.
			Start("Castle");
			Run("wait 3");
			Finish();
			Assert.True(Game.IsWorldUnlocked(GameScenes.Cave));
			Assert.Contains("Cave unlocked!", Run("show"));

			EngineLoop.Reset();
			Start("Castle");
			Run("wait 3");
			Finish();
			Assert.False(IsOpen<SystemPopup>());
			Assert.False(Game.SaveData[GameScenes.Castle].Levels[1].Locked);

			EngineLoop.Reset();
			Start("Cave");
			Run("wait 3");
			Finish();
			Assert.False(IsOpen<SystemPopup>());
			Assert.Equal(GameScenes.Cave, Window<CompleteMenu>().SceneToLoad);
		}

		[Fact]
		public void WorldCompletedUnlocksItsCharacter()
		{
			// Forest is finished through levels 1 and 2, with the Castle offer declined in
			// between. The last level reports the world's deaths and unlocks Slime, and Next leads
			// to Castle level 0.
			Start(level: 1);
			Run("wait 3");
			Finish();
			Run("click SystemPopup OnOkButtonClicked", "click CompleteMenu OnNextButtonClicked", "click SystemPopup OnCancelButtonClicked", "wait 3");
			string printed = Finish();
			Assert.Contains("WorldCompleted {Category=Game, Label=0, Deaths=0}", printed);
			Assert.Contains("[Social] ReportScore ForestDeaths 0", printed);
			Assert.Contains("New character unlocked!", Run("show"));
			Assert.True(Game.IsCharacterUnlocked((int)Character.Slime));
			Assert.Contains("CharacterUnlock {Category=Characters, Label=1", Run("click SystemPopup OnOkButtonClicked"));
			Assert.Contains("[Scene] Castle", Run("click CompleteMenu OnNextButtonClicked", "wait 0.5"));
			Assert.Equal(0, Game.LevelNumber);

			EngineLoop.Reset();
			// Finishing the last Forest level a second time reports no WorldCompleted and opens no
			// popup.
			Start(level: 2);
			Run("wait 3");
			Assert.DoesNotContain("WorldCompleted", Finish());
			Assert.False(IsOpen<SystemPopup>());

			EngineLoop.Reset();
			// Cave level 1 ends the game: Zombie is unlocked, and Next returns to the menu with
			// MainMenu as the default.
			Start("Cave", 1);
			Run("wait 3");
			Finish();
			Assert.True(Game.IsCharacterUnlocked((int)Character.Zombie));
			Assert.Contains("You have completed the game!", Run("show"));
			Run("click SystemPopup OnOkButtonClicked");
			Assert.Contains("[Scene] Menu", Run("click CompleteMenu OnNextButtonClicked", "wait 0.5"));
			Assert.Equal(MenuType.MainMenu, Game.DefaultMenu);
		}
	}
}
