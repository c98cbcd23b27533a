// Stand-in for the OneSignal push SDK: keeps the handler; Receive is how the host delivers a push.
using System;
using System.Collections.Generic;
using System.Linq;

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	private static NotificationReceived _handler;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived handler)
	{
		Console.WriteLine("[OneSignal] Init " + appId + " " + googleProjectNumber);
		_handler = handler;
	}

	public static void Receive(string message, Dictionary<string, object> additionalData)
	{
		Console.WriteLine("[OneSignal] Receive " + message + " {" + string.Join(", ", additionalData.Select(p => p.Key + "=" + p.Value)) + "}");
		_handler(message, additionalData, true);
	}
}
