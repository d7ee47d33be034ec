/*
 * Receives notification events by name, logs each one and forwards it as an analytics event.
 * Clicks and receipts map to the pushclick and pushpop event families respectively. The object
 * survives scene loads, and its static instance becomes available from Start.
 */
using UnityEngine;

public class AndroidCallback : MonoBehaviour
{
	public static AndroidCallback instance
	{
		get;
		private set;
	}

	private void Awake()
	{
		DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		// Assigned in Start rather than Awake, so code reading instance during other objects'
		// Awake may get null.
		instance = this;
	}

	public void OnPushMsgClick(string eventId)
	{
		Debug.Log("[AndroidCallback-OnPushMsgClick]" + eventId);
		// Ids other than the three listed are only logged.
		switch (eventId)
		{
		case "HeartReply":
			// The heart event records the device's system language under the "HeartReply" key.
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushclick_heart.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"HeartReply",
					Application.systemLanguage.ToString()
				}
			});
			break;
		case "Music":
			// Music and Reward share one event type, and the Type value tells them apart.
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushclick_loginreward.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"Type",
					"Music"
				}
			});
			break;
		case "Reward":
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushclick_loginreward.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"Type",
					"Reward"
				}
			});
			break;
		}
	}

	/// <summary>
	/// Mirrors OnPushMsgClick but sends the pushpop events used for receipt.
	/// </summary>
	public void OnPushMsgReceive(string eventId)
	{
		Debug.Log("[AndroidCallback-OnPushMsgReceive]" + eventId);
		switch (eventId)
		{
		case "HeartReply":
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushpop_heart.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"HeartReply",
					Application.systemLanguage.ToString()
				}
			});
			break;
		case "Music":
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushpop_loginreward.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"Type",
					"Music"
				}
			});
			break;
		case "Reward":
			PushEventButton.PushEvent(PushEventButton.PushEventType.new_pushpop_loginreward.ToString(), new global::System.Collections.Generic.Dictionary<string, string>
			{
				{
					"Type",
					"Reward"
				}
			});
			break;
		}
	}
}
