// Stand-in for the UniRate rating-prompt plug-in: counts the events; Answer is how the host gives
// the user's answer to the prompt ("rate", "decline" or "remind").
using System;

public class UniRate
{
	private static readonly UniRate _instance = new UniRate();

	private int _eventCount;

	public event Action OnUserAttemptToRate;

	public event Action OnUserDeclinedToRate;

	public event Action OnUserWantReminderToRate;

	public static UniRate Instance
	{
		get { return _instance; }
	}

	public void LogEvent(bool canPromptForRating)
	{
		_eventCount++;
		Console.WriteLine("[UniRate] LogEvent " + _eventCount);
	}

	public void Answer(string answer)
	{
		Console.WriteLine("[UniRate] Answer " + answer);
		Action handler = answer == "rate" ? OnUserAttemptToRate : answer == "decline" ? OnUserDeclinedToRate : answer == "remind" ? OnUserWantReminderToRate : null;
		if (handler != null)
		{
			handler();
		}
	}
}
