// Stand-in for the Unity engine: vectors, rotations, colours and maths (plain, System.Numerics underneath).
using System;

namespace UnityEngine;

/// <summary>
/// Vectors, rotations, colours and maths follow Unity's formulas, with each rotation held as a
/// System.Numerics quaternion.
/// </summary>
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0f)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => default;
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    /// <summary>
    /// Any index other than 0 or 1 reads or writes z, where Unity throws for an index outside 0 to
    /// 2.
    /// </summary>
    public float this[int i]
    {
        get => i == 0 ? x : i == 1 ? y : z;
        set
        {
            if (i == 0) x = value;
            else if (i == 1) y = value;
            else z = value;
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
    public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static Vector3 Reflect(Vector3 v, Vector3 normal) => v - 2f * Dot(v, normal) * normal;

    public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxDistance)
    {
        Vector3 v = to - from;
        float m = v.magnitude;
        return m <= maxDistance || m == 0f ? to : from + v / m * maxDistance;
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    const float Rad = MathF.PI / 180f;
    System.Numerics.Quaternion _q;

    Quaternion(System.Numerics.Quaternion q)
    {
        _q = q;
    }

    public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);

    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));

    public static Quaternion Euler(Vector3 angles) => Euler(angles.x, angles.y, angles.z);

    // The up vector is always the world's up.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up = default)
    {
        if (forward.sqrMagnitude < 1e-10f)
            return identity;
        float flat = MathF.Sqrt(forward.x * forward.x + forward.z * forward.z);
        return Euler(MathF.Atan2(-forward.y, flat) / Rad, MathF.Atan2(forward.x, forward.z) / Rad, 0f);
    }

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1f, 0f);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1f, 1f))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
        }
    }

    static float Degrees(float radians) => (radians / Rad + 360f) % 360f;

    public static Quaternion Inverse(Quaternion q) => new Quaternion(System.Numerics.Quaternion.Inverse(q._q));

    public static float Angle(Quaternion a, Quaternion b) =>
        2f * MathF.Acos(MathF.Min(MathF.Abs(System.Numerics.Quaternion.Dot(a._q, b._q)), 1f)) / Rad;

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees)
    {
        float angle = Angle(from, to);
        return angle == 0f ? to : new Quaternion(System.Numerics.Quaternion.Slerp(from._q, to._q, MathF.Min(1f, maxDegrees / angle)));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a._q * b._q);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), q._q);
        return new Vector3(r.X, r.Y, r.Z);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1f, 1f, 1f);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    public static Color green => new Color(0f, 1f, 0f);
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp01((value - a) / (b - a));
}

public class SpaceAttribute : Attribute
{
}
