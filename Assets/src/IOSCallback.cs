/*
 * Turns string callbacks about notification permission and push messages into analytics events
 * sent through PushEventButton.PushEvent. Each handler builds an event type name from a
 * PushEventButton.PushEventType member and a small string dictionary of details. The
 * notification-state handler also records a flag on Facade.Instance.playerData. The component
 * keeps its GameObject alive across scene loads and publishes itself through the static instance
 * property once Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class IOSCallback : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it reads null until the first Start has run, and
    /// each later copy that starts overwrites it.
    /// </summary>
    public static IOSCallback instance { get; private set; }

    private void Awake()
    {
        // Keeps this object across scene changes so that handlers invoked on it by name still find
        // a receiver.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        instance = this;
    }


    /// <summary>
    /// Reports whether notifications are enabled, as the single string r.
    /// </summary>
    public void OnGetNotificationState(string r)
    {
        // Only the exact string "t" counts as enabled; any other value, including null or "T",
        // gives "0", so "t" sends {"s": "1"}.
        bool isEnabled = r == "t";
        // The event type is the enum member's name as text, for example "notification_status".
        string eventType = PushEventButton.PushEventType.notification_status.ToString();
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            { "s", isEnabled ? "1" : "0" }
        };
        PushEventButton.PushEvent(eventType, dictionary);
        // Set to 1 whatever r was, so it records that a state report arrived, not whether
        // notifications are on.
        Facade.Instance.playerData.NotfiState = 1;
    }

    public void OnPushMsgReceiveForeground(string eventId)
    {
        // Ids not listed here send no event. "Music" and "Reward" share one event type and differ
        // only in their "Type" value.
        switch (eventId)
        {
            case "HeartReply":
                {
                    // The detail value is the device's system language name, for example
                    // "English".
                    string eventType = PushEventButton.PushEventType.new_pushpop_heart.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "HeartReply", Application.systemLanguage.ToString() }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
            case "Music":
                {
                    string eventType = PushEventButton.PushEventType.new_pushpop_loginreward.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "Type", "Music" }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
            case "Reward":
                {
                    string eventType = PushEventButton.PushEventType.new_pushpop_loginreward.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "Type", "Reward" }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
        }
    }

    public void OnPushMsgClickBackground(string eventId)
    {
        // Like the foreground handler, but with the click event types and an extra "DailyReward"
        // case; unknown ids are ignored.
        switch (eventId)
        {
            case "HeartReply":
                {
                    string eventType = PushEventButton.PushEventType.new_pushclick_heart.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "HeartReply", Application.systemLanguage.ToString() }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
            case "DailyReward":
                {
                    // Carries the system language under the "DailyReward" key instead of a "Type"
                    // entry.
                    string eventType = PushEventButton.PushEventType.new_pushclick_loginreward.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "DailyReward", Application.systemLanguage.ToString() }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
            case "Music":
                {
                    string eventType = PushEventButton.PushEventType.new_pushclick_loginreward.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "Type", "Music" }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
            case "Reward":
                {
                    string eventType = PushEventButton.PushEventType.new_pushclick_loginreward.ToString();
                    var dictionary = new Dictionary<string, string>
                    {
                        { "Type", "Reward" }
                    };
                    PushEventButton.PushEvent(eventType, dictionary);
                    break;
                }
        }
    }
}
