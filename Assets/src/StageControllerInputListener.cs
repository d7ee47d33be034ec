/*
 * Turns first-finger touches into stage input. A touch that begins while no UI object is selected
 * calls HandleStageInput with the screen position, and down pairs it with HandleStageInputEnd when
 * that touch ends. It also wires the pause button and sets the pause icon to black or white
 * depending on the current stage's style.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class StageControllerInputListener : MonoBehaviour
{

    public GameObject pauseButton;
    public Image pausebuttoncolor;
    private EventSystem eventSystem;
    private bool down = false;
    void Start()
    {
        pauseButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Facade.Instance.ShowPausePanelAndPasue();
        });
        eventSystem = EventSystem.current;

    }

    public  void OnEnable()
    {
        if (Facade.Instance.NowStage().chinesestyle)
        {
            pausebuttoncolor.color =Color.black;
        }
        else
        {
            pausebuttoncolor.color = Color.white;
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A touch that begins while a UI object is selected leaves down false, so its end
                // is ignored too.
                if (eventSystem.currentSelectedGameObject == null)
                {
                    down = true;
                    Facade.Instance.HandleStageInput(Input.GetTouch(0).position);
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            { 
                if (down == true)
                {
                    down = false;
                    Facade.Instance.HandleStageInputEnd();
                }
            }
        }
    }
}
