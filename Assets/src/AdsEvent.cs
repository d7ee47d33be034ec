/*
 * Button-facing methods pair each ShowReward_ request with an OnDidGiven_ or OnAbandon_ handler. A
 * request stores its context in static fields: fly-in start and target transforms, stage or skin
 * id, or the lottery flag. It then raises "ShowRewardAD" with a placement id plus this instance's
 * adButton and addStr2Button. The handlers read those same statics, so a request must come before
 * its handler, and a later request overwrites the stored context. Because the statics are shared
 * by every instance, any AdsEvent can serve as the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsEvent : MonoBehaviour
{
	/// <summary>
	/// Minus one means no stage is pending. ShowReward_StageMenuPanel_UnlcokStage sets it.
	/// </summary>
	public static int unlockStageID = -1;

	/// <summary>
	/// Read by OnDidGiven_StageMenuPanel_FreePlay for its analytics and play call. It is never
	/// assigned in this class.
	/// </summary>
	public static int freePlayID = -1;

	/// <summary>
	/// Selects Rec_TryPlay instead of TryPlay as the free-play analytics event.
	/// </summary>
	public static bool tryPlayRec = false;

	public static Transform m_DiamondStartTransf;

	public static Transform m_DiamondTargetTransf;

	public string addStr2Button = "";

	public PushEventButton.AdButton adButton;

	/// <summary>
	/// Invoked directly by both double-item handlers, so a subscriber must be attached before
	/// either of them runs.
	/// </summary>
	public static event Action onDidGiveOrAbandon_GameOverPanel_DoubleItem_CallBack;

	public void ShowReward_Sign_Double()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "sign_double", adButton, addStr2Button);
	}

	public void OnDidGiven_Sign_Double()
	{
		EventHandler.ExecuteEvent("OnGetSignDoubleReward");
	}

	public void ShowReward_GameOverPanel_20Diamonds(Transform transf)
	{
		m_DiamondStartTransf = transf;
		m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
		EventHandler.ExecuteEvent("ShowRewardAD", "r0", adButton, addStr2Button);
	}

	public void OnDidGiven_GameOverPanel_20Diamonds()
	{
		Facade.Instance.OnDidGive_FreeDiamonds(m_DiamondStartTransf, m_DiamondTargetTransf, 20);
	}

	public void PushDiamondStartTransf(Transform start)
	{
		m_DiamondStartTransf = start;
	}

	public void PushDiamondTargetTransf(Transform t)
	{
		m_DiamondTargetTransf = t;
	}

	public void ShowReward_FreeDiamonds()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "r_free_diamonds", adButton, addStr2Button);
	}

	public void ShowReward_FreeDiamonds(Transform diamondStartTransf)
	{
		m_DiamondStartTransf = diamondStartTransf;
		m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
		EventHandler.ExecuteEvent("ShowRewardAD", "r_free_diamonds", adButton, addStr2Button);
	}

	public void DiamondsUP(int count)
	{
		Facade.Instance.DiamondUP(count);
	}

	public void OnDidGive_FreeDiamonds(int count)
	{
		// Falls back to the diamond image when no target has been pushed. The start transform
		// stays whatever the last request or push stored.
		if (m_DiamondTargetTransf == null)
		{
			m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
		}
		Facade.Instance.OnDidGive_FreeDiamonds(m_DiamondStartTransf, m_DiamondTargetTransf, count);
	}

	public void OnDidGive_PKTriple()
	{
		// Grants 160 diamonds, then queues the hiding of the PK reward button on the facade's
		// action queue rather than hiding it directly.
		OnDidGive_FreeDiamonds(160);
		Facade.Instance.actionQueue.PushAction((float _) =>
		{
			Facade.Instance.uiManager.stageMenuPanel.pkPanel.rewardBtnGO.SetActive(value: false);
			return true;
		});
	}

	public void ShowReward_DailyDiamonds(Transform diamondStartTransf)
	{
		AdsEvent.m_DiamondStartTransf = diamondStartTransf;
		EventHandler.ExecuteEvent("ShowRewardAD", "r3", adButton, addStr2Button);
	}

	/// <summary>
	/// Must be assigned elsewhere before UpdateWelcomeBackPanelCount is called.
	/// </summary>
	public static WelcomeBackPanel welcomeBackPanel;

	public void UpdateWelcomeBackPanelCount()
	{
		welcomeBackPanel.OnGiven();
	}

	public static Transform m_HeartTargetTransf;

	public static Transform m_HeartStartTransf;

	public void PushHeartTargetTransf(Transform t)
	{
		m_HeartTargetTransf = t;
	}

	public void PushHeartStartTransf(Transform t)
	{
		m_HeartStartTransf = t;
	}

	public void ShowReward_FreeHearts()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "r_free_heart", adButton, addStr2Button);
	}

	public void OnDidGiven_BuyItemPanel_FreeHearts()
	{
		// Grants 10 energy, flying between the heart transforms set through the Push methods.
		Facade.Instance.OnDidGive_FreeEnergy(m_HeartStartTransf, m_HeartTargetTransf, 10);
	}

	public static Transform m_ReviveTargetTransf;

	public static Transform m_ReviveStartTransf;

	public void ShowReward_GameOverPanel_FreeRevive()
	{
		// The facade is told about the revive click before the ad is requested.
		Facade.Instance.OnClickReviveByRewardAdButton();
		EventHandler.ExecuteEvent("ShowRewardAD", "r_free_revive", adButton, addStr2Button);
	}

	public void OnDidGiven_GameOverPanel_FreeRevive()
	{
		Facade.Instance.OnReviveByRewardAdFinish();
	}

	public void OnAbandon_GameOverPanel_FreeReive()
	{
		Facade.Instance.ShowReviveByDiamondButtonAtRevivePanel();
	}

	public void ShowReward_GameOverPanel_PopBtnRevive(Transform transf)
	{
		m_ReviveStartTransf = transf;
		m_ReviveTargetTransf = Facade.Instance.PlayerItemPanelReviveImageTransf;
		EventHandler.ExecuteEvent("ShowRewardAD", "r_gameover_pop_btn_revive", adButton, addStr2Button);
	}

	public void OnDidGiven_GameOverPanel_PopBtnRevive()
	{
		// This game-over pop-up button grants 2 revives; the buy-item panel path grants 4.
		Facade.Instance.OnDidGive_FreeRevive(m_ReviveStartTransf, m_ReviveTargetTransf, 2);
	}

	public void PushReviveTargetTransf(Transform t)
	{
		m_ReviveTargetTransf = t;
	}

	public void PushReviveStartTransf(Transform t)
	{
		m_ReviveStartTransf = t;
	}

	public void ShowReward_BuyItemPanel_FreeRevive()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "r1", adButton, addStr2Button);
	}

	public void OnDidGiven_BuyItemPanel_FreeRevive()
	{
		// Uses whatever revive transforms were last pushed, since the r1 request sets none.
		Facade.Instance.OnDidGive_FreeRevive(m_ReviveStartTransf, m_ReviveTargetTransf, 4);
	}

	public void ShowReward_StageMenuPanel_UnlcokStage(int id)
	{
		unlockStageID = id;
		EventHandler.ExecuteEvent("ShowRewardAD", "r_unlock_stage", adButton, addStr2Button);
	}

	public void OnDidGiven_StageMenuPanel_UnlcokStage()
	{
	}

	public void OnDidGiven_StageMenuPanel_FreePlay()
	{
		// Logs a play event tagged with the stored stage id, then a keyed event that carries the
		// user info and stage id.
		PushEventButton.PushEvent("201_TP_" + freePlayID, "1", "504", "Play");
		string eventId = ((!tryPlayRec) ? PushEventButton.PushEventType.TryPlay.ToString() : PushEventButton.PushEventType.Rec_TryPlay.ToString());
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("u", Facade.Instance.GetUserInfo);
		dictionary.Add("sid", freePlayID.ToString());
		PushEventButton.PushEvent(eventId, dictionary);
		// The second argument is true only when at least one energy is available.
		Facade.Instance.OnMenuSceneClickPlay(freePlayID, Facade.Instance.Energy >= 1, "TP");
	}

	public void OnDidGiven_GameOverPanel_DoubleItem()
	{
		Facade.Instance.GivenDoubleItem(m_DiamondStartTransf, Facade.Instance.PlayerItemPanelDiamondImageTransf);
		AdsEvent.onDidGiveOrAbandon_GameOverPanel_DoubleItem_CallBack();
	}

	public void OnAbandon_GameOverPanel_DoubleItem()
	{
		AdsEvent.onDidGiveOrAbandon_GameOverPanel_DoubleItem_CallBack();
	}

	public static string s_freeSkinID = "";

	/// <summary>
	/// Static, so it can be called without an instance. It passes the caller's button and string
	/// rather than this object's fields.
	/// </summary>
	public static void ShowReward_SkinPanel_FreeSkin(string freeSkinID, PushEventButton.AdButton adButton, string addStr4Button)
	{
		s_freeSkinID = freeSkinID;
		EventHandler.ExecuteEvent("ShowRewardAD", "r2", adButton, addStr4Button);
	}

	public void OnDidGiven_SkinPanel_FreeSkin()
	{
		Facade.Instance.BuySkinByAd();
	}

	public static bool gameOverPanelPopupBtnLottery = false;

	public void ShowReward_LotteryPanel_FreeLottery()
	{
		// Cleared so that a lottery started from this button spins the plain way.
		gameOverPanelPopupBtnLottery = false;
		EventHandler.ExecuteEvent("ShowRewardAD", "lottery", adButton, addStr2Button);
	}

	public void onDidGiven_LotteryPanel_FreeLottery()
	{
		if (gameOverPanelPopupBtnLottery)
		{
			// The flag is reset before opening so that the next reward takes the normal path.
			gameOverPanelPopupBtnLottery = false;
			Facade.Instance.OpenLotteryAndRotate();
		}
		else
		{
			Facade.Instance.Lottery();
		}
	}

	public void ShowReward_Lottery_TripleReward()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "lottery_triplereward", adButton, addStr2Button);
	}

	public void onDidGiven_LotteryTripleRewards()
	{
		Facade.Instance.LottertyTripleReward();
	}

	public void ShowReward_AdToGift()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "GNADToGift", adButton, addStr2Button);
	}

	public void onDidGiven_GNADToGift()
	{
		Facade.Instance.OnDidGiven_GNAdToGift();
	}

	public void ShowReward_AdToVIP()
	{
		EventHandler.ExecuteEvent("ShowRewardAD", "ADToVIP", adButton, addStr2Button);
	}

	public void onDidGiven_AdToVIP()
	{
		Facade.Instance.SignVIP(0);
	}
}
