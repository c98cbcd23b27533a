namespace PixelRun.UI
{
	/// <summary>
	/// Golden button with a shine; behaves as a UIButton.
	/// </summary>
	public class ShineButton : UIButton
	{
	}
}
