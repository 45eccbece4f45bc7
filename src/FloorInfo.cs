/*
 * Shows the active scene's name in a TextMeshPro label at start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FloorInfo : MonoBehaviour
{
    public void Start()
    {
        GetComponent<TextMeshProUGUI>().text = SceneManager.GetActiveScene().name;
    }
}
