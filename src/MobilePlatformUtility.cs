namespace PixelRun
{
	public static class MobilePlatformUtility
	{
		public static MobilePlatform MobilePlatform
		{
			get
			{
#if UNITY_ANDROID
				return MobilePlatform.Android;
#else
				return MobilePlatform.iOS;
#endif
			}
		}
	}
}
