using UnityEngine;

/// <summary>
/// The map screen's record button: a tap switches the recording of matches on or off.
/// </summary>
public class RecordButton : MonoBehaviour
{
    private TextMesh label;

    void Start()
    {
        label = GetComponent<TextMesh>();
        ShowState();
    }

    void OnMouseUpAsButton()
    {
        GameDataManager.instance.isRecording = !GameDataManager.instance.isRecording;
        ShowState();
    }

    private void ShowState()
    {
        label.text = GameDataManager.instance.isRecording ? "Recording: On" : "Recording: Off";
    }
}
