using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a never-ending coroutine that, once per frame, decrements every queued frame count and
/// calls Vibration.Vibrate(15) when a count reaches zero. The object survives scene loads.
/// </summary>
public class VibrationBehaviour : MonoBehaviour
{

    WaitForEndOfFrame wait;

    public List<int> countList= new List<int>();


    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        wait = new WaitForEndOfFrame();
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        while (true)
        {
            yield return wait;
            // `i` advances only when no entry is removed, because RemoveAt shifts the next entry
            // into the same index; counts of 1 and 3, for example, fire on the first and third
            // frames.
            for (int i = 0;i != countList.Count;)
            {
                countList[i]--;
                if (countList[i] == 0)
                {
                    countList.RemoveAt(i);
                    Vibration.Vibrate(15);
                }
                else
                {
                    ++i;
                }
            }
        }

    }
   
}
