/*
 * Confirmation shown after VIP is granted; closing goes through Facade's CloseVipGetPanel.
 */
using UnityEngine;

public class VIPSuccessPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void ClosePanel()
    {
        Facade.Instance.CloseVipGetPanel();
    }

    public void Facebook()
    {
    }

    public void Line()
    {
    }

    public void KaKao()
    {
    }
}
