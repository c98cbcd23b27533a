using System;
using System.Collections.Generic;

namespace PixelRun.Host
{
	/// <summary>
	/// The start: does the engine's part for the game's scripts and reads typed commands.
	/// Usage: dotnet run --project host -- World Level [--link URL], then commands on standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			List<string> rest = new List<string>();
			string link = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--link" && i + 1 < args.Length)
				{
					link = args[++i];
				}
				else
				{
					rest.Add(args[i]);
				}
			}

			string world = rest.Count > 0 ? rest[0] : "Forest";
			int level = rest.Count > 1 ? int.Parse(rest[1]) : 0;

			GameHost.Start(world, level, link);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}

				Console.WriteLine("> " + line);
				try
				{
					GameHost.Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + (e.InnerException ?? e).Message);
				}
			}

			return 0;
		}
	}
}
