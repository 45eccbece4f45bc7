/*
 * Fades a screen Image from opaque to clear over Duration when the scene starts. Fade is a
 * coroutine that callers can yield on to fade it back to opaque. Instance is the last Fader
 * awakened.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    public static Fader Instance;
    public float Duration = 0.5f;

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        yield return GetComponent<Image>().DOFade(1f, 0f).WaitForCompletion();
        yield return GetComponent<Image>().DOFade(0f, Duration).WaitForCompletion();
    }

    public IEnumerator Fade()
    {
        yield return GetComponent<Image>().DOFade(1f, Duration).WaitForCompletion();
    }
}
