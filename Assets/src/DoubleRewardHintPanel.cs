/*
 * Hides rewardGO while this panel is enabled and shows it again when the panel is disabled.
 */
using UnityEngine;

public class DoubleRewardHintPanel : MonoBehaviour
{
    public GameObject rewardGO;

    void OnEnable()
    {
        rewardGO.SetActive(false);
    }
    private void OnDisable()
    {
        rewardGO.SetActive(true);
    }
}
