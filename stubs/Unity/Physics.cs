// Stand-in for the Unity engine's physics: axis-aligned boxes (rotation ignored), bodies, contacts and casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Only enabled box colliders collide or are hit, and they are treated as boxes aligned with the
/// world axes. A push-out with no bounce takes the place of Unity's solver. Collisions send
/// OnCollisionEnter but never OnCollisionStay or OnCollisionExit.
/// </summary>
public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal Vector3 Min => Centre - Half;
    internal Vector3 Max => Centre + Half;
    Vector3 Centre => transform.position + Vector3.Scale(transform.lossyScale, center);
    Vector3 Half => Vector3.Scale(transform.lossyScale, size) / 2f;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1f, drag;
    public bool useGravity = true, isKinematic;
    Vector3 _force, _spin;

    public Quaternion rotation
    {
        get => transform.rotation;
        set => transform.rotation = value;
    }

    public void AddForce(Vector3 force) => _force += force;
    /// <summary>
    /// Divides by mass and applies one fixed step at once, where Unity scales torque by the body's
    /// inertia tensor.
    /// </summary>
    public void AddTorque(Vector3 torque) => _spin += torque / mass * Engine.FixedStep;

    internal void Move(float dt)
    {
        // Gravity is a fixed 9.81 downward here, where Unity reads the settable Physics.gravity.
        velocity += _force / mass * dt + (useGravity ? new Vector3(0f, -9.81f, 0f) * dt : Vector3.zero);
        velocity *= Mathf.Clamp01(1f - drag * dt);
        _force = Vector3.zero;
        transform.position += velocity * dt;
        transform.rotation = Quaternion.Euler(_spin * dt * (180f / System.MathF.PI)) * transform.rotation;
    }
}

public struct ContactPoint
{
    public Vector3 point, normal;
}

public class Collision
{
    internal ContactPoint Contact;
    public Collider collider;
    public Vector3 impulse;
    public GameObject gameObject => collider.gameObject;
    /// <summary>
    /// Always one contact, where Unity reports every contact point of the collision.
    /// </summary>
    public int contactCount => 1;
    public ContactPoint GetContact(int index) => Contact;
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;
    public Transform transform => collider.transform;
}

public static class Physics
{
    internal static HashSet<(BoxCollider, BoxCollider)> Contacts = new();
    const float Touch = 0.01f;

    internal static void Step(float dt)
    {
        foreach (var body in Engine.All<Rigidbody>().Where(b => !b.isKinematic))
            body.Move(dt);
        var boxes = Engine.All<BoxCollider>().Where(c => c.enabled).ToArray();
        var bodies = boxes.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Length; i++)
            for (int j = i + 1; j < boxes.Length; j++)
            {
                BoxCollider a = boxes[i], b = boxes[j];
                Rigidbody ra = bodies[i], rb = bodies[j];
                if ((ra == null && rb == null) || ra == rb)
                    continue;
                Vector3 low = Max(a.Min, b.Min), high = Min(a.Max, b.Max), depth = high - low;
                if (depth.x < -Touch || depth.y < -Touch || depth.z < -Touch)
                    continue;
                now.Add((a, b));
                bool began = !Contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                    Notify(a, b, ra, rb, began ? "OnTriggerEnter" : "OnTriggerStay", x => x);
                else
                    Collide(a, b, ra, rb, depth, (low + high) / 2f, began);
            }
        foreach (var (a, b) in Contacts.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && (p.Item1.isTrigger || p.Item2.isTrigger)))
            Notify(a, b, a.GetComponentInParent<Rigidbody>(), b.GetComponentInParent<Rigidbody>(), "OnTriggerExit", x => x);
        Contacts = now;
    }

    // Pushes a moving body out along the axis of least depth, then tells both sides when the contact begins.
    static void Collide(BoxCollider a, BoxCollider b, Rigidbody ra, Rigidbody rb, Vector3 depth, Vector3 point, bool began)
    {
        int axis = depth.x < depth.y && depth.x < depth.z ? 0 : depth.y < depth.z ? 1 : 2;
        var normal = new Vector3(0f, 0f);
        normal[axis] = (a.Min[axis] + a.Max[axis]) >= (b.Min[axis] + b.Max[axis]) ? 1f : -1f;
        Vector3 impulse = Vector3.zero;
        var body = ra && !ra.isKinematic ? ra : rb && !rb.isKinematic ? rb : null;
        if (body != null && depth[axis] > 0f)
        {
            Vector3 n = body == ra ? normal : -normal;
            body.transform.position += n * depth[axis];
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0f)
            {
                body.velocity -= n * into;
                impulse = n * (-into * body.mass);
            }
        }
        if (began)
            Notify(a, b, ra, rb, "OnCollisionEnter", other => new Collision
            {
                collider = other,
                impulse = impulse,
                Contact = new ContactPoint { point = point, normal = other == b ? normal : -normal }
            });
    }

    static void Notify(BoxCollider a, BoxCollider b, Rigidbody ra, Rigidbody rb, string message, System.Func<Collider, object> arg)
    {
        Engine.SendMessage(a.gameObject, message, arg(b));
        if (ra && ra.gameObject != a.gameObject)
            Engine.SendMessage(ra.gameObject, message, arg(b));
        Engine.SendMessage(b.gameObject, message, arg(a));
        if (rb && rb.gameObject != b.gameObject)
            Engine.SendMessage(rb.gameObject, message, arg(a));
    }

    static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.MathF.Min(a.x, b.x), System.MathF.Min(a.y, b.y), System.MathF.Min(a.z, b.z));
    static Vector3 Max(Vector3 a, Vector3 b) => -Min(-a, -b);

    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) =>
        Cast(ray, 0f, out hit, maxDistance, layerMask);

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
        Cast(new Ray(origin, direction), 0f, out _, maxDistance, layerMask);

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) =>
        Cast(new Ray(origin, direction), 0f, out hit, maxDistance, layerMask);

    public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask) =>
        Cast(ray, radius, out hit, maxDistance, layerMask);

    // The nearest solid box of the mask's layers, grown by the radius; a box that holds the start is passed over.
    static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
    {
        hit = default;
        Vector3 o = ray.origin, d = ray.direction, grow = Vector3.one * radius;
        // Trigger boxes are never hit here, while Unity's casts hit triggers by default.
        foreach (var box in Engine.All<BoxCollider>().Where(c => c.enabled && !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0))
        {
            Vector3 min = box.Min - grow, max = box.Max + grow;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int k = 0; k < 3; k++)
            {
                if (d[k] == 0f)
                {
                    if (o[k] < min[k] || o[k] > max[k])
                        far = -1f;
                    continue;
                }
                float t1 = (min[k] - o[k]) / d[k], t2 = (max[k] - o[k]) / d[k];
                if (System.MathF.Min(t1, t2) > near)
                {
                    near = System.MathF.Min(t1, t2);
                    axis = k;
                }
                far = System.MathF.Min(far, System.MathF.Max(t1, t2));
            }
            if (near < 0f || near > far || near > maxDistance || (hit.collider && near >= hit.distance))
                continue;
            var normal = new Vector3(0f, 0f);
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            hit = new RaycastHit { distance = near, normal = normal, point = o + d * near - normal * radius, collider = box };
        }
        return hit.collider;
    }
}
