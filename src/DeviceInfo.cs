/*
 * Reports the device's name, model, type, screen size and operating system as strings from Unity's
 * SystemInfo and Screen.
 */
using UnityEngine;

namespace PixelRun
{
	/// <summary>
	/// The device's description for the support email.
	/// </summary>
	public static class DeviceInfo
	{
		public static string Name
		{
			get { return SystemInfo.deviceName; }
		}

		public static string Model
		{
			get { return SystemInfo.deviceModel; }
		}

		public static string Type
		{
			get { return SystemInfo.deviceType.ToString(); }
		}

		public static string ScreenResolution
		{
			// Uses the current resolution, formatted as width x height, e.g. 1920x1080.
			get { return string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height); }
		}

		public static string OperatingSystem
		{
			get { return SystemInfo.operatingSystem; }
		}
	}
}
