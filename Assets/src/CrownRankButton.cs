/*
 * A rank button that starts hidden and turns the player's CrownRankRedDot flag on whenever the
 * "CrownUP" event fires. Clicking it sends two analytics events, each carrying whether the red dot
 * object is active, then opens the stage rank view for "crown" and clears the flag. The handler is
 * kept in a field so that OnDestroy can unregister the same delegate that Start registered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

    public class CrownRankButton : MonoBehaviour
    {
        public GameObject redDot;
        private Action onCrownUp;

        void Start()
        {
            // Start still runs to the end after the object deactivates itself, so the event
            // subscription is made even though the button is hidden.
            gameObject.SetActive(false);
           onCrownUp = () => { Facade.Instance.playerData.CrownRankRedDot = 1; };
           EventHandler.RegisterEvent("CrownUP", onCrownUp); 
        }
        void OnDestroy()
        {
            if (onCrownUp != null)
            {
                EventHandler.UnregisterEvent("CrownUP", onCrownUp);
            }
        }
        public void OnClick()
        {
            Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
            // bool.ToString produces "True" or "False", so this value reads, for example,
            // "201_crown_True".
            dictionary1.Add("p", "201_crown_" + redDot.activeSelf.ToString());
            dictionary1.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(PushEventButton.PushEventType.Rank.ToString(), dictionary1);

            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            dictionary2.Add("u", Facade.Instance.GetUserInfo);
            dictionary2.Add("r", redDot.activeSelf.ToString());
            PushEventButton.PushEvent(PushEventButton.PushEventType.RankCrown.ToString(), dictionary2);

            EventHandler.ExecuteEvent<int, string>("ShowStageRankByName", 0, "crown"); 
            // The flag is cleared only after both events are sent, so those events report the red
            // dot state from before the click.
            Facade.Instance.playerData.CrownRankRedDot = 0;
        }
    }
