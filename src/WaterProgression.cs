/*
 * Each frame places Level between Min and Max by RelativeTime, unclamped so it can pass either
 * end, then widens waterBody as Level rises.
 */
using UnityEngine;

public class WaterProgression : MonoBehaviour
{

    public Transform Level;
    public Transform Min, Max;
    public Transform MinWidth, MaxWidth;
    public Transform waterBody;

    public void Update()
    {
        Level.transform.position = Vector3.LerpUnclamped(Min.position, Max.position, LevelData.Instance.RelativeTime);
        // Fraction of the rise from Min's height to world y 0, clamped; Min at y -4 and Level at
        // -1 gives 0.75.
        float curr = Mathf.Clamp(Mathf.InverseLerp(Min.position.y, 0, Level.transform.position.y), 0, 1);

        waterBody.localScale = new Vector3(Mathf.Lerp(MinWidth.position.x, MaxWidth.position.x, curr), waterBody.localScale.y, waterBody.localScale.z);
    }

}
