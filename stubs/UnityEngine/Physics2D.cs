// Stand-in for the game engine's 2D physics: rigid bodies moved on the fixed step, circle and box colliders, and trigger messages between overlapping colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float gravityScale = 1f;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// The position is set at once here; in Unity, MovePosition moves the body during the next
        /// physics update.
        /// </summary>
        public void MovePosition(Vector2 target) => position = target;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => (Vector2)transform.position + offset;

        internal abstract Vector2 Extents { get; }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
                return Vector2.Distance(Center, other.Center) <= a.ScaledRadius + b.ScaledRadius;
            Vector2 d = Center - other.Center;
            Vector2 e = Extents + other.Extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float ScaledRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        internal override Vector2 Extents => Vector2.one * ScaledRadius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents => Vector2.Scale(size / 2, transform.lossyScale);
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Moves the bodies by their velocity, then sends the trigger messages of this step.</summary>
        internal static void Step()
        {
            List<GameObject> live = Engine.LiveObjects().Where(o => o.activeInHierarchy).ToList();
            foreach (Rigidbody2D body in live.SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                // gravityScale is never applied, so dynamic bodies do not fall as they would in
                // Unity; static bodies are the only ones that do not move by their velocity.
                if (body.bodyType != RigidbodyType2D.Static) body.position += body.velocity * Time.fixedDeltaTime;
            }
            List<Collider2D> colliders = live.SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Only trigger pairs are tested. Unlike Unity, solid colliders never push each
                    // other apart and no OnCollision messages are sent.
                    if (!(a.isTrigger || b.isTrigger) || (!a.attachedRigidbody && !b.attachedRigidbody)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }
            }
            foreach (var pair in now.ToList())
            {
                string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.Item1, pair.Item2, message);
                Send(pair.Item2, pair.Item1, message);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
            {
                Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Send(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            touching = now;
        }

        private static void Send(Collider2D to, Collider2D other, string message)
        {
            if (!to || !other) return;
            foreach (MonoBehaviour b in to.GetComponents<MonoBehaviour>())
            {
                if (b.isActiveAndEnabled) Engine.Send(b, message, other);
            }
        }

        internal static void Reset() => touching.Clear();
    }

    /// <summary>The stand-in engine draws no gizmos.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    /// <summary>An orthographic camera centred on its position; the screen is 1920 by 1080.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        /// <summary>
        /// With no camera tagged MainCamera, this falls back to any active camera, whereas Unity
        /// returns null.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? Object.FindObjectOfType<Camera>();

        public float aspect => (float)pixelWidth / pixelHeight;

        public int scaledPixelHeight => pixelHeight;

        private Vector2 HalfSize => new Vector2(orthographicSize * aspect, orthographicSize);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector2 local = (Vector2)(p - transform.position);
            // The z value is passed through unchanged, while Unity gives the distance from the
            // camera in world units.
            return new Vector3(local.x / (2 * HalfSize.x) + 0.5f, local.y / (2 * HalfSize.y) + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + new Vector3((v.x - 0.5f) * 2 * HalfSize.x, (v.y - 0.5f) * 2 * HalfSize.y, 0);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
    }

    /// <summary>Keeps its settings; draws no particles.</summary>
    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }
}
