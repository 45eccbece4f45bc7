/*
 * StartGame fades out through the assigned Fader, then loads scene 1F and resets the shared morale
 * to 0.1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Starter : MonoBehaviour
{

    public Fader Fader;

    public void StartGame()
    {
        StartCoroutine(DoStartGame());
    }

    public IEnumerator DoStartGame()
    {
        yield return Fader.Fade();
        SceneManager.LoadScene("1F");
        Statics.Morale = .1f;
    }

}
