// Stand-in for the Unity engine: the frame loop, scenes, coroutines, input, time and the small static services.
// Engine is the stand-in's own API, for host/ and tests/: they register scene builders and step the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine;

public static class Engine
{
    public const float FrameTime = 1f / 60f, FixedStep = 0.02f;
    public static readonly Dictionary<string, Action> Scenes = new();
    public static bool Quit;
    public static int Frame;
    internal static readonly List<GameObject> Objects = new();
    internal static string Scene, PendingScene;
    static readonly List<Coroutine> Routines = new();
    static readonly List<GameObject> ToDestroy = new();
    static readonly Dictionary<(Type, string), MethodInfo> Methods = new();
    static int _fixedSteps;

    // Ends everything, kept objects too, and starts the clock, the input and the random numbers anew.
    public static void Reset()
    {
        foreach (var o in Objects.ToArray())
            Kill(o);
        Routines.Clear();
        ToDestroy.Clear();
        Physics.Contacts.Clear();
        Input.Clear();
        Random.Reset();
        Frame = _fixedSteps = 0;
        Time.time = 0f;
        Quit = false;
        PendingScene = null;
    }

    public static void Load(string name)
    {
        foreach (var o in Objects.ToArray())
            if (!o.Kept && o.transform.parent == null)
                Kill(o);
        int first = Objects.Count;
        Scene = name;
        Scenes[name]();
        foreach (var o in Objects.Skip(first).ToArray())
            if (o.transform.parent == null && o.activeSelf)
                Wake(o);
        Console.WriteLine("scene " + name);
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Quit; i++)
            Step();
    }

    public static void Step()
    {
        Frame++;
        Time.time = Frame * FrameTime;
        foreach (var b in All<MonoBehaviour>().Where(b => !b.Started && b.enabled && b.gameObject.activeInHierarchy))
        {
            b.Started = true;
            if (Send(b, "Start") is IEnumerator routine)
                b.StartCoroutine(routine);
        }
        Time.deltaTime = FixedStep;
        while ((_fixedSteps + 1) * FixedStep <= Time.time + 1e-5f)
        {
            _fixedSteps++;
            SendAll("FixedUpdate");
            Physics.Step(FixedStep);
        }
        Time.deltaTime = FrameTime;
        SendAll("Update");
        foreach (var agent in All<NavMeshAgent>().Where(a => a.enabled))
            agent.Move(FrameTime);
        foreach (var r in Routines.ToArray())
            if (!r.Owner || !r.Advance())
                Routines.Remove(r);
        SendAll("LateUpdate");
        foreach (var o in ToDestroy)
            Kill(o);
        ToDestroy.Clear();
        if (PendingScene != null)
        {
            string name = PendingScene;
            PendingScene = null;
            Load(name);
        }
    }

    // The components of that type on active objects.
    public static List<T> All<T>() =>
        Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToList();

    static void SendAll(string message)
    {
        foreach (var b in All<MonoBehaviour>())
            if (b.Started && b.enabled && b.gameObject.activeInHierarchy)
                Send(b, message);
    }

    internal static object Send(Component c, string message, object arg = null)
    {
        var key = (c.GetType(), message);
        if (!Methods.TryGetValue(key, out var method))
            Methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method == null)
            return null;
        var args = method.GetParameters().Length == 0 ? null : new[] { arg };
        return method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    // A message to every script on the object, as a collision or a trigger sends it.
    internal static void SendMessage(GameObject target, string message, object arg)
    {
        foreach (var b in target.Components.OfType<MonoBehaviour>().ToArray())
            Send(b, message, arg);
    }

    internal static GameObject Wake(GameObject g)
    {
        foreach (var c in g.Components.ToArray())
            Wake(c);
        foreach (var child in g.transform.Children.ToArray())
            if (child.gameObject.activeSelf)
                Wake(child.gameObject);
        return g;
    }

    internal static void Wake(Component c)
    {
        if (!c.Awoken)
        {
            c.Awoken = true;
            Send(c, "Awake");
        }
        if (c is Behaviour b && b.enabled)
            Send(c, "OnEnable");
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var r = new Coroutine { Owner = owner };
        r.Stack.Push(routine);
        if (r.Advance())
            Routines.Add(r);
        return r;
    }

    internal static void Destroy(GameObject g) => ToDestroy.Add(g);

    /// <summary>
    /// Destroying here sends no OnDisable or OnDestroy message, unlike Unity, which sends both to
    /// the scripts of a destroyed object.
    /// </summary>
    static void Kill(GameObject g)
    {
        foreach (var child in g.transform.Children.ToArray())
            Kill(child.gameObject);
        g.Destroyed = true;
        g.Components.ForEach(c => c.Destroyed = true);
        g.transform.parent?.Children.Remove(g.transform);
        Objects.Remove(g);
    }

    // Copies a hierarchy; fields that point into the original point into the copy.
    internal static GameObject Copy(GameObject original, Transform parent)
    {
        // Every instance field is copied, private and unserialized ones too, unlike Unity's
        // Instantiate, which copies only serialized fields.
        var map = new Dictionary<object, object>();
        var copy = Clone(original, parent, map);
        foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(pair.Key);
                    if (value is Object[] array)
                    {
                        var mapped = (Object[])array.Clone();
                        for (int i = 0; i < mapped.Length; i++)
                            mapped[i] = mapped[i] is null ? null : (Object)map.GetValueOrDefault(mapped[i], mapped[i]);
                        value = mapped;
                    }
                    else if (value is Object)
                        value = map.GetValueOrDefault(value, value);
                    field.SetValue(pair.Value, value);
                }
        return copy;
    }

    static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
    {
        var g = new GameObject(original.name) { layer = original.layer };
        g.SetActive(original.activeSelf);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = original.transform.localPosition;
        g.transform.localRotation = original.transform.localRotation;
        g.transform.localScale = original.transform.localScale;
        map[original] = g;
        map[original.transform] = g.transform;
        foreach (var c in original.Components.Where(c => !(c is Transform)))
            map[c] = g.Add(c.GetType());
        foreach (var child in original.transform.Children)
            Clone(child.gameObject, g.transform, map);
        return g;
    }
}

public class Coroutine
{
    internal MonoBehaviour Owner;
    internal readonly Stack<IEnumerator> Stack = new();

    // Runs up to the next yield that waits; false once the routine has ended.
    internal bool Advance()
    {
        while (Stack.Count > 0)
        {
            var e = Stack.Peek();
            if (!e.MoveNext())
                Stack.Pop();
            else if (e.Current is IEnumerator inner)
                Stack.Push(inner);
            else
                return true;
        }
        return false;
    }
}

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
}

public class WaitForSeconds : CustomYieldInstruction
{
    readonly float _end;
    public WaitForSeconds(float seconds) => _end = Time.time + seconds;
    public override bool keepWaiting => Time.time < _end - 1e-4f;
}

// There is no time scale here, so real time is game time.
public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float seconds) : base(seconds) { }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; } = Engine.FrameTime;
}

public static class Input
{
    static readonly Dictionary<string, float> Axes = new();
    static readonly Dictionary<string, int> DownFrames = new();
    public static Vector3 mousePosition { get; set; }
    /// <summary>
    /// An axis or button that was never set reads here as 0 or as not held; Unity throws an
    /// ArgumentException for a name not defined in its input settings.
    /// </summary>
    public static float GetAxisRaw(string axis) => Axes.GetValueOrDefault(axis);
    public static bool GetButton(string button) => DownFrames.ContainsKey(button);
    public static bool GetButtonDown(string button) => DownFrames.TryGetValue(button, out int frame) && frame == Engine.Frame;
    public static void SetAxis(string axis, float value) => Axes[axis] = value;

    // Set between frames: a button pressed now went down in the next frame.
    public static void SetButton(string button, bool down)
    {
        if (!down)
            DownFrames.Remove(button);
        else if (!DownFrames.ContainsKey(button))
            DownFrames[button] = Engine.Frame + 1;
    }

    internal static void Clear()
    {
        Axes.Clear();
        DownFrames.Clear();
        mousePosition = default;
    }
}

public static class Random
{
    /// <summary>
    /// The seed is fixed at 1, also after Reset, so every run gives the same numbers; Unity seeds
    /// its generator differently on each start.
    /// </summary>
    static System.Random _random = new System.Random(1);
    internal static void Reset() => _random = new System.Random(1);
    public static int Range(int min, int max) => _random.Next(min, max);
    public static float Range(float min, float max) => min + value * (max - min);
    public static float value => (float)_random.NextDouble();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static void Quit()
    {
        Console.WriteLine("quit");
        Engine.Quit = true;
    }
}

public static class LayerMask
{
    static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { ["Default"] = 0 };

    public static int NameToLayer(string name)
    {
        // An unknown layer name gets the next number from 8 up here, while Unity returns -1 for a
        // layer that is not defined.
        if (!Layers.TryGetValue(name, out int layer))
            Layers[name] = layer = Layers.Count + 7;
        return layer;
    }
}

public class Camera : Behaviour
{
    public static Camera main => Engine.All<Camera>().FirstOrDefault();

    // Straight above the floor: screen (x, y) is world (x, z).
    public Ray ScreenPointToRay(Vector3 screen) =>
        new Ray(new Vector3(screen.x, transform.position.y, screen.y), new Vector3(0f, -1f, 0f));
}
