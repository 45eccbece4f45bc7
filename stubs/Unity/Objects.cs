// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool Destroyed;

    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Takes a GameObject only: a component passed here fails the cast and throws, where Unity
    /// removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
    public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).Kept = true;

    /// <summary>
    /// Only GameObjects can be copied here, while Unity also clones a component together with its
    /// object.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var copy = Engine.Copy((GameObject)(Object)original, null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return (T)(Object)Engine.Wake(copy);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
        (T)(Object)Engine.Wake(Engine.Copy((GameObject)(Object)original, parent));
}

public class GameObject : Object
{
    internal readonly List<Component> Components = new();
    internal bool Kept;
    bool _active = true;
    public int layer;
    public Transform transform { get; }

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = (Transform)Add(typeof(Transform));
        Engine.Objects.Add(this);
    }

    public GameObject gameObject => this;
    public bool activeSelf => _active;
    public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Turning an object off sends no OnDisable here, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
        if (_active == value)
            return;
        _active = value;
        if (value && activeInHierarchy)
            Engine.Wake(this);
    }

    internal Component Add(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        Components.Add(c);
        return c;
    }

    // Without Awake: a scene's load wakes what its builder adds.
    public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

    public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        if (!activeInHierarchy && !includeInactive)
            return default;
        var found = GetComponent<T>();
        foreach (var child in transform.Children)
            if (found == null)
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
        return found;
    }

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
            if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
                return found;
        return default;
    }
}

public class Component : Object
{
    internal bool Awoken, Started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    bool _enabled = true;

    public bool enabled
    {
        get => _enabled;
        // Only turning on sends a message: turning off sends no OnDisable, where Unity does.
        set
        {
            bool turnedOn = value && !_enabled;
            _enabled = value;
            if (turnedOn && Awoken && gameObject.activeInHierarchy)
                Engine.Send(this, "OnEnable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
}

public class Transform : Component, IEnumerable
{
    internal readonly List<Transform> Children = new();
    Transform _parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent
    {
        get => _parent;
        set => SetParent(value);
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        _parent?.Children.Remove(this);
        _parent = newParent;
        newParent?.Children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
        }
    }

    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
        set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 forward => rotation * Vector3.forward;
    public int childCount => Children.Count;
    public Transform GetChild(int index) => Children[index];
    public IEnumerator GetEnumerator() => Children.GetEnumerator();
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
        return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
    }
}
