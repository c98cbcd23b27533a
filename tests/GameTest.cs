using System;
using System.IO;
using System.Linq;
using PixelRun.Host;
using PixelRun.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PixelRun.Tests
{
	/// <summary>
	/// Starts the game as the host does, each test on a fresh engine and its own data folder, and
	/// keeps what the game and the stand-ins print.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		private readonly StringWriter _output = new StringWriter();
		private readonly TextWriter _console = Console.Out;
		private readonly string _dataPath;

		protected GameTest()
		{
			EngineLoop.Reset();
			_dataPath = Path.Combine(Path.GetTempPath(), "pixelrun-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_dataPath);
			Application.persistentDataPath = _dataPath;
			UnityEngine.Random.InitState(7);
			Console.SetOut(_output);
		}

		protected static GameManager Game
		{
			get { return GameManager.Instance; }
		}

		protected static PluginsManager Plugins
		{
			get { return PluginsManager.Instance; }
		}

		/// <summary>Starts on a world and level; the tutorial is done unless asked for.</summary>
		protected void Start(string world = "Forest", int level = 0, string link = null, bool tutorial = false)
		{
			if (!tutorial)
			{
				GameSettings.TutorialPhase = 5;
			}

			// A new launch: the Facebook SDK is not initialized yet.
			typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
			GameHost.Start(world, level, link);
		}

		/// <summary>Runs typed commands and returns what they printed.</summary>
		protected string Run(params string[] commands)
		{
			int from = _output.GetStringBuilder().Length;
			foreach (string command in commands)
			{
				GameHost.Execute(command);
			}

			return _output.ToString().Substring(from);
		}

		protected string Output
		{
			get { return _output.ToString(); }
		}

		protected static T Window<T>() where T : Window
		{
			return UIManager.Instance.GetWindow<T>();
		}

		protected static bool IsOpen<T>() where T : Window
		{
			return UIManager.Instance.IsWindowOpen(Window<T>());
		}

		/// <summary>The index of the first real (or fake) active level object of a type, for `touch`.</summary>
		protected static int IndexOf(string type, bool fake = false)
		{
			return GameHost.Active(type).Cast<LevelObject>().ToList().FindIndex(o => o.IsFake == fake);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Console.SetOut(_console);
			Directory.Delete(_dataPath, true);
		}
	}
}
