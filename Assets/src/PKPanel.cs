/*
 * Drives the PK (head-to-head) screen as a state machine advanced by Update: the main tab, a timed
 * fake matchmaking phase with a generated rival name and avatar, a flip animation that reveals the
 * chosen stage, the countdown into the stage scene, and the result screen that polls the rival's
 * live score. Match entry deducts a heart when hearts are consumed and refunds it if matching is
 * abandoned. GetPKID picks the stage, Main2Match starts its clip preload, and the preload
 * callbacks gate the move past Matching. Results update player statistics, queue crown and reward
 * animations, and can schedule a delayed history entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PKPanel : MonoBehaviour {
	/// <summary>
	/// Selects which branch of Update runs each frame; None makes Update do nothing, for example
	/// while a heart-deduction animation plays or after the stage scene has been requested.
	/// </summary>
	public State state;
	/// <summary>
	/// Index 0 is the local player and index 1 the rival in these paired arrays, matching how every
	/// method below addresses them.
	/// </summary>
	public Image[] playHeadMaskImage;
	public Image[] playerHeadImage;
	public Text[] playerNameText;
	public Text[] playerScoreText;
	public GameObject[] playerCrown;
	public GameObject unknowIcon;
	public GameObject searchIcon;
	public GameObject pkMode;
	public GameObject stageNameGO;
	public Image stageNameGOImage;
	public Text stageNameText;
	public GameObject mainNode;
	public GameObject gameOverPanel;
	public GameObject loserNode;
	public GameObject winNode;
	public GameObject shareBtn;
	public GameObject waitOtherPlayerNode;
	public GameObject gameOverStageGO;
	public Text gameOverStageNameText;
	public Text gameOverStageAuthorText;
	public Image gameOverStageImage;
	public GameObject rewardBtnGO;
	public Text rewardBtnDiamondText;
	public GameObject otherPlayerNameUnknow;
	public AnimationCurve crownAnimCurve;
	public GameObject matchRoot;
	public Text matchState;
	public PKHistoryPanel historyPanel;
	public GameObject red;

	[Header("Assets")]
	public Sprite[] headUnkownMaskSprites;
	public Sprite[] headFindMaskSprites;
	public Sprite headMaskVIPSprite;

	/// <summary>
	/// Stage picked by the previous GetPKID call; it is excluded next time when another stage is
	/// available, so the same stage is not drawn twice in a row.
	/// </summary>
	private int lastPKID = -1;
	private float turnTime=1;    //保证整个流程的用时，不受其他加载的干扰
	/// <summary>
	/// Filled once from the stage list minus the blacklist, then reused by later GetPKID calls.
	/// </summary>
	private List<int> pkStageList = new List<int>();
	private int otherPlayerScore;
	private int playerScore;
	/// <summary>
	/// Stage chosen for the current match; Main2Match sets it and the preload callbacks compare
	/// against it.
	/// </summary>
	private int pkStageID=999;
	public GameObject vipICON;
	/// <summary>
	/// Countdown reused by every timed state: matchmaking wait, stage flip, "ready" and "start"
	/// pauses.
	/// </summary>
	public float matchTimeCount;
	public bool currentresult;
	private bool stageClipLoadFinish;
	private bool stageClipLoadFailed;
	/// <summary>
	/// Hearts taken for the current match attempt (0 or 1), given back by Matcing2Main when
	/// matching fails.
	/// </summary>
	private int useHeartNum;
	/// <summary>
	/// When set, the next Close call only clears it and leaves the panel showing; Main2Match sets
	/// it.
	/// </summary>
	private bool dontClose;
	/// <summary>
	/// Only the first back press goes to the wait-player message; nothing here sets it back to
	/// true.
	/// </summary>
	private bool pkPanelClickBack = true;
	/// <summary>
	/// Shown when the local player has finished before the rival; Update then polls the rival's
	/// score in GameOverWait until a result can be decided.
	/// </summary>
	public void ShowPanel_GameOverWaitOtherPlayers(int playerScore,int otherPlayerScore) {
		this.playerScore = playerScore;
		this.otherPlayerScore = otherPlayerScore;
		state = State.GameOverWait;
		gameOverPanel.SetActive(true);
		loserNode.SetActive(false);
		winNode.SetActive(false);
		gameOverStageGO.SetActive(false);
		waitOtherPlayerNode.SetActive(true);
		shareBtn.SetActive(false);
		rewardBtnGO.SetActive(false);
		playerScoreText[0].gameObject.SetActive(true);
		playerScoreText[0].text = playerScore.ToString();
		playerScoreText[1].gameObject.SetActive(true);
		playerScoreText[1].text = otherPlayerScore.ToString();
		foreach (var item in playerCrown) {
			item.SetActive(false);
		}
		gameObject.SetActive(true);
	}
	/// <summary>
	/// Records the outcome in player data (win streak and consecutive losses reset each other),
	/// shows the win or lose node, and queues the crown animation on the winner's slot followed by
	/// a one second delay. A win adds another half second of queue delay, plays flowers and sends
	/// 80 diamonds flying from the local crown to the item panel.
	/// </summary>
	public void ShowPKResult(bool win) {
		currentresult = win;
		Facade.Instance.playerData.PK_Times++;
		if (win) {
			Facade.Instance.playerData.PK_Win++;
			Facade.Instance.playerData.PK_WinStreak++;
			Facade.Instance.playerData.PK_Lose = 0;
			Facade.Instance.PlaySound("HigherScore", false);
		} else {
			Facade.Instance.playerData.PK_WinStreak = 0;
			Facade.Instance.playerData.PK_Lose++;
			Facade.Instance.PlaySound("Failed", false);
		}

		Facade.Instance.ShowPlayerItemPanel();

		state=State.GameOver;
		playerCrown[0].SetActive(false);
		playerCrown[1].SetActive(false);
		winNode.SetActive(win);
		loserNode.SetActive(!win);
		waitOtherPlayerNode.SetActive(false);
		shareBtn.SetActive(true);
		gameOverStageGO.SetActive(true);
		var s = Facade.Instance.GetStageByID(pkStageID);
		// If the image is missing, a load is requested but the default sprite is used this time.
		if (s.stageimage == null) {
			Facade.Instance.TryLoadStageImage(pkStageID);
		}
		gameOverStageAuthorText.text = s.author;
		gameOverStageNameText.text = s.stageName;;
		gameOverStageImage.sprite = s.stageimage == null? StageButtonUI.defaultStageSprite : s.stageimage;
		var crownAnimTarget = playerCrown[win ? 0 : 1].transform;
		Facade.Instance.actionQueue.PushAction((_) => {
			crownAnimTarget.gameObject.SetActive(true);
			crownAnimTarget.GetComponent<Animator>().Play("PKCrownAnim",0,0.1f);
			return true;
		});
		Facade.Instance.actionQueue.PushAction(new DelayAction(1).Update);
		if (win) {
			Facade.Instance.actionQueue.PushAction(new DelayAction(0.5f).Update);
			Facade.Instance.PlayFlower();
			Facade.Instance.OnDidGive_FreeDiamonds(playerCrown[0].transform, Facade.Instance.PlayerItemPanelDiamondImageTransf, 80);
			rewardBtnGO.SetActive(true);
			rewardBtnGO.GetComponent<Button>().interactable = true;
		}
		PushEventButton.PushEvent(PushEventButton.PushEventType.show_pkend.ToString(),new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo}, 
			{ "result", win ? "1" : "0"},
			{ "sid", Facade.Instance.NowStageID.ToString()},
		});
		PushEventButton.PushEvent(PushEventButton.PushEventType.Show_207.ToString(), new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo}, 
			{ "sid", Facade.Instance.NowStageID.ToString()},
		});
	}
	/// <summary>
	/// Disabling the button first stops a second press from requesting another ad; the start and
	/// target transforms tell the ad reward where its diamonds fly.
	/// </summary>
	public void OnClickRewardBtnGO() {
		rewardBtnGO.GetComponent<Button>().interactable = false;
		
		AdsEvent.m_DiamondStartTransf = rewardBtnGO.transform;
		AdsEvent.m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
		EventHandler.ExecuteEvent("ShowRewardAD", "pk_triple", PushEventButton.AdButton.pk_triple,"");
		PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkend_triple.ToString(),new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo }
		});
	}
	public void OnClickShare() {
		var url = "https://game.example";

		PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkend_share.ToString(),new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo}
		});

		// A loss shares a challenge message, a win a victory message; the final flag passed
		// differs with the result.
		if (!currentresult) {
			Facade.Instance.DoNativeShare("点点节奏", "挑战一下？点点节奏 - 魔性音乐！根本停不下来！" + url, false);
		} else {
			Facade.Instance.DoNativeShare("点点节奏", "又击败一个对手！接受挑战吗！点点节奏!" + url, true);
		}
	}

	/// <summary>
	/// Resets the screen to the pre-match layout: rival slot hidden behind the unknown mask, local
	/// name yellow for VIP, white otherwise.
	/// </summary>
	public void ShowPanel_Main(bool vip,Sprite playerHeadSprite,string playerName,bool playAgain) {
		state = State.Main;
		PushEventButton.PushEvent(PushEventButton.PushEventType.show_pktab.ToString(),new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo}
		});
		vipICON.SetActive(vip);
		// A pending red dot means a history record arrived while the panel was away; opening the
		// tab normally clears it and shows the history, but a rematch (playAgain) leaves it.
		if (red.activeSelf && !playAgain) {
			red.SetActive(false);
			historyPanel.Show();
		}
		playHeadMaskImage[0].sprite = vip ? Facade.Instance.GetSprite("spr_pk_vip_mask") : Facade.Instance.GetSprite("spr_pk_p1_mask");
		playerNameText[1].gameObject.SetActive(false);
		playerHeadImage[1].gameObject.SetActive(false);
		pkMode.transform.eulerAngles = Vector3.zero;
		pkMode.SetActive(true);
		gameObject.SetActive(true);
		unknowIcon.SetActive(true);
		if (playerHeadSprite != null) {
			playerHeadImage[0].sprite = playerHeadSprite;
		}
		playHeadMaskImage[1].sprite = headUnkownMaskSprites[1];
		playerNameText[0].text = playerName;
		playerNameText[0].color = vip ? Color.yellow : Color.white;
		mainNode.SetActive(true);
	}

	/// <summary>
	/// Refuses offline, counts the match attempt and picks the stage before analytics so the stage
	/// id can be reported.
	/// </summary>
	public void OnMainClickMatch() {	//点击匹配
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Facade.Instance.ShowMessageIconToastPanel(SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later."),
				Facade.Instance.GetSprite("spr_no_network"), 5);
			return;
		}
		useHeartNum = 0;
		Facade.Instance.playerData.MatchTimes++;
		int tmpPKID = GetPKID();
		PushEventButton.PushEvent(PushEventButton.PushEventType.click_pktab_match.ToString(),new Dictionary<string, string>(){
			{ "u", Facade.Instance.GetUserInfo},
			{ "count", Facade.Instance.playerData.MatchTimes.ToString()}
		});
		PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString(), new Dictionary<string, string>(){
			{ "sid", tmpPKID.ToString()}, 
			{ "p", "pk"},
			{ "u", Facade.Instance.GetUserInfo},
		});
		//天梯
		if (tmpPKID <= 211&& tmpPKID>=201) {
			PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString()+"_"+tmpPKID, null);
		}

		// Play is allowed with at least one heart or when hearts are not being consumed; only the
		// consuming case deducts a heart, blocks input and waits for the deduction animation
		// before matching.
		if (Facade.Instance.playerData.Energy >= 1 || Facade.Instance.HeartIsExpiration == false) {//确保可以PK
			if (Facade.Instance.HeartIsExpiration) {//如果对战消耗心
				Facade.Instance.ShowBlockUIRaycastPanel();
				Facade.Instance.EnergyUP(-1);
				useHeartNum=1;
				state = State.None;
				Facade.Instance.actionQueue.PushNode(
					Facade.Instance.uiManager.GetEnergyDeductNode(true,() => {
						Main2Match(tmpPKID);
						Facade.Instance.DisableBlockUIRaycastPanel();
					})
				);
			}else {
				Main2Match(tmpPKID);
			}
		} else {
			Facade.Instance.ShowBuyEnergyPanel();
		}
	}
	/// <summary>
	/// Builds the candidate pool on first use: all stage IDs minus the comma-separated blacklist,
	/// removing only the first matching entry per listed ID and skipping entries that are not
	/// integers. Each call then keeps non-negative, ready stages and picks one at random.
	/// </summary>
	private int GetPKID() {							//2017-09-20 增加自动变换关卡功能
		if(pkStageList.Count==0){
			string[] removelIdArr = Facade.Instance.playerData.PK_BlackList.Split(new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries);
			int tmpInt = 0;
			pkStageList = Facade.Instance.GetStageIDList();
			for (int i = 0; i != removelIdArr.Length; i++) {
				if (int.TryParse(removelIdArr[i],out tmpInt)) {
					for (int j = 0; j < pkStageList.Count; j++) {
						if (pkStageList[j] == tmpInt) {
							pkStageList.RemoveAt(j);
							break;
						}
					}	
				}
			}
		}
		List<int> stageIDList = new List<int>();
		foreach (var item in pkStageList) {
			if (item >= 0 && Facade.Instance.StageIsReady(item)) {
				stageIDList.Add(item);
			}
		}
		if (stageIDList.Contains(lastPKID)) {
			if (stageIDList.Count > 1) {
				stageIDList.Remove(lastPKID);
			}
		}
		// Random.Range with integers excludes the upper bound, so any index from 0 to Count-1 can
		// be picked.
		lastPKID = stageIDList[UnityEngine.Random.Range(0, stageIDList.Count)];
		// Clears the ink-wash colour scheme when the picked stage is not flagged chinesestyle.
		if (!Facade.Instance.GetStageByID(lastPKID).chinesestyle) {
			Facade.Instance.CancelShuimoColor();
		}
		return lastPKID;
	}
	/// <summary>
	/// Starts the fake matchmaking: a wait of 3 or 4 whole seconds (integer Range excludes 5) while
	/// the stage clips preload.
	/// </summary>
	public void Main2Match(int pkID) {
		Facade.Instance.stageSceneLoaded = false;
		matchTimeCount = UnityEngine.Random.Range(3, 5);
		state = State.Matching;
		searchIcon.SetActive(true);
		unknowIcon.SetActive(false);
		mainNode.SetActive(false);
		matchRoot.SetActive(true);
		matchState.text = SimpleLocalization.Instance.GetTextFixArabic("matching");
		stageClipLoadFinish = false;
		stageClipLoadFailed = false;
		pkStageID = pkID;
		// Captures the id so a callback from an earlier preload cannot mark a newer match as
		// loaded or failed.
		int tmpID = pkStageID;			//保证关卡载入一致
		Facade.Instance.PreLoadClip4PKMode(pkStageID,(()=>{ 
			if (tmpID == pkStageID) {// 如果载入的关卡跟PK的关卡一致，那么允许进入游戏
				stageClipLoadFinish = true;
			}
		}),(tip => {
			if (tmpID == pkStageID) {
				stageClipLoadFailed = true;
			}
		})); // 预加载需要PK的关卡资源
		dontClose = true;
		Facade.Instance.PK_Main2Match();
		otherPlayerNameUnknow.SetActive(true);
	}
	/// <summary>
	/// Abandons matching after a preload failure or loss of network, returns the heart taken for
	/// this attempt and shows the network toast.
	/// </summary>
	private void Matcing2Main() {
		state = State.Main;
		searchIcon.SetActive(false);
		unknowIcon.SetActive(true);
		mainNode.SetActive(true);
		matchRoot.SetActive(false);
		stageClipLoadFinish = false;
		stageClipLoadFailed = false;
		otherPlayerNameUnknow.SetActive(false);
		Facade.Instance.PK_Match2Main();
		Facade.Instance.EnergyUP(useHeartNum);
		Facade.Instance.ShowMessageIconToastPanel(SimpleLocalization.Instance.GetTextFixArabic("Net-connection\u00A0failed,\u00A0please\u00A0try\u00A0later."),
				Facade.Instance.GetSprite("spr_no_network"), 5);
	}
	/// <summary>
	/// Matching waits for both the timer and a finished preload; RandomStage runs a one-turn flip;
	/// MatchSuccess and MatchGO each hold for one second before EnterGame.
	/// </summary>
	void Update() {
		if (state == State.Matching) {//进入了match状态
			matchTimeCount -= Time.deltaTime;
			if (stageClipLoadFailed || Application.internetReachability == NetworkReachability.NotReachable) {
				Matcing2Main();
			} else {//匹配到了
				if (matchTimeCount < 0 && !stageClipLoadFailed && stageClipLoadFinish) {//如果匹配成功了
					state = State.RandomStage;
					matchTimeCount = turnTime;
					// Yields names from U100100 to U199998; the loop rerolls if it equals the
					// local player's name.
					string name = "U" + (100000 + UnityEngine.Random.Range(100, 99999));
					while (name == Facade.Instance.playerData.PlayerName) {		//处于多人模式中，避免随机出自己的名字
						name = "U" + (100000 + UnityEngine.Random.Range(100, 99999));
					}
					PKData.p2Name = name;
					PKData.p2Image = Facade.Instance.RandomPlayerImage();
					playerHeadImage[1].gameObject.SetActive(true);
					playerNameText[1].text = PKData.p2Name;
					playerNameText[1].gameObject.SetActive(true);
					otherPlayerNameUnknow.gameObject.SetActive(false);
					searchIcon.SetActive(false);
					playHeadMaskImage[1].sprite = headFindMaskSprites[1];
					playerHeadImage[1].sprite = PKData.p2Image;
				}
			}
		}else if (state == State.RandomStage) {
			matchTimeCount -= Time.deltaTime;
			// With turnTime 1, the first half turns the PK badge from 0 to 90 degrees (at 0.75
			// left: 45), the second half turns the stage card from 90 to 180 (at 0.25 left: 135).
			if (matchTimeCount < turnTime * 0.5f) {
				pkMode.SetActive(false);
				stageNameGO.SetActive(true);
				var stage = Facade.Instance.GetStageByID(pkStageID);
				stageNameText.text = stage.stageName;
				stageNameGOImage.sprite = stage.stageimage == null ? StageButtonUI.defaultStageSprite : stage.stageimage;
				stageNameGO.transform.eulerAngles = new Vector3(0, Mathf.Lerp(90f,180f,1-matchTimeCount/(0.5f*turnTime)),0);
			} else {
				pkMode.transform.eulerAngles = new Vector3(0, Mathf.Lerp(0f, 90f,1 - (matchTimeCount/turnTime-0.5f)*2), 0);
			}
			if (matchTimeCount < 0) {
				state = State.MatchSuccess;
				OnMatchSuccess();
				// Snaps the card to its final angle, since the last frame's lerp can stop short.
				stageNameGO.transform.eulerAngles = new Vector3(0, 180, 0);
			}
		}else if (state == State.MatchSuccess) {
			matchTimeCount -= Time.deltaTime;
			if (matchTimeCount < 0) {
				state = State.MatchGO;
				matchState.text = SimpleLocalization.Instance.GetTextFixArabic("pk_start");
				matchTimeCount = 1;
			}
		}else if (state == State.MatchGO) {
			matchTimeCount -= Time.deltaTime;
			if (matchTimeCount < 0) {
				EnterGame();
			}
		}else if (state == State.GameOverWait) {//匹配成功之后，会进入游戏，直接跳过这里
			// Checks the network only every 20th frame and skips the score poll on that frame when
			// offline.
			if (Time.frameCount % 20 == 0 && Application.internetReachability == NetworkReachability.NotReachable){
				Facade.Instance.ShowPKNetErrorPanel();
				return;
			}
			if (otherPlayerScore != StageManager.rival.score) {
				otherPlayerScore = StageManager.rival.score;
				playerScoreText[1].text = otherPlayerScore.ToString();
				// The rival has passed the local score, so the result is decided early; the
				// comparison here is false, giving a loss.
				if (otherPlayerScore > playerScore) {
					ShowPKResult(playerScore >= otherPlayerScore);
					return;
				}
			}
			// Once the rival ends, a tie counts as a win for the local player.
			if (StageManager.rival.death || StageManager.rival.finish) {
				ShowPKResult(playerScore >= otherPlayerScore);
			}
		}else if (state == State.GameOver) {
			// After the result, the rival's displayed score keeps updating while it is still
			// playing.
			if (otherPlayerScore != StageManager.rival.score) {
				otherPlayerScore = StageManager.rival.score;
				playerScoreText[1].text = otherPlayerScore.ToString();
			}
		}
	}

	/// <summary>
	/// Stages with the mix flag load with the video load type; state None stops Update from
	/// re-entering.
	/// </summary>
	public void EnterGame() {
		Close();
		Facade.Instance.Menu2StageScene(pkStageID,"PK",
			Facade.Instance.GetStageByID(pkStageID).mix?StageLoadWithText.LoadType.normalVideo:StageLoadWithText.LoadType.normal,
			GameMode.Normal,false,true);
		state = State.None;
	}

	public void OnMatchSuccess() {
		matchState.text = SimpleLocalization.Instance.GetTextFixArabic("ready");
		matchTimeCount = 1;
	}

	/// <summary>
	/// Leaving only works from the result states; it records history, destroys the rival and
	/// returns to the menu scene.
	/// </summary>
	public void OnClickBackBtn() {
		if (pkPanelClickBack) {
			pkPanelClickBack = false;
			Facade.Instance.uiManager.pkMessagePanel.ShowWaitPlayer();
			return;
		}
		if (state == State.GameOver || state == State.GameOverWait) {
			PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkend_back.ToString(),new Dictionary<string, string>(){
				{ "u", Facade.Instance.GetUserInfo}
			});
			CreateHistory();
			Close();
			Facade.Instance.actionQueue.PushTime(10000);
			Destroy(StageManager.rival.gameObject);
			Facade.Instance.Stage2MenuScene();
		}
	}
	

	/// <summary>
	/// Applies only when leaving before the rival has finished: the rival is run to completion at
	/// once, and after a random 15 to 29 seconds the record is added to history if online. The
	/// timer object survives the scene change; the record is shown directly if the panel is open on
	/// Main, otherwise the red dot is lit.
	/// </summary>
	private void CreateHistory() {
		if (state == State.GameOverWait) {
			if (!StageManager.rival.finish && !StageManager.rival.death) {
				StageManager.rival.UpdateUntilFinish();
				PKHistoryPanel.ResultData pkData = new PKHistoryPanel.ResultData() {
					p2Head = PKData.p2Image,
					p1Score = playerScore,
					p2Score = StageManager.rival.score,
					p2Name = playerNameText[1].text
				};
				
				var timer = new GameObject("PKHisTimer").AddComponent<MonoTimer>();
				DontDestroyOnLoad(timer.gameObject);
				timer.Play(DateTime.Now, TimeSpan.FromSeconds(UnityEngine.Random.Range(15, 30)));
				timer.onFinish += (finalTime) => {
					if (Application.internetReachability != NetworkReachability.NotReachable) {
						historyPanel.resultDataList.Add(pkData);
						if (gameObject.activeSelf && state==State.Main) {
							historyPanel.Show();
						} else {
							red.SetActive(true);
						}
					}

					Destroy(timer.gameObject);
				};
			}
		}
	}

	/// <summary>
	/// Handles rematch from the result screen and from the history panel, with the same heart rules
	/// as OnMainClickMatch.
	/// </summary>
	public void MatchAgain() {
		useHeartNum = 0;
		if (state == State.GameOver || state== State.GameOverWait) {
			Facade.Instance.playerData.MatchTimes++;
			int tmpPKID = GetPKID();
			PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkend_rematch.ToString(),new Dictionary<string, string>(){
				{ "u", Facade.Instance.GetUserInfo},
				{ "count", Facade.Instance.playerData.MatchTimes.ToString()}
			});
			PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString(), new Dictionary<string, string>(){
				{ "sid", tmpPKID.ToString()}, 
				{ "p", "pk"},
				{ "u", Facade.Instance.GetUserInfo},
			});
			//天梯
			if (tmpPKID <= 211 && tmpPKID >= 201) {
				PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + tmpPKID, null);
			}
			if (Facade.Instance.playerData.Energy >= 1 || Facade.Instance.HeartIsExpiration == false) {
				if (Facade.Instance.HeartIsExpiration){//如果对战消耗心
					Facade.Instance.ShowBlockUIRaycastPanel();
					Facade.Instance.EnergyUP(-1);
					useHeartNum=1;
					// History is recorded before the state is cleared, because CreateHistory only
					// acts in GameOverWait.
					CreateHistory();
					state = State.None;
					Facade.Instance.actionQueue.PushNode(
						Facade.Instance.uiManager.GetEnergyDeductNode(true, () => {
							Facade.Instance.ActiveFirebaseGO();
							Close();
							ShowPanel_Main(Facade.Instance.playerData.VIP == 1,Facade.Instance.GetPlayerImage(),Facade.Instance.playerData.PlayerName,true);
							Main2Match(tmpPKID);
							// Clears the flag Main2Match just set, so the next Close hides the
							// panel normally.
							dontClose = false;
							Facade.Instance.DisableBlockUIRaycastPanel();
						})
					);
				}else {
					CreateHistory();
					Facade.Instance.ActiveFirebaseGO();
					Close();
					ShowPanel_Main(Facade.Instance.playerData.VIP == 1, Facade.Instance.GetPlayerImage(), Facade.Instance.playerData.PlayerName, true);
					Main2Match(tmpPKID);
					dontClose = false;
					Facade.Instance.DisableBlockUIRaycastPanel();
				}
			} else {
				Facade.Instance.ShowBuyEnergyPanel();
			}
			
		}else if (historyPanel.gameObject.activeSelf) {
			int tmpPKID = GetPKID();
			PushEventButton.PushEvent(PushEventButton.PushEventType.click_pkend_rematch.ToString(),new Dictionary<string, string>(){
				{ "u", Facade.Instance.GetUserInfo},
				{ "count", Facade.Instance.playerData.MatchTimes.ToString()}
			});
			PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString(), new Dictionary<string, string>(){
				{ "sid", tmpPKID.ToString()}, 
				{ "p", "pk"},
				{ "u", Facade.Instance.GetUserInfo},
			});
			//天梯
			if (tmpPKID <= 211 && tmpPKID >= 201) {
				PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + tmpPKID, null);
			}
			if (Facade.Instance.playerData.Energy >= 1 || Facade.Instance.HeartIsExpiration == false) {
				if (Facade.Instance.HeartIsExpiration) {//如果对战消耗心
					Facade.Instance.ShowBlockUIRaycastPanel();
					Facade.Instance.EnergyUP(-1);
					useHeartNum=1;
					state = State.None;
					Facade.Instance.actionQueue.PushNode(
						Facade.Instance.uiManager.GetEnergyDeductNode(true, () => {
							historyPanel.Close();
							Facade.Instance.ActiveFirebaseGO();
							Main2Match(tmpPKID);
							Facade.Instance.DisableBlockUIRaycastPanel();
						})
					);
				} else {
					historyPanel.Close();
					Facade.Instance.ActiveFirebaseGO();
					Main2Match(tmpPKID);
					Facade.Instance.DisableBlockUIRaycastPanel();
				}
			} else {
				Facade.Instance.ShowBuyEnergyPanel();
			}
		}
	}

	/// <summary>
	/// Hides the panel and all its sub-nodes unless dontClose is set, in which case only the flag
	/// is consumed.
	/// </summary>
	public void Close() {
		if (dontClose) {
			dontClose = false;
			return;
		}
		gameObject.SetActive(false);
		stageNameGO.SetActive(false);
		pkMode.SetActive(false);
		gameOverPanel.SetActive(false);
		loserNode.SetActive(false);
		winNode.SetActive(false);
		unknowIcon.SetActive(false);
		searchIcon.SetActive(false);
		foreach (var item in playerScoreText) {
			item.gameObject.SetActive(false);
		}
		foreach (var item in playerCrown) {
			item.SetActive(false);
		}
		mainNode.SetActive(false);
		otherPlayerNameUnknow.SetActive(false);
		matchRoot.SetActive(false);
	}


	/// <summary>
	/// Typical order: Main, Matching, RandomStage, MatchSuccess, MatchGO, then GameOverWait and
	/// GameOver after the stage.
	/// </summary>
	public enum State {//Matcing turn to GameOverWait by auto
		Main,
		Matching,
		MatchSuccess,
		RandomStage,
		MatchGO,
		GameOverWait,
		GameOver,
		None,
	}
}
