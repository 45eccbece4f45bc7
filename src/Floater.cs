/*
 * Bobs an object up and down around its starting local position on a sine wave. A random phase per
 * object keeps copies out of step; only Amount.y is used.
 */
using System;
using UnityEngine;

public class Floater : MonoBehaviour
{
    public float Speed = 0.8f;
    public Vector3 Amount = Vector3.up*0.005f;
    public Vector3 InitPos;
    private float Seed;

    void Start()
    {
        InitPos = transform.localPosition;
        Seed = UnityEngine.Random.Range(0f, 10f);
    }
    
    void Update()
    {
        Vector3 pos = InitPos;
        pos.y += Amount.y * Mathf.Sin((Time.time+Seed)*Speed);
        transform.localPosition = pos;
    }
}
