/*
 * Update prompt that persists across scenes. Show takes a message as title|body, e.g. "New|Fixes"
 * puts New in the label and Fixes in the content, and an empty message keeps the previous texts.
 * ToPlayStore opens the store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpdateHintPanel : MonoBehaviour
{
    public Text labelText;
    public Text contentText;


    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    public void Show(string msg)
    {
        if (msg != "")
        {
            string[] content = msg.Split('|');
            labelText.text = content[0];
            contentText.text = content[1];
        }
        gameObject.SetActive(true);
    }

    public void ToPlayStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.rhythmgame");
    }
}
