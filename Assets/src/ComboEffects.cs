/*
 * Shows a localized combo banner together with a tiered particle burst. Initialize reserves the
 * tier keys 5, 10, 15, 20 and 30, and OnLanguageChange fills them with sprites for the current
 * language. Show picks the highest tier the combo reaches, restarts that tier's particles tinted
 * for the next stage, and replays the banner animation from its start.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboEffects : LocalizationComponent
{
    private Animator anim;
    private int hash = -1;
    private SpriteRenderer sr;
    public Dictionary<int, Sprite> spriteDict = new Dictionary<int, Sprite>();

    public ParticleSystem[] ps; //不要combo显示区也没粒子
    public Color[] colors;
    private ParticleSystem playingPs;

    protected override void Initialize()
    {
        // These keys must exist before Show reads spriteDict, and their sprites stay null until
        // OnLanguageChange runs.
        spriteDict.Add(5, null);
        spriteDict.Add(10, null);
        spriteDict.Add(15, null);
        spriteDict.Add(20, null);
        spriteDict.Add(30, null);
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        hash = Animator.StringToHash("ComboEffectsAnim");
    }

    public bool Show(int combo, Vector3 pos, Quaternion rotation)
    {
        // Combos below 5 return false and leave the banner, the particles and the animator
        // untouched.
        if (combo < 5)
        {
            return false;
        }
        // For example, 17 fails the tests for 10 and 15 and passes the test for 20, so it gets the
        // sprite for 15 and ps[2]. Combos of 5 to 9 show the banner with no particles, and any
        // higher tier needs ps to hold at least five entries.
        if (combo < 10)
        {
            sr.sprite = spriteDict[5];
            playingPs = null;
        }
        else if (combo < 15)
        {
            sr.sprite = spriteDict[10];
            playingPs = ps[1];
        }
        else if (combo < 20)
        {
            sr.sprite = spriteDict[15];
            playingPs = ps[2];
        }
        else if (combo < 30)
        {
            sr.sprite = spriteDict[20];
            playingPs = ps[3];
        }
        else
        {
            sr.sprite = spriteDict[30];
            playingPs = ps[4];
        }
        if (playingPs != null)
        {
            // The system is stopped first, so a burst still running from an earlier combo starts
            // over.
            if (playingPs.isPlaying)
                playingPs.Stop();
            var sm = StageManager.Instance;
            // The tint changes only when nextStageColorIndex is a valid index into colors;
            // otherwise the system keeps its last start colour.
            if (sm != null && sm.nextStageColorIndex < colors.Length)
            {
                var main = playingPs.main;
                main.startColor = colors[sm.nextStageColorIndex];
            }
            playingPs.Play();
        }
        // The banner clip restarts on layer 0 at normalized time 0.01 on every call, even while it
        // is still playing.
        anim.Play(hash, 0, 0.01f);
        return true;
    }

    /// <summary>
    /// Overwrites all five tier sprites at once, looking each up by a fixed name in
    /// SimpleLocalization.
    /// </summary>
    protected override void OnLanguageChange(SystemLanguage language)
    {
        spriteDict[5] = SimpleLocalization.Instance.GetSpriteByName("Nice");
        spriteDict[10] = SimpleLocalization.Instance.GetSpriteByName("Great");
        spriteDict[15] = SimpleLocalization.Instance.GetSpriteByName("Bravo");
        spriteDict[20] = SimpleLocalization.Instance.GetSpriteByName("Amazing");
        spriteDict[30] = SimpleLocalization.Instance.GetSpriteByName("Unbelievable");
    }
}
