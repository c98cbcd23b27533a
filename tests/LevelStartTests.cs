/*
 * Checks how a level opens. The HUD and level objects are in the scene dump first. Recording
 * starts near 2.5 s and closes the control-type popup by itself, while a click closes it early and
 * only once.
 */
using UnityEngine;
using Xunit;

namespace PixelRun.Tests
{
	public class LevelStartTests : GameTest
	{
		[Fact]
		public void LevelStartShowsTheHudAndRunsThePlayer()
		{
			Start();
			string shown = Run("show");
			Assert.Contains("Level 1 - \"First Steps\"", shown);
			Assert.Contains("_gemLabel: 0/3", shown);
			Assert.Contains("_deathLabel: 0", shown);
			Assert.Contains("Obstacle at -8,-2", shown);
			Assert.Contains("Portal at 10,-1 (fake)", shown);
			Assert.Contains("ControlTypePopup/_label: Tap", shown);
			Assert.Contains("[Everyplay] StartRecording", Run("wait 2.5"));
			Assert.False(IsOpen<UI.ControlTypePopup>());
			// The player is checked only after 0.2 s more, so its run does not have to begin on
			// the same frame that the popup closes.
			Run("wait 0.2");
			Assert.True(Object.FindObjectOfType<Player>().IsRunning);
		}

		[Fact]
		public void ControlTypePopupClosesOnceOnAClick()
		{
			Start("Castle");
			Assert.Contains("ControlTypePopup/_label: Hold", Run("show"));
			Assert.Contains("[Everyplay] StartRecording", Run("click ControlTypePopup OnClick"));
			Assert.False(IsOpen<UI.ControlTypePopup>());
			Assert.DoesNotContain("StartRecording", Run("wait 3"));
			Assert.Equal(ControlType.Hold, Object.FindObjectOfType<Player>().Controller.Type);
		}
	}
}
