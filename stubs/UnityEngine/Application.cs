// Stand-in for the engine (Unity): Application (an Android phone app run by the host program).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English
	}

	public static class Application
	{
		private static string _persistentDataPath;

		// The entry assembly's product name (its assembly name if it has none).
		public static string productName
		{
			get
			{
				Assembly entry = Assembly.GetEntryAssembly();
				AssemblyProductAttribute product = entry == null ? null : entry.GetCustomAttribute<AssemblyProductAttribute>();
				return product != null ? product.Product : entry != null ? entry.GetName().Name : "Game";
			}
		}

		// The entry assembly's informational version without the source revision.
		public static string version
		{
			get
			{
				Assembly entry = Assembly.GetEntryAssembly();
				AssemblyInformationalVersionAttribute info = entry == null ? null : entry.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
				return info != null ? info.InformationalVersion.Split('+')[0] : entry != null ? entry.GetName().Version.ToString() : "1.0";
			}
		}

		// A folder outside the checkout by default; tests point it at a temporary one.
		public static string persistentDataPath
		{
			get
			{
				string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				string path = _persistentDataPath ?? Path.Combine(root.Length > 0 ? root : Path.GetTempPath(), productName);
				Directory.CreateDirectory(path);
				return path;
			}
			set { _persistentDataPath = value; }
		}

		public static bool isShowingSplashScreen
		{
			get { return false; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static bool isMobilePlatform
		{
			get { return true; }
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[Application] OpenURL " + url);
		}
	}
}
