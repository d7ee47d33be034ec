/*
 * Sends the input field's text as the placement id to the manager's interstitial or rewarded ad
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsButtonTest : MonoBehaviour
{
	public AdsManager manager;

	public InputField inputField;

	public void ShowIns()
	{
		manager.ShowIntersitialAd(inputField.text);
	}

	public void ShowReward()
	{
		manager.ShowRewardAd(inputField.text, PushEventButton.AdButton.NONE, "");
	}
}
