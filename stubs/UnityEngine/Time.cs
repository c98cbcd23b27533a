// Stand-in for the engine (Unity): frame time, Mathf, Random and Debug.
using System;

namespace UnityEngine
{
	public static class Time
	{
		private static float _timeScale = 1f;

		// The frame's duration in scaled time, set by EngineLoop.Frame.
		public static float deltaTime { get; internal set; }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value; }
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}

	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int seed)
		{
			_random = new System.Random(seed);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (_random.Next(0x1000001) / (float)0x1000000);
		}

		// Upper end excluded.
		public static int Range(int min, int max)
		{
			return max <= min ? min : _random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}
