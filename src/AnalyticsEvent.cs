namespace PixelRun
{
	/// <summary>
	/// An analytics event; Deaths, TotalGems and CollectedGems are sent for the Game category.
	/// </summary>
	public class AnalyticsEvent
	{
		public string Category;
		public string Action;
		public string Label;
		public long?  Value;
		public string Deaths;
		public string TotalGems;
		public string CollectedGems;
	}
}
