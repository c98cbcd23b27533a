// Stand-in for the I2 Localization plug-in: the English texts of the game's terms, read once from
// Resources/I2Languages.csv beside the program (columns Term,English; values may be quoted).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		private static Dictionary<string, string> _texts;

		public static string CoinsReceived { get { return Get("CoinsReceived"); } }

		public static string GameCompleted { get { return Get("GameCompleted"); } }

		public static string Info { get { return Get("Info"); } }

		public static string Later { get { return Get("Later"); } }

		public static string Level { get { return Get("Level"); } }

		public static string LevelCompleted { get { return Get("LevelCompleted"); } }

		public static string NewCharacter { get { return Get("NewCharacter"); } }

		public static string NewWorld { get { return Get("NewWorld"); } }

		public static string NotAvailable { get { return Get("NotAvailable"); } }

		public static string NotificationBody { get { return Get("NotificationBody"); } }

		public static string NotificationTitle { get { return Get("NotificationTitle"); } }

		public static string Ok { get { return Get("Ok"); } }

		public static string Purchased { get { return Get("Purchased"); } }

		public static string RecMessage { get { return Get("RecMessage"); } }

		public static string Redeem { get { return Get("Redeem"); } }

		public static string ShareText { get { return Get("ShareText"); } }

		public static string Skip { get { return Get("Skip"); } }

		public static string Support { get { return Get("Support"); } }

		public static string Tutorial { get { return Get("Tutorial"); } }

		public static string TutorialMessage0 { get { return Get("TutorialMessage0"); } }

		public static string TutorialMessage1 { get { return Get("TutorialMessage1"); } }

		public static string WorldUnlocked { get { return Get("WorldUnlocked"); } }

		public static string Yes { get { return Get("Yes"); } }

		/// <summary>
		/// Only the English column of a CSV file beside the program is read, once on first use,
		/// whatever the current language, and a term absent from it gives null; I2 instead
		/// translates each term into the current language from its language sources.
		/// </summary>
		public static string Get(string term)
		{
			if (_texts == null)
			{
				_texts = new Dictionary<string, string>();
				string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
				for (int i = 1; i < lines.Length; ++i)
				{
					List<string> fields = Split(lines[i]);
					if (fields.Count > 1)
					{
						_texts[fields[0]] = fields[1];
					}
				}
			}
			string text;
			return _texts.TryGetValue(term, out text) ? text : null;
		}

		// One CSV line into fields: "..." quotes a field, "" inside quotes is a quote.
		private static List<string> Split(string line)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; ++i)
			{
				char c = line[i];
				if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
				{
					field.Append('"');
					++i;
				}
				else if (c == '"')
				{
					quoted = !quoted;
				}
				else if (c == ',' && !quoted)
				{
					fields.Add(field.ToString());
					field.Clear();
				}
				else
				{
					field.Append(c);
				}
			}
			fields.Add(field.ToString());
			return fields;
		}
	}
}
