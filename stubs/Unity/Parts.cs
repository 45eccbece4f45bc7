// Stand-in for the Unity engine's renderers, sound, particles, UI, TextMeshPro and 2D animation parts.
// Nothing is drawn or heard: each part keeps the state that a screen or a speaker would show, and a sound prints a line.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Material
{
    public Color color;
}

public class Renderer : Component
{
    public bool enabled = true;
    public Material material = new Material { color = Color.white };
}

public class MeshRenderer : Renderer
{
}

// Missing art: a blank placeholder with a name.
public class Sprite : Object
{
    public Sprite(string name) => this.name = name;
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
}

public class LineRenderer : Renderer
{
    Vector3[] _points = new Vector3[0];

    public int positionCount
    {
        get => _points.Length;
        set => Array.Resize(ref _points, value);
    }

    public void SetPosition(int index, Vector3 position) => _points[index] = position;
    public Vector3 GetPosition(int index) => _points[index];
}

public class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }

    public void Play()
    {
        Console.WriteLine("sound " + gameObject.name);
        isPlaying = true;
    }

    public void Stop() => isPlaying = false;
}

public class ParticleSystem : Component
{
    public int particleCount;
    public ExternalForcesModule externalForces { get; } = new ExternalForcesModule();
    public void Emit(int count) => particleCount += count;

    public class ExternalForcesModule
    {
        public ParticleSystemGameObjectFilter influenceFilter;
        public readonly List<ParticleSystemForceField> Influences = new();
        public void RemoveAllInfluences() => Influences.Clear();
        public void AddInfluence(ParticleSystemForceField field) => Influences.Add(field);
    }
}

public class ParticleSystemForceField : Behaviour
{
}

public enum ParticleSystemGameObjectFilter
{
    LayerMask,
    List,
    LayerMaskAndList
}

public struct ParticleCollisionEvent
{
}
