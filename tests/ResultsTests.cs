/*
 * Plays a level to its end and checks the results menu. Play starts a world and level, sets the
 * special-offer probability and waits out the level start. Complete collects gems, touches the
 * portal and returns the output of the menu appearing. The tests check the staggered rows, double
 * coins and the fortune wheel, which turn each other off, and the offer rule. They also cover
 * restart, the menu and next buttons, replay and text sharing, and a shop opened from the coins
 * frame.
 */
using PixelRun.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PixelRun.Tests
{
	public class ResultsTests : GameTest
	{
		/// <summary>
		/// The 3-second wait passes the start sequence, where recording begins near 2.5 s, so the
		/// touches from Complete land while the player runs.
		/// </summary>
		private void Play(string world = "Cave", int level = 0, float offer = 0f)
		{
			Start(world, level);
			Plugins.RemoteData.OfferProbability = offer;
			Run("wait 3");
		}

		/// <summary>
		/// IndexOf is asked again on each pass, so every touch goes to a gem found at that moment.
		/// With gems 0 only the portal is touched, and the returned text covers the portal touch
		/// and the 2.5-second wait.
		/// </summary>
		private string Complete(int gems = 0)
		{
			for (int i = 0; i < gems; i++)
			{
				Run("touch Gem " + IndexOf("Gem"));
			}

			return Run("touch Portal " + IndexOf("Portal"), "wait 2.5");
		}

		/// <summary>
		/// Splitting leaves one more piece than there are matches. For example, "x RowAppear y
		/// RowAppear" splits into 3 pieces and gives 2, and text without the word gives 1 piece and
		/// 0.
		/// </summary>
		private static int Count(string text, string word)
		{
			return text.Split(word).Length - 1;
		}

		[Fact]
		public void ResultsShowTheLevelThenFlaskMonsterAndRowsInTurn()
		{
			Play();
			Complete(1);
			string shown = Run("show");
			Assert.Contains("CompleteMenu/_title: \"Dark Entry\"\\nLevel 1 completed", shown);
			foreach (string row in new[] { "_reward: 18", "_death: 0", "_bonus: 2", "_result: 36", "_flask/_label: 50%" })
			{
				Assert.Contains("CompleteMenu/" + row, shown);
			}

			// The 50% flask label must match an Image filled to 0.5 among the menu's children,
			// inactive ones included.
			Assert.Contains(Window<CompleteMenu>().GetComponentsInChildren<Image>(true), i => i.fillAmount == 0.5f);
			Assert.Contains("ScrollMonsterAppear", Output);
			// The rows must not appear yet, because they wait for the monster; the test sends the
			// finished message itself and then expects exactly three rows within 4 s.
			Assert.DoesNotContain("RowAppear", Output);
			string rows = Run("send ScrollMonster OnAppearAnimationFinished", "wait 4");
			Assert.Equal(3, Count(rows, "RowAppear"));
			Assert.Contains("ScrollMonsterPoint", rows);
		}

		[Theory]
		[InlineData(1.01f, 19)]
		[InlineData(2f, 36)]
		public void DoubleCoinsRoundsUpAndItsVideoPaysOnceWithBothBonusesOff(float multiplier, int coins)
		{
			Play();
			// Equal min and max make the multiplier fixed. With the 18-coin reward, 18 × 1.01 =
			// 18.18 rounds up to 19, and 18 × 2 = 36.
			Plugins.RemoteData.MinMultiplier = Plugins.RemoteData.MaxMultiplier = multiplier;
			Complete();
			Assert.Contains("_doubleCoinsButton/_label: +" + coins, Run("show"));
			Run("click CompleteMenu OnDoubleCoinsClicked");
			Assert.Contains("SystemPopup/_coinsLabel/_label: +" + coins, Run("show"));
			// The popup shows the amount before it is paid, and coins grow only when OK is
			// clicked.
			Assert.Equal(18, Game.PlayerCoins);
			string shown = Run("click SystemPopup OnOkButtonClicked", "show");
			Assert.Equal(18 + coins, Game.PlayerCoins);
			// After one payout both bonus buttons are disabled, so neither the video nor the wheel
			// can pay a second time.
			Assert.Contains("_doubleCoinsButton/_label: Not available", shown);
			Assert.Contains("_doubleCoinsButton: disabled", shown);
			Assert.Contains("_fortuneWheelButton: disabled", shown);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void BonusesAreOffOnASkippedLevelOrAZeroResult(bool skip)
		{
			Play();
			if (skip)
			{
				Game.PlayerCoins = 100;
				// The skip runs from the pause menu, and the 2.5-second wait lets the results menu
				// open without a portal touch.
				Run("click HUDMenu OnPauseButtonClicked", "wait 0.1", "click PauseMenu OnSkipButtonClicked", "wait 2.5");
			}
			else
			{
				// Both death thresholds are raised to 99 so that 19 deaths open no extra screens
				// between obstacle touches. After those deaths the result row is expected to read
				// 0.
				Plugins.RemoteData.DeathsToAngerManagment = Plugins.RemoteData.DeathsToInterstitial = 99;
				for (int i = 0; i < 19; i++)
				{
					Run("touch Obstacle " + IndexOf("Obstacle"), "wait 1.5");
				}

				Complete();
			}

			string shown = Run("show");
			Assert.Contains("_result: 0", shown);
			Assert.Contains("_doubleCoinsButton/_label: Not available", shown);
			Assert.Contains("_doubleCoinsButton: disabled", shown);
			Assert.Contains("_fortuneWheelButton: disabled", shown);
			if (skip)
			{
				// With the bonuses off, a finished rewarded video must open no coins popup.
				Plugins.ShowRewardedVideo();
				Assert.False(IsOpen<SystemPopup>());
			}
		}

		[Fact]
		public void FortuneWheelSpinPaysAndTurnsBothBonusesOff()
		{
			Play();
			Complete();
			// The wheel's prize varies, so the won amount is read from the popup, and the coins
			// and coins-frame label are checked as 18 plus it.
			Run("click CompleteMenu OnFortuneWheelButtonClicked", "click FortuneWheel OnSpinButtonClicked", "wait 2.5");
			int won = Window<SystemPopup>().CoinsAmount;
			string shown = Run("click SystemPopup OnOkButtonClicked", "show");
			Assert.Equal(18 + won, Game.PlayerCoins);
			Assert.Contains("CompleteMenu/_coinsFrame/_label: " + (18 + won), shown);
			Assert.Contains("_doubleCoinsButton: disabled", shown);
			Assert.Contains("_fortuneWheelButton: disabled", shown);
		}

		[Theory]
		[InlineData("Cave", 0, false, true)]
		[InlineData("Forest", 1, false, false)]
		[InlineData("Cave", 0, true, false)]
		public void SpecialOfferOnlyOnEvenLevelsWithLockedCharacters(string world, int level, bool allOwned, bool shown)
		{
			Play(world, level, 1f);
			// The loop runs only when allOwned is set and unlocks characters 1 to 5. The cases
			// expect the offer for Cave 0 with locked characters, but not for Forest 1 or once
			// every character is owned.
			for (int c = 1; allOwned && c < 6; c++)
			{
				Game.UnlockCharacter(c);
			}

			Complete();
			Assert.Equal(shown, IsOpen<SpecialOffer>());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SpecialOfferRedeemUnlocksACharacterOrCancelsThenDoublingWorks(bool redeem)
		{
			Play(offer: 1f);
			Complete();
			Run("click SpecialOffer On" + (redeem ? "Redeem" : "Cancel") + "ButtonClicked");
			Assert.False(IsOpen<SpecialOffer>());
			Assert.Equal(redeem, Game.IsCharacterUnlocked(1));
			// Redeeming must unlock character 1 and open the slime-unlocked popup, and cancelling
			// must open no popup.
			Assert.Equal(redeem, IsOpen<SystemPopup>() && Window<SystemPopup>().Type == SystemPopupType.SlimeUnlocked);
			// The zero wait lets both branches reach the double-coins click, which must still open
			// a coins popup however the offer was closed.
			Run(redeem ? "click SystemPopup OnOkButtonClicked" : "wait 0", "click CompleteMenu OnDoubleCoinsClicked");
			Assert.Equal(SystemPopupType.CoinsReceived, Window<SystemPopup>().Type);
			Assert.True(IsOpen<SystemPopup>());
		}

		[Fact]
		public void RestartPlaysTheLevelAgainWithCountersResetAndOneSetOfHandlers()
		{
			Play();
			Run("touch Obstacle " + IndexOf("Obstacle"), "wait 1.5");
			Complete(1);
			// Restart closes the menu and resets the gem and death counters. Recording then starts
			// again within 3 s, as on a fresh level.
			Run("click CompleteMenu OnRestartButtonClicked", "wait 0.1");
			Assert.False(IsOpen<CompleteMenu>());
			string shown = Run("show");
			Assert.Contains("_gemLabel: 0/", shown);
			Assert.Contains("_deathLabel: 0", shown);
			Assert.Contains("StartRecording", Run("wait 3"));
			string again = Complete();
			shown = Run("show");
			Assert.Contains("CompleteMenu/_bonus: 1", shown);
			Assert.Contains("CompleteMenu/_death: 0", shown);
			// A second restarted completion must show the monster exactly once. A second
			// appearance would mean the first run's handlers were still attached.
			Assert.Equal(1, Count(again, "ScrollMonsterAppear"));
		}

		[Fact]
		public void MenuLoadsLevelSelectWithTimeRunning()
		{
			Play();
			Complete();
			// The time scale is forced to zero so the test proves that the menu button restores it
			// to 1 while loading the level-select menu.
			Time.timeScale = 0f;
			Assert.Contains("[Scene] Menu", Run("click CompleteMenu OnMenuButtonClicked", "wait 0.1"));
			Assert.Equal(MenuType.LevelSelect, Game.DefaultMenu);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void NextLoadsTheNextLevel()
		{
			Play();
			Complete();
			Assert.Contains("[Scene] Cave", Run("click CompleteMenu OnNextButtonClicked", "wait 0.1"));
			Assert.Contains("Level 2 - \"Echo Pit\"", Run("show"));
		}

		[Fact]
		public void ReplaySharePaysOnceAndLeavesTheButtonShared()
		{
			Play();
			// With recording on, the share button is Active, and sharing opens the modal and
			// offers 30 coins, so OK brings 18 to 48.
			GameSettings.IsRecording = true;
			Complete();
			VideoShareButton button = Window<CompleteMenu>().GetComponentsInChildren<VideoShareButton>(true)[0];
			Assert.Equal(VideoShareButton.ShareState.Active, button.State);
			Assert.Contains("[Everyplay] ShowSharingModal", Run("click CompleteMenu OnVideoShareButtonClicked"));
			Assert.Equal(30, Window<SystemPopup>().CoinsAmount);
			Run("click SystemPopup OnOkButtonClicked");
			Assert.Equal(48, Game.PlayerCoins);
			Assert.Equal(VideoShareButton.ShareState.Shared, button.State);
			Assert.False(button.GetComponentsInChildren<Button>(true)[0].interactable);
			Assert.Equal(1, Game.PlayerData.SharedReplaysCount);
			Assert.True(Game.IsAchievementUnlocked("FilmDirector"));
			Transform[] parts = button.GetComponentsInChildren<Transform>(true);
			// Five 0.2-second waits check over a second that the shared button keeps its icon
			// shown and its reward hidden.
			for (int i = 0; i < 5; i++)
			{
				Run("wait 0.2");
				Assert.Contains(parts, t => t.gameObject.name == "_icon" && t.gameObject.activeSelf);
				Assert.Contains(parts, t => t.gameObject.name == "_reward" && !t.gameObject.activeSelf);
			}
		}

		[Fact]
		public void ShareButtonTurnedOffShowsTheRecordingMessage()
		{
			Play();
			GameSettings.IsRecording = false;
			Complete();
			VideoShareButton button = Window<CompleteMenu>().GetComponentsInChildren<VideoShareButton>(true)[0];
			Assert.Equal(VideoShareButton.ShareState.TurnedOff, button.State);
			Assert.DoesNotContain("ShowSharingModal", Run("click CompleteMenu OnVideoShareButtonClicked"));
			// With recording off the click opens the settings popup instead of the sharing modal.
			Assert.Equal(SystemPopupType.Settings, Window<SystemPopup>().Type);
			Assert.True(IsOpen<SystemPopup>());

			// Turned off after Active: the reward animation ends, only the off icon stays.
			button.State = VideoShareButton.ShareState.Active;
			button.State = VideoShareButton.ShareState.TurnedOff;
			// 0.6 s gives the reward animation time to end before both the icon and the reward are
			// required to be inactive.
			Run("wait 0.6");
			Assert.DoesNotContain(button.GetComponentsInChildren<Transform>(true), t => (t.gameObject.name == "_icon" || t.gameObject.name == "_reward") && t.gameObject.activeSelf);
		}

		[Fact]
		public void ShareSendsTheResultText()
		{
			Play();
			// One death and one gem make the share text read "1 deaths and 1 of", and the total
			// gem count after it is left unchecked.
			Run("touch Obstacle " + IndexOf("Obstacle"), "wait 1.5");
			Complete(1);
			string sent = Run("click CompleteMenu OnShareButtonClicked");
			Assert.Contains("action=android.intent.action.SEND type=text/plain", sent);
			Assert.Contains("I beat Cave level 1 with 1 deaths and 1 of ", sent);
			Assert.Contains("https://example.com/pixelrun #PixelRun #IndieGame", sent);
		}

		[Fact]
		public void ShopFromTheCoinsFrameRefreshesTheCoinsOnClose()
		{
			Play();
			Complete();
			// The shop video pays 25, but the results coins frame still reads 18 until the shop
			// closes, then 18 + 25 = 43. Double coins stays enabled, since a shop video is no
			// results bonus.
			Run("click CoinsFrame OnShopButtonClicked", "click Shop OnRewardedVideoButtonClicked");
			Assert.Equal(SystemPopupType.CoinsReceived, Window<SystemPopup>().Type);
			Assert.Equal(25, Window<SystemPopup>().CoinsAmount);
			Assert.Contains("CompleteMenu/_coinsFrame/_label: 18", Run("click SystemPopup OnOkButtonClicked", "show"));
			string shown = Run("click Shop OnBackButtonClicked", "show");
			Assert.Contains("CompleteMenu/_coinsFrame/_label: 43", shown);
			Assert.Contains("_doubleCoinsButton: enabled", shown);
		}
	}
}
