// Stand-in for the Unity engine: its SceneManagement, AI, UI, 2D Animation and TextMeshPro parts.

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene, agent and UI parts keep only the fields the game reads, and the agent's path is ready
    /// at once.
    /// </summary>
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string name) => Engine.PendingScene = name;
        public static Scene GetActiveScene() => new Scene { name = Engine.Scene };
    }
}

namespace UnityEngine.AI
{
    // No navmesh: the agent walks straight toward its destination, over the floor plane, through walls.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public Vector3 velocity;
        public bool hasPath;
        Vector3 _destination;
        /// <summary>
        /// Always false here, while in Unity a path asked for by SetDestination can stay pending
        /// for some frames.
        /// </summary>
        public bool pathPending => false;
        public Vector3 steeringTarget => _destination;
        public float remainingDistance => hasPath ? Flat(_destination - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            // Always succeeds here, where Unity returns false when no navmesh point lies near the
            // target.
            return true;
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        internal void Move(float dt)
        {
            Vector3 to = Flat(_destination - transform.position);
            velocity = hasPath && to.magnitude > stoppingDistance ? to.normalized * speed : Vector3.zero;
            if (velocity.magnitude * dt >= to.magnitude)
            {
                transform.position += to;
                velocity = Vector3.zero;
            }
            transform.position += velocity * dt;
            hasPath = velocity != Vector3.zero;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float _fillAmount = 1f;
        public Color color = Color.white;

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Scrollbar : Behaviour
    {
        float _size;

        public float size
        {
            get => _size;
            set => _size = Mathf.Clamp01(value);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}

namespace UnityEngine.Experimental.U2D.Animation
{
    public class SpriteSkin : Behaviour
    {
    }
}
