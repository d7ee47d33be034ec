/*
 * Clicking this element makes the stage menu panel run UpdateTabInsCount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class MusicListTabUpdateInsCount : MonoBehaviour,IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Facade.Instance.uiManager.stageMenuPanel.UpdateTabInsCount();   
    }
}
