/*
 * Rating prompt kept across scenes, whose visibility is the Canvas enabled flag. Show enables the
 * canvas and animator, restarts the animation, plays a sound and particles and fires the show
 * event. The rate and close buttons report choice 1 or 0 and call Hide, which disables both and
 * fires the hide event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PraisePanel : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    private Canvas canvas;
    [SerializeField]
    private UnityEvent onShowAction;
    [SerializeField]
    private UnityEvent onHideAction;
    [SerializeField]
    private ParticleSystem flowerParticle;
    void Awake()
    {
        canvas = GetComponent<Canvas>();
        DontDestroyOnLoad(this);
    }

    public void OnClickRateButton()
    {
        PushEventButton.PushEvent(PushEventButton.PushEventType.Click_210.ToString(), new Dictionary<string, string>() { { "r", "1" } });
        Facade.Instance.OnClickPraisePanelRate();
        Hide();
    }

    public void OnClickCloseButton()
    {
        PushEventButton.PushEvent(PushEventButton.PushEventType.Click_210.ToString(), new Dictionary<string, string>() { { "r", "0" } });
        Hide();
    }


    public void Hide()
    {
        canvas.enabled = false;
        anim.enabled = false;
        onHideAction.Invoke();
    }

    public bool IsDisplay()
    {
        return canvas.enabled;
    }

    /// <summary>
    /// -1 means the hash has not been computed yet; the first Show computes it.
    /// </summary>
    int animHash = -1;
    [ContextMenu("Show")]
    public void Show()
    {
        if (animHash == -1)
        {
            animHash = Animator.StringToHash("PraiseAnim");
        }
        canvas.enabled = true;
        anim.enabled = true;
        // Plays layer 0 from normalized time 0.001, so the animation restarts on every Show.
        anim.Play(animHash, 0, 0.001f);
        Facade.Instance.PlaySound("Crown", true);
        onShowAction.Invoke();
        flowerParticle.Play();

        PushEventButton.PushEvent(PushEventButton.PushEventType.Show_210.ToString(), new Dictionary<string, string>() { { "r", "1" } });
    }
}
