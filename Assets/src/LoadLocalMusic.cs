using UnityEngine;

public class LoadLocalMusic : MonoBehaviour
{
    public void Loadmusic()
    {
        Facade.Instance.DIYGetLocalClip();
    }

    public void ShowLocalMusic()
    {
        Facade.Instance.DIYShowLocalClipList();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
