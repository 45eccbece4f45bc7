using UnityEngine;
using UnityEngine.SceneManagement;

public class Resetter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Reload()
    {
        SceneManager.LoadScene("Start");
    }
}
