/*
 * Offers one public method that asks Unity to close the application.
 */
using UnityEngine;

public class Quitter : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
