/*
 * Tests drive the game through the GameTest base (start it, open windows, run text commands, read
 * the logged output) and check three widgets: the splash screen's text and key-press sounds, how
 * the system popup changes and saves coins depending on button and popup type, and how the
 * blinking label forwards its values to its Animator and Text.
 */
using System.Linq;
using PixelRun.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PixelRun.Tests
{
	public class WidgetTests : GameTest
	{
		/// <summary>
		/// Resets the balance to 100 before opening, so each test's expected totals start from a
		/// known figure.
		/// </summary>
		private static SystemPopup Popup(SystemPopupType type, int coins)
		{
			Game.PlayerCoins = 100;
			SystemPopup popup = Window<SystemPopup>();
			popup.Type = type;
			popup.CoinsActive = true;
			popup.CoinsAmount = coins;
			UIManager.Instance.OpenWindow(popup);
			return popup;
		}

		[Fact]
		public void SplashTypesDeveloperThenPublisherWithinItsTime()
		{
			Start();
			Text[] labels = Window<SplashScreen>().GetComponentsInChildren<Text>(true);
			Assert.Equal(new[] { "A pixel team game ", "Published by Pixel Publisher " }, labels.Select(l => l.text));
			Assert.False(IsOpen<SplashScreen>());
			// Counts KeyPress audio entries logged before the first "[Scene]" marker: splitting on
			// the entry gives one more piece than there are occurrences, hence the minus one.
			Assert.Equal(23, Output.Split("[Scene]")[0].Split("[Audio] KeyPress").Length - 1);
		}

		[Fact]
		public void SystemPopupCancelLeavesCoinsAndOkAddsAndSavesThem()
		{
			Start();
			int ok = 0, cancel = 0;
			SystemPopup popup = Popup(SystemPopupType.CoinsReceived, 40);
			popup.OnOkClicked = () => ok++;
			popup.OnCancelClicked = () => cancel++;
			Run("click SystemPopup OnCancelButtonClicked");
			Assert.Equal(new[] { 0, 1, 100 }, new[] { ok, cancel, Game.PlayerCoins });
			Assert.False(IsOpen<SystemPopup>());
			// Reopens the same instance, so the callbacks set above still count the OK click.
			UIManager.Instance.OpenWindow(popup);
			Assert.Contains("[Audio] CoinsEearned", Run("click SystemPopup OnOkButtonClicked"));
			Assert.Equal(new[] { 1, 1, 140 }, new[] { ok, cancel, Game.PlayerCoins });
			// Reads the saved player data back to confirm the 140 was also persisted, not only
			// held in memory.
			Assert.Equal(140, ResourcesUtility.LoadDataFromBson<PlayerData>("PlayerData", "dat").Coins);
		}

		/// <summary>
		/// CoinsSpend moves 100 to 70 and labels the amount "-30"; Settings shows "+40" yet leaves
		/// the balance at 100.
		/// </summary>
		[Theory]
		[InlineData(SystemPopupType.CoinsSpend, -30, "-30", 70, "CoinsSpent")]
		[InlineData(SystemPopupType.Settings, 40, "+40", 100, "ButtonClicked")]
		public void SpendPopupTakesCoinsAndOtherPopupsLeaveThem(SystemPopupType type, int amount, string label, int coins, string sound)
		{
			Start();
			Popup(type, amount);
			Assert.Contains("SystemPopup/_coinsLabel/_label: " + label, Run("show"));
			Assert.Contains("[Audio] " + sound, Run("click SystemPopup OnOkButtonClicked"));
			Assert.Equal(coins, Game.PlayerCoins);
			Assert.False(IsOpen<SystemPopup>());
		}

		[Fact]
		public void BlinkingLabelDrivesItsAnimatorAndText()
		{
			GameObject owner = new GameObject("Label");
			Animator animator = owner.AddComponent<Animator>();
			Text text = owner.AddComponent<Text>();
			BlinkingLabel label = owner.AddComponent<BlinkingLabel>();
			label.IsBlinking = true;
			label.Text = "Tap to play";
			// Setting IsBlinking is expected to set the Animator's "IsBlinking" parameter straight
			// away.
			Assert.True(animator.GetBool("IsBlinking"));
			Assert.Equal("Tap to play", text.text);
			label.IsBlinking = false;
			Assert.False(label.IsBlinking);
		}
	}
}
