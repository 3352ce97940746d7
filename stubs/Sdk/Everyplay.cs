// Stand-in for the Everyplay recording SDK: keeps recording/paused state and metadata, raises
// RecordingStarted/RecordingStopped as the state changes, and prints a pause, a resume and what would be shared.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // ready and upload events exist for the wrapper but are never raised here

public static class Everyplay {

	static bool recording;
	static bool paused;

	// The metadata last given to SetMetadata.
	public static Dictionary<string, object> Metadata { get; private set; } = new Dictionary<string, object>();

	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<int> UploadDidStart;
	public static event Action<int> UploadDidComplete;
	public static event Action<int, float> UploadDidProgress;

	public static void SetDisableSingleCoreDevices(bool disable) {
	}

	/// <summary>
	/// Always true in this stub, while the real Everyplay SDK reports whether the device can
	/// record.
	/// </summary>
	public static bool IsRecordingSupported() {
		return true;
	}

	public static bool IsRecording() {
		return recording;
	}

	public static bool IsPaused() {
		return paused;
	}

	public static void StartRecording() {
		if (recording) return;
		recording = true;
		paused = false;
		if (RecordingStarted != null) RecordingStarted();
	}

	public static void StopRecording() {
		if (!recording) return;
		recording = false;
		paused = false;
		if (RecordingStopped != null) RecordingStopped();
	}

	public static void PauseRecording() {
		if (!recording) return;
		paused = true;
		Console.WriteLine("Everyplay recording paused");
	}

	public static void ResumeRecording() {
		if (!recording) return;
		paused = false;
		Console.WriteLine("Everyplay recording resumed");
	}

	public static void SetMetadata(Dictionary<string, object> metadata) {
		Metadata = new Dictionary<string, object>(metadata);
	}

	/// <summary>
	/// This stub prints the metadata, where the real SDK opens its sharing dialog.
	/// </summary>
	public static void ShowSharingModal() {
		Console.WriteLine("Everyplay sharing video with metadata:");
		foreach (KeyValuePair<string, object> entry in Metadata) {
			Console.WriteLine("  " + entry.Key + ": " + entry.Value);
		}
	}
}
