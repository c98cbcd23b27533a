namespace PixelRun
{
	/// <summary>
	/// A completed in-app purchase for analytics.
	/// </summary>
	public class AnalyticsInApp
	{
		public string TransactionId;
		public string Name;
		public string SKU;
		public string Category;
		public double Revenue;
		public string Currency;
		public int    Quantity;
	}
}
