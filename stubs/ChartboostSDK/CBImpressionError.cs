// Stand-in for the Chartboost ad SDK: why an ad could not be loaded (the stand-in always loads).
namespace ChartboostSDK
{
	public enum CBImpressionError
	{
	}
}
