/*
 * Adds a click sound to a Toggle and/or Button on the same object at Start; the toggle plays it
 * only when switched on.
 */
using UnityEngine;

using UnityEngine.UI;

public class SoundEffcts : MonoBehaviour
{
    public AudioClip AudioClip;

	void Start () {
        if (gameObject.GetComponent<Toggle>() != null)
        {
            gameObject.GetComponent<Toggle>().onValueChanged.AddListener(PlaySound);
        }
		if(gameObject.GetComponent<Button>()!=null)
		{
			gameObject.GetComponent<Button>().onClick.AddListener(Playsounds);
		}
	}
	
    public void Playsounds()
	{
		Facade.Instance.PlaySound(AudioClip);
       
	}

    public void PlaySound(bool arg0)
    {
        if(arg0==true)
        {
            Facade.Instance.PlaySound(AudioClip);
        }
       
    }
}
