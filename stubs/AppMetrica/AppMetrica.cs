// Stand-in for the AppMetrica analytics SDK: prints each event it is given.
using System;
using System.Collections;
using System.Linq;

public class AppMetrica
{
	private static readonly AppMetrica _instance = new AppMetrica();

	public static AppMetrica Instance
	{
		get { return _instance; }
	}

	// A Hashtable keeps no insertion order: the parameters print sorted by key.
	public void ReportEvent(string message, Hashtable parameters)
	{
		Console.WriteLine("[AppMetrica] ReportEvent " + message + " {" +
			string.Join(", ", parameters.Keys.Cast<object>().Select(k => k.ToString()).OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + parameters[k])) + "}");
	}
}
