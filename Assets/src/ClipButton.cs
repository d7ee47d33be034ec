/*
 * Marks a user-made clip as the chosen one when its button runs loadmusic, recording the clip's
 * name and the player's current DIYID in Facade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClipButton : MonoBehaviour {
    public Text clipname;
    public GameObject bingo;
    public int id;
    public void loadmusic()
    {
            // The previous selection must be saved before currentBingoid is overwritten, so that
            // BingoChangge sees both ids.
            Facade.Instance.lastBingoid = Facade.Instance.currentBingoid;
            Facade.Instance.currentBingoid = id;
            Facade.Instance.BingoChangge();
            Facade.Instance.CurrentDIYClipName = clipname.text;
            Facade.Instance.DIYStageID = Facade.Instance.playerData.DIYID;
    }
    public void Startplay()
    {

    }
	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
