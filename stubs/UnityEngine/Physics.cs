// Part of the stand-in for the Unity engine: simple physics (gravity and velocity, a falling body resting on a solid collider below it, trigger overlaps of boxes and circles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [NonSerialized]
        Vector2 m_Velocity;
        [NonSerialized]
        internal bool m_Sleeping;

        public float gravityScale = 1f;
        public bool isKinematic;
        public float inertia;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                m_Sleeping = m_Sleeping && value == Vector2.zero;
            }
        }

        public void Sleep()
        {
            m_Sleeping = true;
            m_Velocity = Vector2.zero;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }
    }

    /// <summary>
    /// A 3D body is never moved here: Step uses it only to choose which collider pairs send trigger
    /// messages, whereas Unity simulates it.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                {
                    Rigidbody2D rb = t.m_GameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // The world box around the collider (min and max corners).
        internal virtual void Box(out Vector2 min, out Vector2 max)
        {
            min = max = transform.position;
        }

        internal Vector2 Corner(Vector2 local, ref Vector2 min, ref Vector2 max)
        {
            Vector2 p = transform.TransformPoint(local);
            min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
            max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            return p;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            Vector2 h = size * 0.5f;
            Corner(offset + new Vector2(-h.x, -h.y), ref min, ref max);
            Corner(offset + new Vector2(h.x, -h.y), ref min, ref max);
            Corner(offset + new Vector2(-h.x, h.y), ref min, ref max);
            Corner(offset + new Vector2(h.x, h.y), ref min, ref max);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public Vector2 offset;
        public float radius = 0.5f;

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                {
                    Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                Vector3 h = size * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                }
                return b;
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static Dictionary<long, object[]> contacts = new Dictionary<long, object[]>();

        internal static void Reset()
        {
            contacts.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        static bool Live(Component c)
        {
            Behaviour b = c as Behaviour;
            Collider c3 = c as Collider;
            return !c.m_Destroyed && c.m_GameObject.activeInHierarchy && (b == null || b.enabled) && (c3 == null || c3.enabled);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D;
            CircleCollider2D cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                return (ca.WorldCenter - cb.WorldCenter).sqrMagnitude < r * r;
            }
            if (ca != null || cb != null)
            {
                CircleCollider2D circle = ca ?? cb;
                Vector2 min;
                Vector2 max;
                (ca != null ? b : a).Box(out min, out max);
                Vector2 c = circle.WorldCenter;
                Vector2 nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
                float radius = circle.WorldRadius;
                return (nearest - c).sqrMagnitude < radius * radius;
            }
            Vector2 amin, amax, bmin, bmax;
            a.Box(out amin, out amax);
            b.Box(out bmin, out bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Bounds x = a.WorldBounds;
            Bounds y = b.WorldBounds;
            return x.min.x < y.max.x && y.min.x < x.max.x && x.min.y < y.max.y && y.min.y < x.max.y && x.min.z <= y.max.z && y.min.z <= x.max.z;
        }

        // How far a falls through b: the lift that puts a back on top of b (0 when a is not above and on b).
        static float Depth(Collider2D a, Collider2D b)
        {
            Vector2 amin, amax, bmin, bmax;
            a.Box(out amin, out amax);
            b.Box(out bmin, out bmax);
            if ((amin.y + amax.y) <= (bmin.y + bmax.y) || !Overlap(a, b))
            {
                return 0f;
            }
            CircleCollider2D ca = a as CircleCollider2D;
            CircleCollider2D cb = b as CircleCollider2D;
            if (ca != null || cb != null)
            {
                // The circle's centre against the other's nearest point across, or the other circle's centre.
                CircleCollider2D circle = ca ?? cb;
                float r = ca != null && cb != null ? ca.WorldRadius + cb.WorldRadius : circle.WorldRadius;
                Vector2 c = circle.WorldCenter;
                Vector2 o = ca != null && cb != null ? cb.WorldCenter : ca != null ? new Vector2(Mathf.Clamp(c.x, bmin.x, bmax.x), bmax.y) : new Vector2(Mathf.Clamp(c.x, amin.x, amax.x), amin.y);
                float dx = c.x - o.x;
                float rise = (float)Math.Sqrt(Math.Max(0f, r * r - dx * dx));
                return ca != null ? o.y + rise - c.y : c.y + rise - o.y;
            }
            return bmax.y - amin.y;
        }

        // A body falling onto a solid (non-trigger) collider of another body, or of none, stops on it, as the lowest first.
        static void Rest(List<Collider2D> colliders)
        {
            List<Collider2D> solid = colliders.FindAll(c => !c.isTrigger);
            solid.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
            foreach (Collider2D a in solid)
            {
                Rigidbody2D rb = a.attachedRigidbody;
                if (rb == null || rb.isKinematic || rb.m_Sleeping || rb.velocity.y >= 0f)
                {
                    continue;
                }
                foreach (Collider2D b in solid)
                {
                    Rigidbody2D other = b.attachedRigidbody;
                    float lift = other != rb ? Depth(a, b) : 0f;
                    if (lift > 0f)
                    {
                        rb.transform.position += new Vector3(0f, lift, 0f);
                        rb.velocity = new Vector2(rb.velocity.x, other != null && !other.m_Sleeping ? Math.Min(0f, other.velocity.y) : 0f);
                    }
                }
            }
        }

        // Moves the bodies, then sends the trigger messages of the overlaps that began, go on or ended.
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            List<Collider> colliders3D = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    Rigidbody2D rb = c as Rigidbody2D;
                    // A kinematic body keeps its velocity but feels no gravity.
                    if (rb != null && !rb.m_Sleeping)
                    {
                        if (!rb.isKinematic)
                        {
                            rb.velocity += gravity * rb.gravityScale * dt;
                        }
                        go.transform.position += (Vector3)(rb.velocity * dt);
                    }
                    if (c is Collider2D && Live(c))
                    {
                        colliders.Add((Collider2D)c);
                    }
                    if (c is Collider && Live(c))
                    {
                        colliders3D.Add((Collider)c);
                    }
                }
            }
            Rest(colliders);
            Dictionary<long, object[]> now = new Dictionary<long, object[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null) && a.attachedRigidbody != b.attachedRigidbody && Overlap(a, b))
                    {
                        now[Key(a, b)] = new object[] { a, b };
                    }
                }
            }
            for (int i = 0; i < colliders3D.Count; i++)
            {
                for (int j = i + 1; j < colliders3D.Count; j++)
                {
                    Collider a = colliders3D[i];
                    Collider b = colliders3D[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null) && a.attachedRigidbody != b.attachedRigidbody && Overlap(a, b))
                    {
                        now[Key(a, b)] = new object[] { a, b };
                    }
                }
            }
            Dictionary<long, object[]> before = contacts;
            contacts = now;
            foreach (KeyValuePair<long, object[]> p in now)
            {
                Notify(p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<long, object[]> p in before)
            {
                // An overlap ended by a collider's destruction or disabling sends nothing.
                if (!now.ContainsKey(p.Key) && Live((Component)p.Value[0]) && Live((Component)p.Value[1]))
                {
                    Notify(p.Value, "Exit");
                }
            }
        }

        static long Key(Object a, Object b)
        {
            return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
        }

        static void Notify(object[] pair, string phase)
        {
            Component a = (Component)pair[0];
            Component b = (Component)pair[1];
            string message = "OnTrigger" + phase + (a is Collider2D ? "2D" : "");
            Tell(a, message, b);
            Tell(b, message, a);
        }

        // To the collider's object, and to its rigidbody's object if that is another one.
        static void Tell(Component self, string message, Component other)
        {
            if (self.m_Destroyed || other.m_Destroyed)
            {
                return;
            }
            Engine.SendMessage(self.m_GameObject, message, other);
            Collider2D c2 = self as Collider2D;
            Component rb = c2 != null ? (Component)c2.attachedRigidbody : ((Collider)self).attachedRigidbody;
            if (rb != null && rb.m_GameObject != self.m_GameObject)
            {
                Engine.SendMessage(rb.m_GameObject, message, other);
            }
        }

        /// <summary>
        /// Each collider is tested by its world-aligned box, so a point near the corner of a
        /// circle's box, or beside a rotated box, counts as overlapping, unlike Unity, which tests
        /// the collider's true shape.
        /// </summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (Live(c))
                    {
                        Vector2 cmin, cmax;
                        c.Box(out cmin, out cmax);
                        if (cmin.x <= max.x && min.x <= cmax.x && cmin.y <= max.y && min.y <= cmax.y)
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }
}
