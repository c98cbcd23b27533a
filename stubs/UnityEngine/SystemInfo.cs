// Stand-in for the engine (Unity): SystemInfo and Screen, read from the machine the host runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum DeviceType
	{
		Desktop
	}

	public static class SystemInfo
	{
		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		// The machine's model from the firmware tables if readable, else its processor architecture.
		public static string deviceModel
		{
			get
			{
				string file = "/sys/class/dmi/id/product_name";
				return File.Exists(file) ? File.ReadAllText(file).Trim() : RuntimeInformation.OSArchitecture.ToString();
			}
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		// The first frame buffer's size if the machine has one, else a fixed 1920 x 1080.
		public static Resolution currentResolution
		{
			get
			{
				string file = "/sys/class/graphics/fb0/virtual_size";
				string[] size = File.Exists(file) ? File.ReadAllText(file).Trim().Split(',') : new[] { "1920", "1080" };
				return new Resolution { width = int.Parse(size[0]), height = int.Parse(size[1]) };
			}
		}
	}
}
