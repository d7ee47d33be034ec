using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSetupSceneButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void LoadSetupScene()
    {
        Debug.Log("LoadSetupScene");
        SceneManager.LoadScene("Setup");
    }

}
