/*
 * Makes a TextMeshPro label invisible at startup, then fades it in over one second, once, when
 * LevelData reports that time has run out.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DrownText : MonoBehaviour
{
    void Awake()
    {
        GetComponent<TextMeshProUGUI>().DOFade(0f, 0f);
    }

    void Update()
    {
        if (LevelData.Instance.Dead && !_drowned)
        {
            _drowned = true;
            GetComponent<TextMeshProUGUI>().DOFade(1f, 1f);
        }
    }

    private bool _drowned;
}
