/*
 * On Awake, each direct child whose name contains "gameobject" in any letter case may get a
 * prefab, with chance Probability. The random prefab is placed at the child's origin with a random
 * turn around the vertical axis, keeping its x tilt.
 */
using UnityEngine;

public class RandomFloatingObjects : MonoBehaviour
{
    public GameObject[] Prefabs;
    public float Probability = 0.4f;

    private void Awake()
    {
        foreach (Transform t in transform)
        {
            if (t.gameObject.name.ToLower().Contains("gameobject") && Random.value < Probability)
            {
                var obj = Instantiate(Prefabs[Random.Range(0, Prefabs.Length)], t);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.rotation = Quaternion.Euler(obj.transform.eulerAngles.x, 360f*Random.value, 0f);
            }
        }
    }
}
