/*
 * Routes one drag gesture to either an outer ScrollRect or a nested child ScrollRect, switching
 * between them mid-drag by drag direction and by where each is scrolled. Every switch ends the
 * drag on the active rect, stops its inertia and begins a drag on the other with the same event,
 * so only one rect moves at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectGroup : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{

    [Header("Setup")]
    public ScrollRect sr;
    public ScrollRect srchild;

    [Header("Runtime")]
    public ScrollRect currentSR;


	// Use this for initialization
	void Start () {
        currentSR = sr;
	}
	
	public void OnBeginDrag(PointerEventData eventData)
    {
        currentSR.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        currentSR.OnDrag(eventData);
        // A negative delta.y moves content down: the child takes over while it is below its top
        // (1), and hands control back to the outer rect, pinned at the top, once it gets there.
        if (eventData.delta.y<0)
        {
            if (currentSR == sr && srchild.verticalNormalizedPosition < 1f)
            {
                currentSR.OnEndDrag(eventData);
                currentSR.StopMovement();
                currentSR = srchild;
                currentSR.OnBeginDrag(eventData);
                return;
            }
            if (currentSR == srchild && srchild.verticalNormalizedPosition >= 1f)
            {
                currentSR.OnEndDrag(eventData);
                currentSR.StopMovement();
                currentSR.verticalNormalizedPosition = 1f;
                currentSR = sr;
                currentSR.OnBeginDrag(eventData);
                return;
            }
        }
        else {
            // Otherwise the drag moves content up: when the outer rect reaches its bottom (0) the
            // child takes over, and the outer rect regains control while it is above its bottom.
            if (currentSR == sr && sr.verticalNormalizedPosition <= 0f)
            {
                currentSR.OnEndDrag(eventData);
                currentSR.StopMovement();
                currentSR.verticalNormalizedPosition = 0f;
                currentSR = srchild;
                currentSR.OnBeginDrag(eventData);
                return;
            }
            if (currentSR == srchild && sr.verticalNormalizedPosition > 0)
            {
                currentSR.OnEndDrag(eventData);
                currentSR.StopMovement();
                currentSR = sr;
                currentSR.OnBeginDrag(eventData);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        currentSR.OnEndDrag(eventData);
        // Saves the scroll position after every finished drag.
        Facade.Instance.SaveScrollPos();


    }
}
