/*
 * Holds an object's world rotation at its starting local rotation. When p is set, it also keeps
 * the object at its starting offset from the parent in world axes, ignoring the parent's turning.
 */
using UnityEngine;

public class ConstantWorldRotation : MonoBehaviour
{
    public bool p = true;
    private Quaternion _rotation;
    private Vector3 _positionOffset;
    
    void Awake()
    {
        _rotation = transform.localRotation;
        _positionOffset = transform.localPosition;
    }
    
    void LateUpdate()
    {
        transform.rotation = _rotation;

        if (p)
        {
            transform.position = transform.parent.position + _positionOffset;
        }
    }
}
