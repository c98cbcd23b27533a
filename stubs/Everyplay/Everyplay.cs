// Stand-in for the Everyplay replay-recording SDK: keeps the recording state; the sharing modal
// shares the last recording (prints its metadata) and reports it uploaded with a new video id.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Everyplay
{
	private static bool _recording;

	private static bool _paused;

	private static bool _hasRecording;

	private static int _lastVideoId;

	private static Dictionary<string, object> _metadata = new Dictionary<string, object>();

	public static event Action<bool> ReadyForRecording;

	public static event Action<int> UploadDidComplete;

	public static bool IsSupported()
	{
		// Always true here; the real SDK reports whether the device can record.
		return true;
	}

	public static bool IsReadyForRecording()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return _recording;
	}

	public static bool IsPaused()
	{
		return _paused;
	}

	public static void SetDisableSingleCoreDevices(bool disable)
	{
		Console.WriteLine("[Everyplay] SetDisableSingleCoreDevices " + disable);
	}

	public static void Show()
	{
		Console.WriteLine("[Everyplay] Show");
	}

	public static void StartRecording()
	{
		Console.WriteLine("[Everyplay] StartRecording");
		_recording = true;
		_paused = false;
	}

	public static void PauseRecording()
	{
		Console.WriteLine("[Everyplay] PauseRecording");
		_paused = true;
	}

	public static void ResumeRecording()
	{
		Console.WriteLine("[Everyplay] ResumeRecording");
		_paused = false;
	}

	public static void StopRecording()
	{
		Console.WriteLine("[Everyplay] StopRecording");
		_hasRecording = _recording;
		_recording = false;
		_paused = false;
	}

	public static void SetMetadata(Dictionary<string, object> metadata)
	{
		_metadata = metadata;
	}

	public static void ShowSharingModal()
	{
		string metadata = "{" + string.Join(", ", _metadata.Select(p => p.Key + "=" + p.Value)) + "}";
		if (!_hasRecording)
		{
			Console.WriteLine("[Everyplay] ShowSharingModal no recording " + metadata);
			return;
		}
		// The real SDK opens a sharing window for the user; here each call after a recording
		// counts as an upload.
		Console.WriteLine("[Everyplay] ShowSharingModal " + metadata + " uploaded video " + (++_lastVideoId));
		if (UploadDidComplete != null)
		{
			UploadDidComplete(_lastVideoId);
		}
	}
}
