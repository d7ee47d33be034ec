/*
 * Loads audioClip into the RhythmTool on this object, plays it on OnReadyToPlay and draws its
 * debug lines every frame.
 */
using UnityEngine;

public class BasicController : MonoBehaviour {
	public RhythmTool rhythmTool;
	public AudioClip audioClip;

	// Use this for initialization
	void Start () {
		rhythmTool = GetComponent<RhythmTool>();
		rhythmTool.NewSong(audioClip);	
	}
	
  void OnReadyToPlay () {
    rhythmTool.Play();
  }

	// Update is called once per frame
	void Update () {
    rhythmTool.DrawDebugLines();
	}
}
