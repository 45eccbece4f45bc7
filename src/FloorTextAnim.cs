/*
 * Places Text at Pos1, waits one second, then moves it to Pos2 over one second with cubic
 * ease-in-out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FloorTextAnim : MonoBehaviour
{
    public Transform Text;
    public Transform Pos1;
    public Transform Pos2;
    
    IEnumerator Start()
    {
        Text.position = Pos1.position;
        yield return new WaitForSeconds(1f);
        yield return Text.DOMove(Pos2.position, 1f).SetEase(Ease.InOutCubic).WaitForCompletion();
    }
}
