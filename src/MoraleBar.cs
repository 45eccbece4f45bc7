/*
 * Sizes a scrollbar handle to the player's morale. It places the target marker between the left
 * and right anchors at the MoraleTarget fraction, e.g. 0.3 is 30% of the way.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoraleBar : MonoBehaviour
{
    public GameObject MoraleTarget;
    public GameObject MoraleTargetLeft;
    public GameObject MoraleTargetRight;

    private Scrollbar _scrollbar;
    void Awake()
    {
        _scrollbar = GetComponent<Scrollbar>();
    }

    void Update()
    {
        _scrollbar.size = Player.Instance.Morale;
        MoraleTarget.transform.position = Vector3.Lerp(MoraleTargetLeft.transform.position, MoraleTargetRight.transform.position, LevelData.Instance.MoraleTarget);
    }
}
