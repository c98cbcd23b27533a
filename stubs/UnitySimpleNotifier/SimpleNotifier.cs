// Stand-in for the local-notification plug-in: keeps and prints the scheduled notifications.
using System;
using System.Collections.Generic;

namespace UnitySimpleNotifier
{
	public static class SimpleNotifier
	{
		private static readonly List<Tuple<DateTime, string, string>> _scheduled = new List<Tuple<DateTime, string, string>>();

		public static void RegisterForNotifications()
		{
			Console.WriteLine("[SimpleNotifier] RegisterForNotifications");
		}

		public static void ScheduleNotification(DateTime time, string title, string body)
		{
			Console.WriteLine("[SimpleNotifier] ScheduleNotification " + time.ToString("u") + " " + title + ": " + body);
			_scheduled.Add(Tuple.Create(time, title, body));
		}

		public static void CancelAllNotifications()
		{
			Console.WriteLine("[SimpleNotifier] CancelAllNotifications " + _scheduled.Count);
			_scheduled.Clear();
		}
	}
}
