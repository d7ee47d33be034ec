/*
 * Shows a two-player match: slot 0 is the local player with an image from Facade, slot 1 the
 * opponent from PKData. PlayerDie greys a portrait, Init hides every die image and restores both
 * colors, and UpdateScore plays a slot's animation and sets its number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PKStagePanel : MonoBehaviour
{
    public ScoreAnim[] scoreAnim;

    public Text[] scoreText;
    public GameObject[] dieImage;
    public Image[] playerImage;

    void OnEnable()
    {
        playerImage[0].sprite = Facade.Instance.GetPlayerImage();
        playerImage[1].sprite = PKData.p2Image;
    }

    public void PlayerDie(int index)
    {
        playerImage[index].color = Color.grey;
    }

    public void Init()
    {
        foreach (var item in dieImage)
        {
            item.SetActive(false);
        }
        playerImage[0].color = Color.white;
        playerImage[1].color = Color.white;
    }

    public void UpdateScore(int index, int score)
    {
        scoreAnim[index].Play();
        scoreText[index].text = score.ToString();
    }
}
