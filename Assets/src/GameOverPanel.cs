/*
 * Fills in and animates the end-of-stage result panel. Show takes the round's results and sets the
 * texts, sharing text and visible buttons. It grants stage reward diamonds, then builds animation
 * chains on the shared Facade action queue, starting from the slide-in node that PlayShowPanelAnim
 * returns. Pop-up buttons come from rules that LoadPopButtonConfig parses and that GetPopButton
 * matches against condition tokens built in Show; each rule rotates through its alternatives with
 * a persisted counter. Start wires the button listeners once, and they read m_NextStageID,
 * nowStage and bShowDoublePanel as the latest Show left them, so Show must run before those
 * buttons are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class GameOverPanel : MonoBehaviour
{
    /// <summary>
    /// Optional; Show plays its video only when this is assigned.
    /// </summary>
    [SerializeField] AdLinkVideo adLinkVideo;

    [SerializeField] Text Musicname;

    [SerializeField] Button quitButton;

    [SerializeField] Text textScore;

    [SerializeField] Text textProgress;
    [SerializeField] Text textProgressCenter;
    [SerializeField] Text textProgressLeft;
    [SerializeField] Slider progressSlider;

    [SerializeField] Text textGotDiamond;
    [SerializeField] Text bestScoreText;
    [SerializeField] GameObject newBestGameObject;

    [SerializeField] GameObject restartButtonGO;
    [SerializeField] GameObject restartButtonGO2;
    [SerializeField] GameObject nextStageButtonGO;

    [SerializeField] GameObject doubleRewardButtonGO;
    [SerializeField] GameObject tripleRewardTextGO;
    [SerializeField] GameObject doubleRewardTextGO;

    /// <summary>
    /// Indexed 0 to 2 by the crown and cup animations, which show at most three icons, so each
    /// array needs at least that many entries for three-icon results.
    /// </summary>
    [SerializeField] Image[] crownImage;
    [SerializeField] Image[] cupImage;
    [SerializeField] GameObject crownRootGO;
    [SerializeField] GameObject cupRootGO;

    [SerializeField] GameObject crownLineGO;

    /// <summary>
    /// Show hides every hint. GetRewardDiamondAfterShowRewardDimaondHint indexes them by stage from
    /// 0 to finalRewardCount - 1.
    /// </summary>
    [SerializeField] CanvasGroup[] finalRewardDiamondHint;

    [SerializeField] AnimationCurve crownAnimCurve;
    [SerializeField] AnimationCurve diamondAnimCurve;
    /// <summary>
    /// Length of each crown or cup pop, and also the stagger between icons: icon i starts after
    /// crownAnimTime * i, so with 0.3 the third icon starts at 0.6 s.
    /// </summary>
    [SerializeField] float crownAnimTime;

    [SerializeField] float rewardDimaondHintMoveTime;
    [SerializeField] float flyDiamondDisperseTime;
    /// <summary>
    /// Divides the remaining distance to give a flight time: 600 units at speed 1200 gives 0.5 s.
    /// </summary>
    [SerializeField] float flyDiamondMoveSpeed;

    [SerializeField] Canvas gameOverCanvas;
    [SerializeField] CanvasGroup canvasGroup;

    [SerializeField] NativeShareScript shareScript;
    [SerializeField] NativeShareScript popShareScript;

    [SerializeField] GameOverPanelPopupBtn[] gameOverPopButtonArray;
    [SerializeField] Gradient crownShowGradient;
    [SerializeField] AnimationCurve diamondRewardShowGradient;
    [SerializeField] AnimationCurve diamondRewardHideGradient;

    [SerializeField] PopButtonADStage popBtnADStage;

    [SerializeField] float progressMinValue = 0.1f;
    /// <summary>
    /// -1 stands for no next stage. Show sets it, OnDoubleItemCallBack refreshes it, and the
    /// next-stage click handler reads it.
    /// </summary>
    int m_NextStageID = -1;
    [SerializeField] GameObject doubleRewardHintPanel;

    [SerializeField] Button collectBtn;
    [SerializeField] Image collectImage;
    [SerializeField] Sprite normalCollectSprite;
    [SerializeField] Sprite collectSprite;

    [SerializeField] Text rewardDiamondCountText;
    [SerializeField] Text tripleDiamondCountText;
    /// <summary>
    /// Stage for the current NowStageID, captured by Show. The collect button flips its collect
    /// flag, so it is only valid after Show has run.
    /// </summary>
    Stage nowStage;

    /// <summary>
    /// One parsed rule: every token in condition must be present for the rule to match, and
    /// groupList gives one button slot per group.
    /// </summary>
    [System.Serializable]
    public class PopButtonParam
    {
        public HashSet<string> condition = new HashSet<string>();
        public List<PopButtonGroup> groupList = new List<PopButtonGroup>();
        /// <summary>
        /// The raw rule text. It is the key of the persisted show counter, so each rule rotates on
        /// its own and two identical rule texts share one counter.
        /// </summary>
        public string config = "";


        /// <summary>
        /// Reads this rule's persisted counter and stores it incremented, then takes btns[count %
        /// size] from every group. Repeated game overs therefore cycle through each group's
        /// alternatives. Example: a group of 3 buttons with a stored count of 4 yields btns[1], and
        /// the next call yields btns[2]. The result has one entry per group, and every group needs
        /// at least one button because the index is taken modulo its size.
        /// </summary>
        public List<GameOverPanelPopupBtn> GetBtn()
        {
            int count = Facade.Instance.playerData.GetEndPopBtnCount(config);
            // The increment is saved before the pick, but the pick uses the value read before the
            // increment.
            Facade.Instance.playerData.SetEndPopBtnCount(config, count + 1);



            List<GameOverPanelPopupBtn> result = new List<GameOverPanelPopupBtn>();
            foreach (PopButtonGroup group in groupList)
            {
                result.Add(group.btns[count % group.btns.Count]);
            }
            return result;
        }
    }
    /// <summary>
    /// The alternatives for one button slot; GetBtn picks exactly one of them per call.
    /// </summary>
    public class PopButtonGroup
    {
        public List<GameOverPanelPopupBtn> btns = new List<GameOverPanelPopupBtn>();
    }
    
    /// <summary>
    /// Rules kept in config order. GetPopButton returns the first rule that matches, so earlier
    /// rules take priority.
    /// </summary>
    List<PopButtonParam> popButtonParamConfig = new List<PopButtonParam>();

	[SerializeField] GameObject diyRoot;
    [SerializeField] Text diy_perfectText;
    [SerializeField] Text diy_perfectRatioText;
    [SerializeField] Text diy_best;

    [SerializeField] GameObject finalRewardsGO;

    [SerializeField] Text fianlRewardsText;

    /// <summary>
    /// Replaces all rules with those parsed from config. Rules are separated by '|' and each has
    /// the form conditions=groups. Conditions are joined by '&amp;', groups are joined by '&amp;',
    /// and the buttons within a group are joined by ','. Example: "none&amp;best=A,B&amp;C" gives
    /// conditions {none, best} and two groups, [A, B] and [C].
    /// </summary>
    public void LoadPopButtonConfig(string config)
    {
        popButtonParamConfig = new List<PopButtonParam>();
        Debug.LogWarning("[GAME_OVER_POP_BUTTON]\n" + config);
        // RemoveEmptyEntries drops empty rules left by leading, trailing or doubled '|'. Each
        // remaining rule must contain '=', because mainConfig[1] is read.
        string[] configlines = config.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string configline in configlines)
        {
            string[] mainConfig = configline.Split('=');
            PopButtonParam param = new PopButtonParam();
            // Duplicate tokens collapse in the HashSet, so repeating a condition has no effect.
            string[] conditions = mainConfig[0].Split('&');
            param.config = configline;
            param.groupList = new List<PopButtonGroup>();
            foreach (string condition in conditions)
            {
                param.condition.Add(condition);
            }
            // Only the text between the first and second '=' is used as the group list.
            string[] groups = mainConfig[1].Split('&');
            foreach (string group in groups)
            {
                string[] buttons = group.Split(',');
                PopButtonGroup groupConfig = new PopButtonGroup();
                groupConfig.btns = new List<GameOverPanelPopupBtn>();
                foreach (string buttonName in buttons)
                {
                    // Looked up by buttonName; a name with no matching serialized button adds null
                    // to the group.
                    groupConfig.btns.Add(GetPopButtonByName(buttonName));
                }
                param.groupList.Add(groupConfig);
            }
            popButtonParamConfig.Add(param);
        }

    }

    /// <summary>
    /// Checks rules in order and returns GetBtn of the first rule whose every condition token is in
    /// the given set; extra tokens in the set are ignored. Matching also advances that rule's
    /// persisted counter. Returns null when no rule matches.
    /// </summary>
    public List<GameOverPanelPopupBtn> GetPopButton(HashSet<string> condition)
    {
        for (int i = 0; i != popButtonParamConfig.Count; ++i)
        {
            bool satisfy = true;
            foreach (string p in popButtonParamConfig[i].condition)
            {
                if (!condition.Contains(p))
                {
                    satisfy = false;
                    break;
                }
            }
            if (satisfy)
            {
                return popButtonParamConfig[i].GetBtn();
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search of the serialized array by buttonName. The first match wins, and null is
    /// returned when nothing matches.
    /// </summary>
    public GameOverPanelPopupBtn GetPopButtonByName(string buttonName)
    {
        foreach (GameOverPanelPopupBtn btn in gameOverPopButtonArray)
        {
            if (btn.buttonName == buttonName)
            {
                return btn;
            }
        }
        return null;
    }
    /// <summary>
    /// Game-over entry point. It sets the collect/restart toggle, texts and the share message,
    /// grants reward diamonds at once, and picks the double-reward, next-stage or restart button.
    /// It then chains animations after the panel slide-in: progress and score count-up, crowns or
    /// cups, and the pop-up buttons. rewardDiamond holds indices into StageManager.rewardDiamond,
    /// while rewardDiamonds is a plain amount added to diamond for the displayed total.
    /// </summary>
    public void Show(int oldPerfectCounr, int beatCount, int perfectCount, int topPerfectCount, int roundCount, string MusicName, int cupNum,int crownNum, int diamond, List<int> rewardDiamond, int score, int topScore, float progress,int stageDiamondCount, bool showDoubleRewardButton,bool playFlower,int rewardDiamonds,int finalRewardCount)
    {
        if (adLinkVideo != null)
        {
            adLinkVideo.ShowVideo();
        }


        nowStage = Facade.Instance.GetStageByID(Facade.Instance.NowStageID);
        // When no round was completed and the double reward is offered, the second restart button
        // takes the place of the collect icon.
        if (showDoubleRewardButton && roundCount < 1)
        {
            collectImage.gameObject.SetActive(false);
            restartButtonGO2.SetActive(true);
        }
        else
        {
            // The icon mirrors the stage's current collect flag, which the collect button later
            // toggles.
            collectImage.sprite = nowStage.collect ? collectSprite : normalCollectSprite;
            collectImage.gameObject.SetActive(true);
            restartButtonGO2.SetActive(false);
        }

        finalRewardsGO.SetActive(false);
        // The displayed total is rewardDiamonds + diamond. This is the same base amount that is
        // offered for doubling further down.
        fianlRewardsText.text = "x " + (rewardDiamonds+diamond).ToString();
        diyRoot.SetActive(false);
        doubleRewardHintPanel.SetActive(false);
        // tail is the slide-in node. The progress count-up and the crown or cup nodes are attached
        // to it with Attacth2SelfNextNode.
        ActionQueue.Node tail = PlayShowPanelAnim();
        Musicname.text = MusicName;
        // Strictly greater, so equalling the best score does not count as a new best.
        bool newBest = score > topScore;
        string shareText = newBest ?
            string.Format(SimpleLocalization.Instance.GetText("New High Score:{0}!! Can you Beat me like a Master of Rhythm?"), score) :
            SimpleLocalization.Instance.GetText("Amazing Game!! Let's play together!!");

        shareScript.shareText = shareText;
        popShareScript.shareText = shareText;
        newBestGameObject.SetActive(false);
        bestScoreText.gameObject.SetActive(true);

        // Thai uses font channel 3 and every other language uses channel 0, taking entry 0 of the
        // channel in both cases.
        if (Facade.Instance.playerData.Language == SystemLanguage.Thai.ToString())
        {
            bestScoreText.font = SimpleLocalization.Instance.fontChannelList[3].fontInfoList[0].font;
        }
        else
        {
            bestScoreText.font = SimpleLocalization.Instance.fontChannelList[0].fontInfoList[0].font;
        }
        bestScoreText.text = SimpleLocalization.Instance.GetTextFixArabic("Best") + " " + topScore;

        float targetProgress = progress;
        // The count-up lasts twice the progress value in seconds: progress 0.75 animates over 1.5
        // s.
        float progressTime = targetProgress * 2;
        progressSlider.value = 0;
        textScore.text = "0";
        textProgressLeft.text = "0%";

        float timeCount4ProgressSlider = 0f;
        textProgressCenter.gameObject.SetActive(false);
        textProgress.gameObject.SetActive(false);
        textProgressLeft.gameObject.SetActive(true);
        // XO clips hide the score and best texts; the perfect-count panel is shown in their place
        // once the count-up ends.
        if (Facade.Instance.ClipType == ClipType.XO)
        {
            bestScoreText.gameObject.SetActive(false);
            newBestGameObject.SetActive(false);
            textScore.gameObject.SetActive(false);
        }
        else
        {
            textScore.gameObject.SetActive(true);
            if (newBest)
            {
                bestScoreText.gameObject.SetActive(false);
                newBestGameObject.SetActive(true);
            }
            else
            {
                bestScoreText.gameObject.SetActive(true);
                newBestGameObject.SetActive(false);
            }
        }



        // The animated slider and count-up run only in Normal mode. Other modes hide the slider
        // and show the final score immediately.
        if (StageManager.gameMode == GameMode.Normal)
        {
            if (Facade.Instance.ClipType == ClipType.XO)
            {
                progressSlider.transform.localPosition = new Vector3(0, 464.86f, 0);
            }
            else
            {
                progressSlider.transform.localPosition = new Vector3(0, 264.0499f, 0);
            }
            if (!progressSlider.gameObject.activeSelf)
            {
                progressSlider.gameObject.SetActive(true);
            }
            // Per-frame action. It adds dt to its own timer, lerps the slider and score from 0
            // toward their targets, and returns true once the timer passes progressTime.
            tail.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(


                delegate (float dt)
                {

                    timeCount4ProgressSlider += dt;

                    // tempT is the elapsed fraction clamped to 1. Example: 0.5 s into a 1.5 s run
                    // gives 0.333, so a target of 0.75 shows a slider value of 0.25, which reads
                    // 25%.
                    float tempT = timeCount4ProgressSlider / progressTime;
                    if (tempT > 1) { tempT = 1; }

                    float slider_value = Mathf.Lerp(0, targetProgress, tempT);
                    progressSlider.value = slider_value;

                    // Label choice: the centre label is used above 0.56, but only when the target
                    // also exceeds 0.56. The left label is used below 0.15, and the moving label
                    // is used otherwise. Example: with a target of 0.4 and a value of 0.3,
                    // textProgress shows 30%.
                    if (slider_value > 0.56 && targetProgress > 0.56)
                    {
                        // The activeSelf checks make each label swap happen once rather than on
                        // every frame.
                        if (!textProgressCenter.gameObject.activeSelf)
                        {
                            textProgressCenter.gameObject.SetActive(true);
                            textProgress.gameObject.SetActive(false);
                        }
                        // The cast truncates, so a value of 0.999 shows 99%.
                        textProgressCenter.text = ((int)(slider_value * 100)).ToString() + "%";
                    }
                    else if (slider_value < 0.15)
                    {
                        textProgressLeft.text = ((int)(slider_value * 100)).ToString() + "%";
                    }
                    else
                    {
                        if (textProgressLeft.gameObject.activeSelf)
                        {
                            textProgress.gameObject.SetActive(true);
                            textProgressLeft.gameObject.SetActive(false);
                        }
                        textProgress.text = ((int)(slider_value * 100)).ToString() + "%";
                    }
                    // The score counts up in step with the slider: a score of 1000 at tempT 0.333
                    // shows 333.
                    textScore.text = ((int)(score * tempT)).ToString();

                    // This uses the same timer test as the return value below, so it runs on the
                    // frame that ends the action.
                    if (newBest && timeCount4ProgressSlider > progressTime && Facade.Instance.ClipType != ClipType.XO)
                    {                        
                        newBestGameObject.SetActive(true);
                        Facade.Instance.PlaySound("HigherScore2", false);
                    }
                    //perfect 统计
                    if(Facade.Instance.ClipType== ClipType.XO)
                    {
                        // Ratio and best are truncated percentages of beatCount: 45 perfects out
                        // of 60 beats shows 75%.
                        if(timeCount4ProgressSlider > progressTime)
                        {
                            diyRoot.SetActive(true);
                            diy_perfectRatioText.text = (int)((float)perfectCount / (float)beatCount*100)+"%";
                            diy_perfectText.text = perfectCount.ToString() + "/" + beatCount.ToString();
                            diy_best.text = (int)((float)topPerfectCount / (float)beatCount*100)+ "%";
                            // The sound and flower effect play only when this run beats the
                            // previous perfect count passed in as oldPerfectCounr.
                            if (perfectCount > oldPerfectCounr)
                            {
                                Facade.Instance.PlaySound("HigherScore2", false);
                                Facade.Instance.PlayFlower();
                            }
                        }
                    }

                    return timeCount4ProgressSlider > progressTime;
                }));
        }
        else
        {
            progressSlider.gameObject.SetActive(false);
            // Without the count-up, the final score is written directly.
            textScore.text = score.ToString();
            if (progressSlider.gameObject.activeSelf)
            {
                progressSlider.gameObject.SetActive(false);
            }
        }
        // Shows diamonds collected out of the stage total, for example 3/5.
        textGotDiamond.text = diamond + "/" + stageDiamondCount;




        // Game clips show cups when any were earned and crowns otherwise; other clip types show
        // neither row.
        if (Facade.Instance.ClipType == ClipType.Game)
        {
            if (cupNum > 0)
            {
                crownRootGO.SetActive(false);
                cupRootGO.SetActive(true);

                PlayCupAnimAndShowGotCup(cupNum, tail);
                crownLineGO.SetActive(false);
            }
            else
            {
                cupRootGO.SetActive(false);
                crownRootGO.SetActive(true);

                if (StageManager.gameMode == GameMode.Normal)
                {
                    crownLineGO.SetActive(true);
                }
                else
                {
                    crownLineGO.SetActive(false);
                }
                PlayCrownAnimAndShowGotCrown(crownNum, tail);
            }
        }
        else
        {
            cupRootGO.SetActive(false);
            crownRootGO.SetActive(false);
        }

        // Reset before the button choice below. It becomes true only when the double-reward button
        // is shown, so the first quit then opens the hint panel.
        bShowDoublePanel = false;

        if (Facade.Instance.ClipType == ClipType.Game)
        {
            // Each entry indexes StageManager.rewardDiamond. The amounts are summed and granted in
            // a single DiamondUP call: entries [0, 2] with a table of [5, 10, 20] grant 25.
            if (rewardDiamond.Count != 0)
            {
                int res = 0;
                for (int i = 0; i != rewardDiamond.Count; ++i)
                {
                    res += StageManager.rewardDiamond[rewardDiamond[i]];
                }
                Facade.Instance.DiamondUP(res);
            }
            
            for (int i = 0; i != finalRewardDiamondHint.Length; ++i)
            {
                finalRewardDiamondHint[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i != finalRewardDiamondHint.Length; ++i)
            {
                finalRewardDiamondHint[i].gameObject.SetActive (false);
            }
        }



        // Drives the choice between next stage and restart below, and is read again when the
        // next-stage button is clicked.
        m_NextStageID = Facade.Instance.GetNextStageID();

        // Ad readiness is sampled once here and used for both the tracking events and the button
        // choice.
        bool adReady = AdsManager.Instance.IsRewardReady();
        if (showDoubleRewardButton)
        {
            // The "should show" event fires whenever the offer applies; the "button show" event
            // fires only when an ad is also ready.
            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_shouldshow.ToString(), new System.Collections.Generic.Dictionary<string, string>() { { "p", "double" } } );
        }


        if (adReady && showDoubleRewardButton)
        {
            PushEventButton.PushEvent(PushEventButton.PushEventType.ad_buttonshow.ToString(), new System.Collections.Generic.Dictionary<string, string>() { { "p", "double" } } );
        }


        // XO clips get restart only. Otherwise the priority is: double reward (offer plus a ready
        // ad), then next stage (full progress and a next stage exists), then restart.
        if (Facade.Instance.ClipType == ClipType.XO)
        {
            nextStageButtonGO.SetActive(false);
            doubleRewardButtonGO.SetActive(false);
            restartButtonGO.SetActive(true);
        }
        else
        {
            if (showDoubleRewardButton && adReady)
            {
                // Registers the base amount for doubling. Both labels show twice the base, so a
                // base of 15 shows x 30.
                Facade.Instance.PushItemGetData4DoubleReward(new ItemGetData { type = ItemType.Diamond, value = (rewardDiamonds + diamond) });
                rewardDiamondCountText.text = "x " + ((rewardDiamonds + diamond) * 2);
                tripleDiamondCountText.text = "x " + ((rewardDiamonds + diamond) * 2);
                
                doubleRewardButtonGO.SetActive(true);
                PushEventButton.PushEvent(PushEventButton.PushEventType.TripleRewardsShow.ToString(), null);
                restartButtonGO.SetActive(false);
                nextStageButtonGO.SetActive(false);
                
                bShowDoublePanel = true;
            }
            else if (progress == 1 && m_NextStageID != -1)
            {
                doubleRewardButtonGO.SetActive(false);
                restartButtonGO.SetActive(false);
                nextStageButtonGO.SetActive(true);
            }
            else
            {
                nextStageButtonGO.SetActive(false);
                doubleRewardButtonGO.SetActive(false);
                restartButtonGO.SetActive(true);
            }
        }

        // Local x positions for the pop-up buttons: each enters from startX to moveToX, then
        // settles at destX.
        float destX = -175.35f;
        float startX = -1080f;
        float moveToX = -130;




        //按钮动画
        float easeTime = 0.4f;
        ActionQueue.Node btnHead = new ActionQueue.Node();
        Facade.Instance.actionQueue.PushNode(btnHead);
        // y of the first button; each following button sits 187 units lower, giving 26, -161,
        // -348.
        var height = 26;
        // Every pop-up and the ad-stage button are hidden first, so only this call's selection
        // stays visible.
        popBtnADStage.gameObject.SetActive(false);
        foreach(var g in gameOverPopButtonArray)
        {
            g.gameObject.SetActive(false);
        }
        Stage adStage = null;
        // After a finished round, Random.Range(0, 2) returns 0 or 1, so a locked-stage offer is
        // tried half the time. Found, it replaces the pop-up buttons.
        if(roundCount > 0 && Random.Range(0, 2) == 0)
        {
            adStage = Facade.Instance.GetLockADOrDiamondStage();
        }
        if(adStage != null) {
			// Initializes the ad-stage button and shows it at alpha 0; the next node fades it in
			// over easeTime.
			btnHead.Attacth2SelfNextNodeReturnNext(
				new ActionQueue.Node().PushAction(

                    deltaTime =>
                    {
                        popBtnADStage.Init(adStage.id, adStage.stageName, adStage.author, adStage.stageimage,adStage.unlockType);
                        popBtnADStage.gameObject.SetActive(true);
                        popBtnADStage.canvasGroup.alpha = 0;
                        return true;
                    }));
			CanvasGroupAlphaAction alphaAction = new CanvasGroupAlphaAction (popBtnADStage.canvasGroup, diamondRewardShowGradient, easeTime, 0);
			btnHead.Attacth2SelfNextNodeReturnNext(
				new ActionQueue.Node().PushAction(alphaAction.Update));
		} else {
            // Condition tokens matched against the rule conditions: 'none' is always present, and
            // best, finish, spend, removead and vip are added when they apply.
            HashSet<string> conditions = new HashSet<string>();
            conditions.Add("none");
            if (newBest)
            {
                conditions.Add("best");
            }
            if (roundCount > 0)
            {
                conditions.Add("finish");
            }
            if (Facade.Instance.playerData.Spend == "true")
            {
                conditions.Add("spend");
            }
            if (Facade.Instance.RemovePopAds)
            {
                conditions.Add("removead");
            }
            if (Facade.Instance.IsVIP())
            {
                conditions.Add("vip");
            }
            List<GameOverPanelPopupBtn> showedBtns = new List<GameOverPanelPopupBtn>(GetPopButton(conditions));
            // With three or more lottery uses in the day, the first Lottery button is replaced by
            // ADReviveCoins2.
            if (Facade.Instance.playerData.LotteryCounr1Day >= 3)
            {
                for (int i = 0; i < showedBtns.Count; ++i)
                {
                    if (showedBtns[i].buttonName == "Lottery")
                    {
                        showedBtns[i] = GetPopButtonByName("ADReviveCoins2");
                        break;
                    }
                }
            }

            // Each button is placed off-screen at startX and slides to moveToX after a delay of
            // 0.3 s times its index. It then moves on to destX over 0.2 s.
            for (int btnIndex = 0; btnIndex < showedBtns.Count; ++btnIndex)
            {
                var btn = showedBtns[btnIndex];
                btn.PushShow();
                btn.ActiveBtn();
                btn.transform.localPosition = new Vector3(startX, height);

                //入场动画
                MoveAction moveIn = new MoveAction();
                moveIn.Init(
                    btn.transform,
                    easeTime,
                    new Vector3(startX, height),
                    new Vector3(moveToX, height),
                    delay: 0.3f * btnIndex);
                ActionQueue.Node moveInNode = new ActionQueue.Node()
                    .PushAction(moveIn.Update);
                // The settle move is attached after the entry move, so it begins from moveToX.
                moveInNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(new MoveAction(btn.transform, 0.2f, new Vector3(moveToX, height), new Vector3(destX, height)).Update));

                // The returned node is not kept, so every button chain hangs directly off btnHead,
                // and the per-button delay alone produces the stagger.
                btnHead.Attacth2SelfNextNodeReturnNext
                    (moveInNode);

                height -= 187;
                btn.gameObject.SetActive(true);
            }
        }
        // With the double reward offered, the final rewards panel starts at alpha 0 and is faded
        // in by queued actions.
        if (showDoubleRewardButton)
        {
            CanvasGroup finalShow = finalRewardsGO.GetComponent<CanvasGroup>();
            finalShow.alpha = 0;
            CanvasGroupAlphaAction alphaAction = new CanvasGroupAlphaAction(finalShow, diamondRewardShowGradient, easeTime, 0);
            // Activates the rewards panel only when the hint panel is not open, then returns true
            // so the action finishes within one call.
            Facade.Instance.actionQueue.PushAction(deltaTime => {
                if (doubleRewardHintPanel.activeSelf)
                {

                }
                else
                {
                    finalRewardsGO.SetActive(true);
                }
                return true;
            });
            Facade.Instance.actionQueue.PushAction(alphaAction.Update);
        }
	}

    /// <summary>
    /// Activates the panel and queues an action that, over 0.6 s, raises alpha from 0 to 1 and
    /// moves the panel from (0, -500) to zero. At 0.3 s, for example, alpha is 0.5 and y is -250.
    /// Returns the queued node so Show can attach later animations to it.
    /// </summary>
    ActionQueue.Node PlayShowPanelAnim()
    {
        float timeCount4ShowAnim = 0f;
        var gameOverPanelStartPosition = new Vector3(0f, -500f, 0f);
        Transform canvasGroupTransf = canvasGroup.transform;

        //Init gameOverPanel position
        canvasGroupTransf.localPosition = gameOverPanelStartPosition - new Vector3(0f, 3000f);
        gameObject.SetActive(true);

        return Facade.Instance.actionQueue.PushAction(
            deltaTime =>
        {
            const float maxTime = 0.6f;
            timeCount4ShowAnim += deltaTime;
            // Past 0.6 s the panel snaps exactly to the end state and the action reports
            // completion.
            if (timeCount4ShowAnim > maxTime)
            {
                canvasGroupTransf.localPosition = Vector3.zero;
                canvasGroup.alpha = 1f;
                return true;
            }
            canvasGroup.alpha = timeCount4ShowAnim / maxTime;
            canvasGroupTransf.localPosition = Vector3.Lerp(gameOverPanelStartPosition, Vector3.zero, timeCount4ShowAnim / maxTime);

            return false;
        });
    }

    /// <summary>
    /// Hides all crown icons. For each earned crown, up to three, it attaches three branches to
    /// targetNode, each delayed by crownAnimTime * i: a sound, a gradient colour fade and a scale
    /// pop. With three or more crowns, it adds a flourish sound and flower effect after
    /// crownAnimTime * 3 + 0.55 s.
    /// </summary>
    void PlayCrownAnimAndShowGotCrown(int crown,ActionQueue.Node targetNode)
    {
        foreach (Image image in crownImage)
        {
            image.gameObject.SetActive(false);
        }
        if (crown != 0)
        {
            // i != crown together with i < 3 limits the loop to three icons, even when crown is
            // larger.
            for (int i = 0; i != crown && i < 3; i++)
            {
                ScaleAction scaleAction = new ScaleAction();
                scaleAction.Init(crownAnimTime, crownAnimCurve, crownAnimCurve, null, crownImage[i].transform, crownAnimTime * i);

                ActionQueue.Node soundNode = new ActionQueue.Node().PushAction
                (
                    deltaTime =>
                    {
                        Facade.Instance.PlaySound("Ending-Crowns", false);
                        return true;
                    }
                );
                ActionQueue.Node delay1 = new ActionQueue.Node();
                delay1.PushAction(new DelayAction(crownAnimTime * i).Update);
                delay1.Attacth2SelfNextNode(soundNode);
                targetNode.Attacth2SelfNextNode(delay1);


                targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(new ImageColorAction(crownImage[i], crownShowGradient, crownAnimTime, crownAnimTime * i).Update));

                targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(scaleAction.Update));

            }
            if (crown >= 3)
            {
                ActionQueue.Node delay2 = new ActionQueue.Node();
                delay2.PushAction(new DelayAction(crownAnimTime * 3 + 0.55f).Update);

                var soundNode2 = new ActionQueue.Node().PushAction
                    (
                        deltaTime =>
                        {
                            Facade.Instance.PlaySound("HigherScore", false);
                            Facade.Instance.PlayFlower();
                            return true;
                        }
                    );

                delay2.Attacth2SelfNextNode(soundNode2);
                targetNode.Attacth2SelfNextNode(delay2);
                // This 2 s delay is pushed onto the main queue itself, not onto targetNode.
                Facade.Instance.actionQueue.PushAction(new DelayAction(2f).Update);
            }
        }
    }

    /// <summary>
    /// Same sequence as the crown animation, applied to cupImage and reusing the crown timing,
    /// curve and gradient.
    /// </summary>
    void PlayCupAnimAndShowGotCup(int cup, ActionQueue.Node targetNode)
    {
        foreach (Image image in cupImage)
        {
            image.gameObject.SetActive(false);
        }
        if (cup != 0)
        {
            for (int i = 0; i != cup && i < 3; i++)
            {
                ScaleAction scaleAction = new ScaleAction();
                scaleAction.Init(crownAnimTime, crownAnimCurve, crownAnimCurve, null, cupImage[i].transform, crownAnimTime * i);

                ActionQueue.Node soundNode = new ActionQueue.Node().PushAction
                (
                    deltaTime =>
                    {
                        Facade.Instance.PlaySound("Ending-Crowns", false);
                        return true;
                    }
                );
                ActionQueue.Node delay1 = new ActionQueue.Node();
                delay1.PushAction(new DelayAction(crownAnimTime * i).Update);
                delay1.Attacth2SelfNextNode(soundNode);
                targetNode.Attacth2SelfNextNode(delay1);


                targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(new ImageColorAction(cupImage[i], crownShowGradient, crownAnimTime, crownAnimTime * i).Update));

                targetNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(scaleAction.Update));

            }
            if (cup >= 3)
            {
                ActionQueue.Node delay2 = new ActionQueue.Node();
                delay2.PushAction(new DelayAction(crownAnimTime * 3 + 0.55f).Update);

                var soundNode2 = new ActionQueue.Node().PushAction
                    (
                        deltaTime =>
                        {
                            Facade.Instance.PlaySound("HigherScore", false);
                            Facade.Instance.PlayFlower();
                            return true;
                        }
                    );

                delay2.Attacth2SelfNextNode(soundNode2);
                targetNode.Attacth2SelfNextNode(delay2);
                Facade.Instance.actionQueue.PushAction(new DelayAction(2f).Update);
            }
        }
    }

    /// <summary>
    /// Animates reward hints per stage index from 0 to finalRewardCount - 1. Stages before list[0]
    /// are skipped. Stages from list[0] to the last entry of list play a diamond burst whose four
    /// pieces fly to the player's diamond counter and grant their share on arrival. Later stages
    /// slide up as stacked hints and slide back at the end. Each stage chains after the previous
    /// one's last flying diamond, and the values in list serve both as stage indices and as
    /// reward-table indices.
    /// </summary>
    void GetRewardDiamondAfterShowRewardDimaondHint(List<int> list,ActionQueue.Node targetNode,int finalRewardCount)
    {
        for (int i = 0; i != finalRewardDiamondHint.Length; ++i)
        {
            finalRewardDiamondHint[i].gameObject.SetActive(false);
        }
        // With an empty list the hints stay hidden and nothing is queued.
        if(list.Count == 0)
        {
            return;
        }
        ActionQueue.Node diamondHead = Facade.Instance.actionQueue.PushNode(new ActionQueue.Node());
        int leftStageIndex = -1;
        int rightStageIndex = -1;
        Vector3 destPos = new Vector3(0, -48, 0);
        Vector3 startPos = new Vector3(0, -480, 0);
        List<ActionQueue.Node> delayShows = new List<ActionQueue.Node>();

        for (int stageIndex = 0; stageIndex != finalRewardCount; ++stageIndex)
        {
            if (list[0] == stageIndex)
            {
                leftStageIndex = stageIndex;
            }
            if (list[list.Count - 1] == stageIndex)
            {
                rightStageIndex = stageIndex;
            }
            // Stays -1 until list[0] is reached, so stages before the first rewarded one are left
            // untouched.
            if (leftStageIndex != -1)
            {
                Transform stage = finalRewardDiamondHint[stageIndex].transform;
                // rightStageIndex is set on this same iteration when the last rewarded stage is
                // reached, so that stage still takes the burst branch.
                if (rightStageIndex == -1 || rightStageIndex == stageIndex)
                {
                    //钻石正常放大显示
                    Transform diamondIcon = stage.Find("Diamond");
                    diamondIcon.gameObject.SetActive(true);
                    MoveAction showDiamondIcon = new MoveAction();
                    showDiamondIcon.Init(
                        stage,
                        rewardDimaondHintMoveTime,
                        startPos,
                        destPos,
                        onComplete: () =>
                        {
                            diamondIcon.gameObject.SetActive(false);
                        });
                    ActionQueue.Node showDiamond = new ActionQueue.Node()
                        .PushAction(showDiamondIcon.Update)
                        .PushAction
                        (
                            new CanvasGroupAlphaAction(
                                finalRewardDiamondHint[stageIndex],
                                diamondRewardShowGradient,
                                rewardDimaondHintMoveTime,
                                0).Update
                        );
                    //缩小
                    diamondHead.Attacth2SelfNextNode(showDiamond);

                    //破碎飞
                    Vector2 anchordPosition = Vector2.zero;
                    // Target in AnimElementRect local space, used only to compute the flight time;
                    // the flight itself follows GetPlayerDiamondPos.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            Facade.Instance.AnimElementRect,
                            RectTransformUtility.WorldToScreenPoint(Facade.Instance.cacheMainCamera,
                            Facade.Instance.PlayerItemPanelDiamondImageTransf.position),
                            Facade.Instance.cacheMainCamera,
                            out anchordPosition);
                    GameObjectPool flyDiamondPool = Facade.Instance.GetFlyDiamondPool();
                    // Treats the list entries as consecutive from leftStageIndex. The amount is
                    // split into four pieces, and the last piece also gets the remainder: 10
                    // becomes 2, 2, 2, 4.
                    int index = StageManager.rewardDiamond[list[stageIndex - leftStageIndex]];
                    int mod = index % 4;
                    int[] diamondCount = new int[] { index / 4, index / 4, index / 4, index / 4 + mod };
                    for (int i = 0; i != 4; ++i)
                    {
                        // Taken from the pool and returned to it by Recycle when the piece
                        // arrives.
                        GameObject flyDiamond = flyDiamondPool.AllocateDontActive();
                        flyDiamond.transform.localScale = AnimElementPanel.diamondSize[i];
                        MoveAction moveAction = new MoveAction();
                        var startPoint = diamondIcon.localPosition + destPos;
                        var endPoint = startPoint + AnimElementPanel.disperseOffset[i];
                        moveAction.Init(
                            flyDiamond.transform,
                            flyDiamondDisperseTime,
                            startPoint,
                            endPoint);

                        ActionQueue.Node diamondFlyNode = new ActionQueue.Node();
                        diamondFlyNode.PushAction(moveAction.Update);

                        showDiamond.Attacth2SelfNextNode(diamondFlyNode);


                        //下一个动作
                        Move2TargetFixUI move2player = new Move2TargetFixUI();
                        // Time is distance over speed, so pieces that scatter farther fly longer.
                        float flyTime = Vector3.Distance(endPoint, anchordPosition) / flyDiamondMoveSpeed;
                        // Copied per iteration so each closure grants its own piece's share.
                        int gotRewardCount = diamondCount[i];
                        move2player.Init(
                            flyDiamond.transform,
                            flyTime,
                            startPosition: endPoint,
                            getPos: GetPlayerDiamondPos,
                            disableOnAnimFinish: false,
                            endAction: () =>
                            {
                                //获取钻石
                                Facade.Instance.DiamondUP(gotRewardCount);
                                flyDiamondPool.Recycle(flyDiamond);
                                Facade.Instance.PlaySound("ManyDiamond", false);
                            },
                            worldSpace: false, delay: AnimElementPanel.flyMove2PlayerItemDelay[i]);
                        ActionQueue.Node nextNode = new ActionQueue.Node();
                        nextNode.PushAction(move2player.Update);
                        diamondFlyNode.Attacth2SelfNextNode(nextNode);

                        //diamondImage buling
                        ScaleAction buling = new ScaleAction();
                        buling.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, Facade.Instance.PlayerItemPanelDiamondImageTransf, 0);
                        nextNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(buling.Update));

                        //写字缩小消失
                        MoveAction hideMove = new MoveAction();
                        hideMove.Init(
                            stage,
                            0.5f,
                            destPos,
                            destPos + new Vector3(-1000, 0, 0),
                            canvasGroupAlpha: true,
                            delay: 0.4f);
                        // This hide is attached to every one of the four flying nodes.
                        diamondFlyNode.Attacth2SelfNextNode(
                            new ActionQueue.Node()
                            .PushAction(hideMove.Update)
                            .PushAction(new CanvasGroupAlphaAction(
                                finalRewardDiamondHint[stageIndex],
                                diamondRewardHideGradient,
                                0.5f,
                                0.4f).Update)
                            );

                        // After the loop, the head is the fourth flying node, so the next stage's
                        // animation attaches after it.
                        diamondHead = diamondFlyNode;
                    }
                }
                else
                {
                    stage.Find("Diamond").gameObject.SetActive(true);
                    // Hints after the last rewarded stage stack downward 140 apart: the first at
                    // -48, the next at -188.
                    Vector3 lastPos = new Vector3(0, destPos.y - (stageIndex - rightStageIndex - 1) * 140, 0);
                    // Duration scales with the distance from startPos at 500 units per second: -48
                    // gives 0.864 s, -188 gives 0.584 s.
                    float moveTime = (lastPos.y - startPos.y) / 500f;
                    MoveAction showRewardDestHint = new MoveAction();
                    showRewardDestHint.Init(
                        stage,
                        moveTime,
                        startPos,
                        lastPos);
                    finalRewardDiamondHint[stageIndex].alpha = 1f;
                    ActionQueue.Node showDimaondHint = new ActionQueue.Node()
                        .PushAction(showRewardDestHint.Update);
                    diamondHead.Attacth2SelfNextNode(showDimaondHint);
                    diamondHead = showDimaondHint;

                    MoveAction hideMove = new MoveAction();
                    hideMove.Init(
                            stage,
                            moveTime,
                            lastPos,
                            startPos,
                            canvasGroupAlpha: true,
                            delay: 0.5f);

                    // Collected and attached only after every stage, so these hints slide back
                    // once the whole chain has run.
                    delayShows.Add(new ActionQueue.Node()
                    .PushAction(hideMove.Update)
                    .PushAction(
                            new CanvasGroupAlphaAction(
                                finalRewardDiamondHint[stageIndex],
                                diamondRewardHideGradient,
                                moveTime,
                                0.5f).Update));
                }
            }
        }
        foreach (ActionQueue.Node node in delayShows)
        {
            diamondHead.Attacth2SelfNextNode(node);
        }
    }

    /// <summary>
    /// Converts the world position of the player's diamond image into AnimElementRect local
    /// coordinates through screen space. It is passed as a delegate, not as a fixed point.
    /// </summary>
    public static Vector3 GetPlayerDiamondPos()
    {
        Vector2 anchordPosition = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                Facade.Instance.AnimElementRect,
                RectTransformUtility.WorldToScreenPoint(Facade.Instance.cacheMainCamera,
                Facade.Instance.PlayerItemPanelDiamondImageTransf.position),
                Facade.Instance.cacheMainCamera,
                out anchordPosition);
        return anchordPosition;
    }

    /// <summary>
    /// True while the double reward is offered and not yet taken; quit and escape use it to open
    /// the hint panel once and clear it.
    /// </summary>
    bool bShowDoublePanel = false;

    /// <summary>
    /// Handler for the ad give-or-abandon event, subscribed in Start. It queues a one-call action
    /// that hides the offer and rewards panel and re-enables the button. It then shows next stage
    /// or restart based on a fresh GetNextStageID.
    /// </summary>
    void OnDoubleItemCallBack()
    {
        Facade.Instance.actionQueue.PushAction(deltaTime =>
        {
            doubleRewardButtonGO.SetActive(false);
            doubleRewardButtonGO.GetComponent<Button>().interactable = true;
            finalRewardsGO.SetActive(false);

            m_NextStageID = Facade.Instance.GetNextStageID();

            if (m_NextStageID == -1)
            {
                restartButtonGO.SetActive(true);
            }
            else
            {
                nextStageButtonGO.SetActive(true);
            }
            return true;
        });
    }

    /// <summary>
    /// Removes the handler added in Start so the static event no longer refers to this panel.
    /// </summary>
    void OnDestroy()
    {
        AdsEvent.onDidGiveOrAbandon_GameOverPanel_DoubleItem_CallBack -= OnDoubleItemCallBack;
    }

    void Update()
    {
        
    }
    /// <summary>
    /// Registers every button listener once. The handlers read the state that the latest Show left
    /// behind.
    /// </summary>
    void Start()
    {
        nextStageButtonGO.GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.actionQueue.PushTime(10000);//快速结束当前的普通操作（除了google play相关操作）
            // Clicks are ignored while the unlock stage panel is showing.
            if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay()) return;
            // Analytics are sent only when the switch to the next stage succeeds.
            if (Facade.Instance.OnGameStageClickNextStage(m_NextStageID))
            {
                PushEventButton.PushEvent(
                    PushEventButton.PushEventType.NewPlay.ToString(),
                    new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"sid",m_NextStageID.ToString()},
                        {"p","nextplay"},
                        {"u",Facade.Instance.GetUserInfo},
                        {"sid_lan",m_NextStageID.ToString()+"_"+SimpleLocalization.Instance.Language.ToString() }
                    });

                //非新手 普通关  固定关卡 点击
                if (m_NextStageID <= 211 && m_NextStageID >= 201)
                {
                    PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + m_NextStageID, null);
                }
            }
        });
        
        //double reward
        Button buttonCom = doubleRewardButtonGO.GetComponent<Button>();

        doubleRewardButtonGO.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                PushEventButton.PushEvent(PushEventButton.PushEventType.TripleRewards.ToString(), null);

                PushEventButton.PushEvent("207", "410", "506", PushEventButton.PushEventType.AD.ToString());
                // The button becomes non-interactable when an ad is ready; OnDoubleItemCallBack
                // turns it back on.
                buttonCom.interactable = !AdsManager.Instance.IsRewardReady();
                
                // Clearing the flag means a later quit leaves directly instead of opening the hint
                // panel.
                bShowDoublePanel = false;
                doubleRewardHintPanel.SetActive(false);
                // Hands this button's transform to AdsEvent before the ad request is raised.
                AdsEvent.m_DiamondStartTransf = buttonCom.transform;
                EventHandler.ExecuteEvent<string, PushEventButton.AdButton, string>("ShowRewardAD", "r_double", PushEventButton.AdButton.AD207_506, "");
            });

        // Paired with the unsubscribe in OnDestroy.
        AdsEvent.onDidGiveOrAbandon_GameOverPanel_DoubleItem_CallBack += OnDoubleItemCallBack;

        // Same flow as the main restart button, but tagged "restart2" in analytics.
        restartButtonGO2.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                Facade.Instance.actionQueue.PushTime(10000);//快速结束当前的普通操作（除了google play相关操作）
                if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay()) return;

                if (Facade.Instance.TryRestartStage())
                {
                    PushEventButton.PushEvent(
                        PushEventButton.PushEventType.NewPlay.ToString(),
                        new System.Collections.Generic.Dictionary<string, string>()
                        {
                            { "sid",Facade.Instance.NowStageID.ToString()},
                            { "p","restart2"},
                            { "u",Facade.Instance.GetUserInfo},
                            { "sid_lan",Facade.Instance.NowStageID.ToString()+"_"+SimpleLocalization.Instance.Language.ToString()}

                        }
                        );

                    //非新手 普通关  固定关卡 重新开始
                    int id = Facade.Instance.NowStageID;
                    if (id <= 211 && id >= 201)
                    {
                        PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + id, null);
                    }
                }
            });

        restartButtonGO.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                Facade.Instance.actionQueue.PushTime(10000);//快速结束当前的普通操作（除了google play相关操作）
                if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay()) return;

                // Analytics are sent only when the restart succeeds.
                if (Facade.Instance.TryRestartStage())
                {
                    PushEventButton.PushEvent(
                        PushEventButton.PushEventType.NewPlay.ToString(),
                        new System.Collections.Generic.Dictionary<string, string>()
                        {
                            { "sid",Facade.Instance.NowStageID.ToString()},
                            { "p","restart"},
                            { "u",Facade.Instance.GetUserInfo},
                            { "sid_lan",Facade.Instance.NowStageID.ToString()+"_"+SimpleLocalization.Instance.Language.ToString()}
                        }
                        );

                    //非新手 普通关  固定关卡 重新开始
                    int id = Facade.Instance.NowStageID;
                    if (id <= 211 && id >= 201)
                    {
                        PushEventButton.PushEvent(PushEventButton.PushEventType.NewPlay.ToString() + "_" + id, null);
                    }
                }
            });

        // Adds an analytics event to the pop-up button named ADDiamond, alongside its own
        // listeners.
        GetPopButtonByName("ADDiamond").GetComponent<Button>().onClick.AddListener(() =>
        {
            PushEventButton.PushEvent("207", "410", "520", PushEventButton.PushEventType.AD.ToString());
        });

        quitButton.onClick.AddListener(() =>
        {
            Facade.Instance.actionQueue.PushTime(10000);//快速结束当前的普通操作（除了google play相关操作）
            if (Facade.Instance.uiManager.UnlockStagePanelIsDisplay()) return;
            // The first quit while the double offer stands opens the hint panel instead of
            // leaving; the next quit returns to the menu.
            if (bShowDoublePanel)
            {
                bShowDoublePanel = false;
                doubleRewardHintPanel.gameObject.SetActive(true);
            }
            else
            {
                Facade.Instance.Stage2MenuScene();
            }
        });
        // The escape key follows the same rule as the quit button, but skips the PushTime call and
        // the unlock-panel check.
        quitButton.GetComponent<EscapeListener>().action.AddListener(() =>
        {
            if (bShowDoublePanel)
            {
                bShowDoublePanel = false;
                doubleRewardHintPanel.gameObject.SetActive(true);
            }
            else
            {
                Facade.Instance.Stage2MenuScene();
            }
        });

        // Toggles the collect flag on the captured stage, updates the icon and message, broadcasts
        // the new state with the stage id and logs a collect or cancel event.
        collectBtn.onClick.AddListener(() =>
        {
            nowStage.collect = !nowStage.collect;
            
            collectImage.sprite = nowStage.collect ? collectSprite : normalCollectSprite;
            Facade.Instance.ShowMessagePanel( nowStage.collect? SimpleLocalization.Instance.GetTextFixArabic("add_success"): SimpleLocalization.Instance.GetTextFixArabic("add_cancel"), false, true, 3f);
            EventHandler.ExecuteEvent("ChangeCollectState", nowStage.id, nowStage.collect);

            PushEventButton.PushEvent(
                nowStage.collect ? PushEventButton.PushEventType.Collect.ToString() : PushEventButton.PushEventType.CollectCancel.ToString(),
                new System.Collections.Generic.Dictionary<string, string>()
                {
                        { "u", Facade.Instance.GetUserInfo },
                        { "sid", nowStage.id.ToString() },
                        { "p", "207" }
                });
        });
    }
}
