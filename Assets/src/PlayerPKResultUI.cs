/*
 * One row of a PK result: it fills in the names, scores, heads and winner crown for both sides and
 * picks the first player's frame by VIP status.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPKResultUI : MonoBehaviour
{
    /// <summary>
    /// Each array holds two entries: index 0 is the local player and index 1 the opponent.
    /// </summary>
    public Image[] playerHead;
    public Text[] playerName;
    public Text[] playerScore;
    public Image[] playerMask;
    public GameObject[] playerCrown;

    /// <summary>
    /// Static caches shared by every row; each mask is fetched from the facade once, on first use.
    /// </summary>
    public static Sprite vipMask;
    public static Sprite p1Mask;
    public void Show(Sprite p1Head, Sprite p2Head, string p1Name, string p2Name, int p1Score, int p2Score, bool vip)
    {
        // Ties give the crown to player one, matching the win rule in PKHistoryPanel.
        bool p1Win = p1Score >= p2Score;

        playerCrown[0].SetActive(p1Win);
        playerCrown[1].SetActive(!p1Win);

        // Only player one's mask changes; the opponent's keeps whatever sprite it already has.
        if (vip)
        {
            if(vipMask == null)
            {
                vipMask = Facade.Instance.GetSprite("spr_pk_vip_mask");
            }
            playerMask[0].sprite = vipMask;
        }
        else
        {
            if(p1Mask == null)
            {
                p1Mask = Facade.Instance.GetSprite("spr_pk_p1_mask");
            }
            playerMask[0].sprite = p1Mask;
        }

        playerName[0].text = p1Name;
        playerName[1].text = p2Name;

        playerScore[0].text = p1Score.ToString();
        playerScore[1].text = p2Score.ToString();

        playerHead[0].sprite = p1Head;
        playerHead[1].sprite = p2Head;

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
