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
			Assert.Contains("ControlTypePopup/_label: Tap", shown);
			Assert.Contains("[Everyplay] StartRecording", Run("wait 2.5"));
			Assert.False(IsOpen<UI.ControlTypePopup>());
		}
	}
}
