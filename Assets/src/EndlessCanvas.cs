/*
 * A canvas that lives across scenes and plays the "Endless" animation between endless rounds.
 * PlayAnim, reached through the "PlayEndlssAnim" event, sets particles and animator to one speed,
 * shows the round label and stores a reset callback. ResetStage invokes that callback, Run clears
 * the stage manager's waitEndlessAnim, and OnAnimPlayEnd hides the canvas and stops the particles.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EndlessCanvas : MonoBehaviour
{
    public ParticleSystem[] ps;
    public Canvas canvas;
    public Animator animator;
    public Action resetStageAction;
    public Text roundText;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Registered in Start and removed in OnDestroy with the same type arguments and handler.
        EventHandler.RegisterEvent<Action,int,float>("PlayEndlssAnim", PlayAnim);
    }

    void OnDestroy()
    {
		EventHandler.UnregisterEvent<Action,int,float>("PlayEndlssAnim", PlayAnim);
	}

    public void PlayAnim(Action action,int round,float animspeed)
    {
        foreach (var item in ps)
        {
            var main = item.main;
            main.simulationSpeed = animspeed;
            item.Play();
        }
        canvas.enabled = true;
        animator.enabled = true;
        animator.speed = animspeed;
        // Restarts the state from time 0 on layer 0 even if it is already playing.
        animator.Play("Endless", 0, 0);
        resetStageAction = action;
        // The label is one-based: round 0 shows as 1.
        roundText.text = SimpleLocalization.Instance.GetTextFixArabic("round")+" "+ (round+1);
    }
    
    public void ResetStage()
    {
        // PlayAnim must run first; before that the field is null and this call throws.
        resetStageAction();
    }

    public void Run()
    {
        Facade.Instance.stageController.stageManager.waitEndlessAnim = false;
    }

    public void OnAnimPlayEnd()
    {
        canvas.enabled = false;
        animator.enabled = false;
        foreach (var item in ps)
        {
            item.Stop();
        }
    }
}
