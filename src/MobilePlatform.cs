/*
 * The mobile platforms that MobilePlatformUtility reports.
 */
namespace PixelRun
{
	public enum MobilePlatform
	{
		Android,
		iOS
	}
}
