// Stand-in for the AdWords conversion-tracking SDK: prints what it is given.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AdWordsConversionReporter
{
	public static void Init(string conversionId, bool isRepeatable, string androidLabel, string iosLabel, string value)
	{
		// Only prints; the real SDK sends the conversion report.
		Console.WriteLine("[AdWords] Init " + conversionId + " " + isRepeatable + " " + androidLabel + " " + iosLabel + " " + value);
	}

	public static void reportRemarketing(Dictionary<string, string> parameters)
	{
		Console.WriteLine("[AdWords] reportRemarketing {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
