/*
 * MonoBehaviour with no fields and empty Start and Update callbacks.
 */
using UnityEngine;

public class BtnBackupGameData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
