using UnityEngine;
using System;
using System.Collections.Generic;
 
/// <summary>
/// Forwards recording, sharing and metadata calls to Everyplay, and logs its SDK events.
/// </summary>
public class EveryplayWrapper : MonoBehaviour {

	// handle to this class to call non-static methods
	public static EveryplayWrapper singleton;

	void OnEnable() {
		// Subscribe to Everyplay events
		Everyplay.ReadyForRecording += ReadyForRecording;
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
		Everyplay.UploadDidStart += UploadDidStart;
		Everyplay.UploadDidComplete += UploadDidComplete;
		Everyplay.UploadDidProgress += UploadDidProgress;
	}
	
	void OnDisable() {
		// Unsubscribe when the game object gets destroyed
		Everyplay.ReadyForRecording -= ReadyForRecording;
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.UploadDidStart -= UploadDidStart;
		Everyplay.UploadDidComplete -= UploadDidComplete;
		Everyplay.UploadDidProgress -= UploadDidProgress;
	}

	void Awake() {
		singleton = this;
	}

	// Use this for initialization
	void Start () {
		//disable Eveyplay for single core divece
		Everyplay.SetDisableSingleCoreDevices(true);
	}

	// Update is called once per frame
	void Update () {
	}

	public void StartRecording () {
		// On devices without recording support the call is skipped rather than sent to the SDK.
		if(Everyplay.IsRecordingSupported ()) {
			Everyplay.StartRecording();
		}
	}

	public void StopRecording () {
		// Guarded so that calling StopRecording when nothing is recording does nothing.
		if(Everyplay.IsRecording()) {
			Everyplay.StopRecording();
		}
	}

	public void ShowSharingModal () {
		Everyplay.ShowSharingModal();
	}

	//To Pause or Unpause Everyplay
	public void PauseRecording (bool pause) {
		// true pauses and false resumes, and neither checks whether a recording is active.
		if (pause) {
			Everyplay.PauseRecording ();
		} else {
			Everyplay.ResumeRecording ();
		}
	}

	// To add extra meta data on your video.
	public void SetMetaData (string gameName, int score, string link) {
		// A new dictionary is built on each call, so the Add calls never hit duplicate keys.
		Dictionary<string, object> everyplayMetaData = new Dictionary<string, object>();
		everyplayMetaData.Add("gamename",gameName);
		everyplayMetaData.Add("score",score);
		everyplayMetaData.Add("link", link);
		Everyplay.SetMetadata(everyplayMetaData);
	}

	//Event Handlers. This block is optional, but if you want you can handle events.
	
	void ReadyForRecording(bool ready) {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay ReadyForRecording :: " + ready);
	}
	
	void RecordingStarted() {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay RecordingStarted");
	}
	
	void RecordingStopped() {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay RecordingStopped");
	}
	
	void UploadDidStart(int videoId) {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay UploadDidStart ID :: "+videoId);
	}
	
	void UploadDidComplete(int videoId) {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay UploadDidComplete ID :: " + videoId);
	}
	
	void UploadDidProgress(int videoId, float progress) {
		// React on Everyplay SDK events
		Debug.LogError("Everyplay UploadDidProgress ID :: "+ videoId + " Progress :: " + progress);
	}
}
