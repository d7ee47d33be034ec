/*
 * Comeback panel for returning players. Show fills each stage button from the matching parameter
 * and hides buttons beyond the parameter count, then displays the panel and logs a show event.
 * Closing the panel blocks UI raycasts, grants 15 energy and 750 diamonds flying from
 * diamondTransf to the player item panel, then queues an action that lifts the block.
 */
using UnityEngine;

public class OldUserComebackPanel : MonoBehaviour
{

    public Transform diamondTransf;

    [SerializeField]
    ComebackPanelUnlockedStageButton[] stage;

    public void Show(UnlockStageParam[] param)
    {
        for (int i = 0; i != stage.Length; i++)
        {
            if (i >= param.Length)
            {
                stage[i].Hide();
            }
            else
            {
                stage[i].Show(param[i].id, param[i].stageName, param[i].author,param[i].sprite);
            }
        }
        gameObject.SetActive(true);
        PushEventButton.PushEvent(PushEventButton.PushEventType.Show_OldUserPanel.ToString(),null);
    }

    public void ClosePanelAndPlayFlyDiamond()
    {
        gameObject.SetActive(false);

        Facade.Instance.ShowBlockUIRaycastPanel();
		Facade.Instance.EnergyUP(15);
        Facade.Instance.OnDidGive_FreeDiamonds(diamondTransf, Facade.Instance.PlayerItemPanelDiamondImageTransf, 750);
        // Queued after the diamond reward so that the raycast block is lifted only when the queue
        // reaches this action.
        Facade.Instance.actionQueue.PushAction((t) =>
        {
            Facade.Instance.DisableBlockUIRaycastPanel();
            return true;
        });
    }
}
