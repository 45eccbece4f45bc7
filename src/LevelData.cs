/*
 * Holds level settings and tracks elapsed time as a fraction of Time seconds in RelativeTime. Dead
 * turns true once that fraction reaches 1, e.g. after 100 seconds by default.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public float Time = 100f;
    public float MoraleTarget = 0.3f;

    public float RelativeTime;
    public bool Dead => RelativeTime >= 1f;
    public static LevelData Instance;
    private float _startTime;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _startTime = UnityEngine.Time.time;
    }

    void Update()
    {
        RelativeTime = (UnityEngine.Time.time - _startTime)/Time;
    }
}
