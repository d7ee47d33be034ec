/*
 * Debug view of RhythmTool analysis. Start loads the clip, then a coroutine waits for songLoaded
 * and logs each beat's index, length and bpm. Every frame after loading, Update draws the 100
 * upcoming frames. It shows the magnitude curve in black, onsets in red, beats in white and
 * changes in yellow.
 */
using UnityEngine;
using System;
using System.Collections;

public class DataController : MonoBehaviour {
  
  public RhythmTool rhythmTool;
  public AudioClip audioClip;

  /// <summary>
  /// Assigned from rhythmTool.mid in Start, despite its name.
  /// </summary>
  AnalysisData low;
  
  // Use this for initialization
  void Start() {
    rhythmTool = GetComponent<RhythmTool>();
    low = rhythmTool.mid;
    StartCoroutine(StartInit());
  }

  public IEnumerator StartInit()
  {
    rhythmTool.NewSong(audioClip);
    while (!rhythmTool.songLoaded) {
      yield return null;
    }
    ReadOnlyDictionary<int, Beat> beats = rhythmTool.beats;
    Debug.Log("Total Beat " + beats.Count);
    foreach (var beat in beats) {
      Debug.Log("Beat" + beat.Key + " value " + beat.Value.index + " length " + beat.Value.length + "  " + beat.Value.bpm);
    }
  }
  
  void OnReadyToPlay() {
    rhythmTool.Play();
  }
  
  // Update is called once per frame
  void Update() {
      // The analysis arrays are only read after the song has finished loading.
      if (!rhythmTool.songLoaded) {
        return;
      }

    int frame = rhythmTool.currentFrame;
    for (int i = 0; i < 100; i++) {
      // Clamps the frame so that frames ahead of the end reuse totalFrames.
      int frameToProcess = Mathf.Min(frame + i, rhythmTool.totalFrames);
      Vector3 start = new Vector3(i, low.magnitude[frameToProcess], 0);
      Vector3 end = new Vector3(i + 1, low.magnitude[frameToProcess + 1], 0);
      Debug.DrawLine(start, end, Color.black);
      
      // Onset and beat markers shift left by the interpolation fraction, so they slide smoothly
      // between whole frames.
      float j = i - rhythmTool.interpolation;

      float magnitude = low.GetOnset(frameToProcess);
      if (magnitude > 0) {
        start = new Vector3(j, 0, 0);
        end = new Vector3(j, magnitude, 0);
        Debug.DrawLine(start, end, Color.red);
      }

      // Only an IsBeat result of exactly 1 draws a beat line.
      if (rhythmTool.IsBeat(frameToProcess) == 1) {
        start = new Vector3(j, 0, 0);
        end = new Vector3(j, 10, 0);
        Debug.DrawLine(start, end, Color.white);
      }

      if (rhythmTool.IsChange(frameToProcess)) {
        float confidence = rhythmTool.NextChange(frameToProcess);
        // The change line runs diagonally from (i, 0) to (j, |confidence|).
        start = new Vector3(i, 0, 0);
        end = new Vector3(j, Mathf.Abs(confidence), 0);
        Debug.DrawLine(start, end, Color.yellow);
      }
    }
    // A fixed 100-unit vertical line at the origin serves as a scale reference.
    Debug.DrawLine(Vector3.zero, Vector3.up * 100, Color.red);
  }
}
