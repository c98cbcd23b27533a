using System;

namespace PixelRun
{
	/// <summary>
	/// A string with one value per mobile platform; Value is the one for the build's platform.
	/// </summary>
	[Serializable]
	public class PlatformDependentData
	{
		public string Android;
		public string iOS;

		public string Value
		{
			get
			{
#if UNITY_ANDROID
				return Android;
#else
				return iOS;
#endif
			}
		}
	}
}
