/*
 * Simulates a PK-mode opponent that plays through the same stage controllers as the player. It
 * treats each entry in a controller's inputTimePoints as a hit and adds the resulting score. Init
 * picks a difficulty from the player's PK history: how long a combo runs before it resets, and a
 * point in the song where the rival gives up. StartPlay must follow Init; then either Update
 * drives RivalUpdate in real time, or UpdateUntilFinish simulates the rest at once. OnPlayerDie
 * starts a countdown after which the rival also dies, and GoDie reports the death through Facade.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 这个只能在主线程创建，不能用线程创建它
/// </summary>
public class Rival : MonoBehaviour
{
    public StageManager stageManager;
    private StageController[] controllers;
    public float timeCount;
    private bool playing;
    private float delayTime;
    private int inputIndex;
    public int comboCount;
    public int controllerIndex;
    public bool finish;
    public bool death;
    public int keepPerfectCount;
    public int score;
    public int blscBPIndex;
    public int snakeInputCount;
    public bool playerdie;
    public float playerDieTime;
    public float dieOffsetTime;
    public float godieTime;

    /// <summary>
    /// Combo lengths before the combo resets; keepPerfectArrayProbability holds their percentage
    /// weights for GetRandomIndex, summing to 100.
    /// </summary>
    private int[] keepPerfectArray = new int[]
    {
        3, 5, 7, 15
    };
    private int[] keepPerfectArrayProbability = new int[]
    {
        45, 35, 10, 10
    };
    /// <summary>
    /// Song fractions at which the rival dies on schedule, with -1 meaning never;
    /// randomGodieProgressProbability holds their weights.
    /// </summary>
    private float[] randomGodieProgress = new float[]
    {
        -1, 0.3f, 0.75f, 0.5f
    };
    private int[] randomGodieProgressProbability = new int[]
    {
        20, 20, 45, 15
    };

    /// <summary>
    /// Weighted random pick: draws r in 0..99 and returns the first index whose running weight
    /// total exceeds r. With {45, 35, 10, 10} and r = 50 the totals go 45 then 80, so index 1 is
    /// returned. If the weights sum below 100 and r is past the total, index 0 is returned.
    /// </summary>
    public int GetRandomIndex(int[] probabilityArray)
    {
        int r = UnityEngine.Random.Range(0, 100);
        int t = 0;
        int resultIndex = 0;
        for (int i = 0; i != probabilityArray.Length; i++)
        {
            t += probabilityArray[i];
            if(r < t)
            {
                resultIndex = i;
                break;
            }
        }
        return resultIndex;
    }

    public void Init(StageController[] controllers, StageManager sm)
    {
        this.controllers = controllers;
        playing = false;
        stageManager = sm;
        timeCount = 0;
        controllerIndex = 0;
        inputIndex = 0;
	float godieprogress = 0;
	// The branches are tested in order, so the first two PK matches always get the easy setup and
	// the win-streak and loss rules only apply after that.
	if (Facade.Instance.playerData.PK_Times == 0) {
            keepPerfectCount = keepPerfectArray [0];
	    godieprogress = randomGodieProgress [1];
        } else if (Facade.Instance.playerData.PK_Times == 1) {
            keepPerfectCount = keepPerfectArray [1];
	    godieprogress = randomGodieProgress [1];
        } else if (Facade.Instance.playerData.PK_WinStreak == 2) {
	    keepPerfectCount = keepPerfectArray [3];
	    godieprogress = randomGodieProgress [0];
        } else if (Facade.Instance.playerData.PK_Lose >= 2) {
	    keepPerfectCount = keepPerfectArray [0];
	    godieprogress = randomGodieProgress [1];
	} else {
            keepPerfectCount = keepPerfectArray [GetRandomIndex (keepPerfectArrayProbability)];
	    // The ±0.05 jitter cannot lift the -1 entry above zero, so a never pick still ends with
	    // godieTime -1 below.
	    godieprogress = randomGodieProgress [GetRandomIndex(randomGodieProgressProbability)] + UnityEngine.Random.Range(-0.05f, 0.05f);
	}
        score = 0;
        playerdie = false;
	// After the player dies, the rival keeps playing for 10 to 25 more seconds of timeCount before
	// dying too.
	dieOffsetTime = UnityEngine.Random.Range (10f, 25f);
	if (godieprogress < 0) {
	    godieTime = -1;
	} else {
	    // Converts the fraction to seconds of the clip, e.g. a 200 s clip with progress 0.75 gives
	    // 150 s.
	    godieTime = sm.audioSource.clip.length * godieprogress;
	}
	UnityEngine.Debug.LogWarning ("Rival -> godieprogress :" + godieprogress);
	UnityEngine.Debug.LogWarning ("Rival -> godieTime :" + godieTime);
	UnityEngine.Debug.LogWarning ("Rival -> keepPerfectCount : " + keepPerfectCount);
    }

    public void StartPlay()
    {
        playing = true;
        finish = false;
    }

    public void OnPlayerDie()
    {
        playerdie = true;
        // Records the rival's own clock, not real time, as the start of the dieOffsetTime
        // countdown.
        playerDieTime = timeCount;

    }

    public void ScoreUP(int addValue)
    {
        score += addValue;
        // The score itself always grows; only the UI update depends on the stage manager being
        // present and enabled.
        if (stageManager != null && stageManager.enabled)
            Facade.Instance.UpdateRivalScoreUI(score);
    }

    public void GoDie()
    {
        death = true;
        // death is set first so both update loops stop scoring before Facade is told.
        Facade.Instance.PKModePlayerDie(1);
    }

    void Update()
    { 
        // Every 20th frame, losing network access disables this component, which stops further
        // Update calls; RivalUpdate still runs for this frame.
        if (Time.frameCount % 20 == 0 && Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.enabled = false;
        }

        RivalUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Synchronous version of RivalUpdate: instead of waiting for time to pass it jumps timeCount
    /// straight to each input point and adds to score directly without ScoreUP, so the rival score
    /// UI is not updated. It loops until the controllers run out or the rival dies, and does
    /// nothing unless StartPlay has set playing.
    /// </summary>
    public void UpdateUntilFinish()
    {
        while (playing && !death && !finish)
        {
            // A controller whose inputs are used up is closed: a snake controller adds a final
            // score from its counted inputs, then the next controller starts at input 0.
            if (inputIndex >= controllers[controllerIndex].inputTimePoints.Length)
            {
                if (controllers[controllerIndex] is SnakeStageController)
                {
                    score += (controllers[controllerIndex] as SnakeStageController).GetFinalScore(snakeInputCount);
                    snakeInputCount = 0;
                }
                controllerIndex++;
                inputIndex = 0;

                if (controllerIndex >= controllers.Length)
                {
                    playing = false;
                    finish = true;
                    return;
                }

                if (controllers[controllerIndex] is BreakLineStageController)
                {
                    blscBPIndex = 0;
                }
            }

            timeCount = controllers[controllerIndex].inputTimePoints[inputIndex];
	    // Scheduled death: a snake stage counts this input and settles its final score before
	    // GoDie, and no further inputs are scored.
	    if (godieTime > 0 && timeCount > godieTime) {
		if (controllers [controllerIndex] is SnakeStageController) {
		    snakeInputCount++;
		    var sc = controllers [controllerIndex] as SnakeStageController;
		    score += sc.GetFinalScore (snakeInputCount);
		}
		GoDie ();
		return;
	    }
		
            inputIndex++;
            // comboCount runs 1..keepPerfectCount and then drops to 0; with keepPerfectCount 3 the
            // sequence is 1, 2, 3, 0, 1, so every fourth hit passes false to ComputeScore.
            comboCount++;
            if (comboCount > keepPerfectCount)
            {
                comboCount = 0;
            }

            if (controllers[controllerIndex] is BreakLineStageController)
            {
                BreakLineStageController bls = controllers[controllerIndex] as BreakLineStageController;
                // Inputs that IsGroup reports are not scored, but blscBPIndex still advances once
                // per input so it points at the break point of the next input.
                if (!bls.IsGroup(blscBPIndex))
                {
                    score += bls.ComputeScore(comboCount, comboCount != 0);
                }
                blscBPIndex++;
            }
            else if (controllers[controllerIndex] is SnakeStageController)
            {
                SnakeStageController ssc = controllers[controllerIndex] as SnakeStageController;
                score += ssc.ComputeScore(comboCount, comboCount != 0);
                snakeInputCount++;
            }

            if (playerdie && timeCount - playerDieTime > dieOffsetTime)
            {
                GoDie();
                return;
            }

        }
    }

    void RivalUpdate(float deltaTime)
    {
        if (playing && !death && !finish)
        {
            timeCount += deltaTime;


            // A new delay in 0.5..0.8 s is drawn every frame, so the lag applied to input timing
            // changes from frame to frame.
            delayTime = UnityEngine.Random.Range(0.5f, 0.8f);
            float actualTiming = timeCount - delayTime; //假设游戏延迟0.5~0.8秒，fix一下。

            // Same controller hand-off as in UpdateUntilFinish, but scores go through ScoreUP so
            // the UI follows.
            if (inputIndex >= controllers[controllerIndex].inputTimePoints.Length)
            {
                if (controllers[controllerIndex] is SnakeStageController)
                {
                    ScoreUP((controllers[controllerIndex] as SnakeStageController).GetFinalScore(snakeInputCount));
                    snakeInputCount = 0;
                }

                controllerIndex++;
                inputIndex = 0;

                if (controllerIndex >= controllers.Length)
                {
                    playing = false;
                    finish = true;
                    return;
                }

                if (controllers[controllerIndex] is BreakLineStageController)
                {
                    blscBPIndex = 0;
                }
            }


            // At most one input is consumed per frame, once the delayed time has passed its time
            // point.
            if (actualTiming > controllers[controllerIndex].inputTimePoints[inputIndex])
            {
		if (godieTime > 0 && actualTiming > godieTime) {
		    if (controllers [controllerIndex] is SnakeStageController) {
			snakeInputCount++;
			var sc = controllers [controllerIndex] as SnakeStageController;
			ScoreUP (sc.GetFinalScore (snakeInputCount));
		    }
		    GoDie ();
		    return;
		}

                inputIndex++;
                comboCount++;
                if (comboCount > keepPerfectCount)
                {
                    comboCount = 0;
                }

                if (controllers[controllerIndex] is BreakLineStageController)
                {
                    BreakLineStageController bls = controllers[controllerIndex] as BreakLineStageController;
                    if (!bls.IsGroup(blscBPIndex))
                    {
                        ScoreUP(bls.ComputeScore(comboCount, comboCount != 0));
                    }
                    blscBPIndex++;
                }
                else if (controllers[controllerIndex] is SnakeStageController)
                {
                    SnakeStageController ssc = controllers[controllerIndex] as SnakeStageController;
                    ScoreUP(ssc.ComputeScore(comboCount, comboCount != 0));
                    snakeInputCount++;
                }

            }

            // Uses undelayed timeCount, so the rival dies dieOffsetTime seconds after the
            // playerDieTime recorded by OnPlayerDie.
            if (playerdie && timeCount - playerDieTime > dieOffsetTime)
            {
                GoDie();
                return;
            }
        }
    }
}
