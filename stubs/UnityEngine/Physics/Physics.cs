// Stand-in for UnityEngine's Physics, Ray, RaycastHit, LayerMask and Collision: rays tested against
// collider world bounds (AABBs), and a per-frame step that sends trigger/collision messages for
// overlapping colliders where one side has a Rigidbody. No dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        // The project's layer names (see GameLayer in src/GameEnums.cs); "Obstacle" is only named
        // in code, so it gets the next free index.
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
            { "UI", 8 }, { "Screen", 9 }, { "Dress_Effect", 10 }, { "Transition", 11 },
            { "Environment", 12 }, { "SceneContent", 13 }, { "InteractArea", 14 }, { "Obstacle", 15 },
        };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public class Collision
    {
        /// <summary>
        /// Holds only the other collider, with none of the contact points, impulse or relative
        /// velocity that Unity's Collision carries.
        /// </summary>
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        { RaycastHit hit; return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }

        // Hits sorted by distance (Unity leaves RaycastAll unsorted; sorted is one valid order).
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var result = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance)) result.Add(hit);
            }
            result.Sort((a, b) => a.distance.CompareTo(b.distance));
            return result.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        { RaycastHit hit; return Linecast(start, end, out hit, layerMask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        internal static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        // ---- per-frame contact step -------------------------------------------------------------

        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool trigger;
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            }
        }

        static HashSet<Pair> s_Contacts = new HashSet<Pair>();
        static bool s_HookAdded;

        // Called by the host's frame step once per frame before Update.
        internal static void Step()
        {
            if (!s_HookAdded) { s_HookAdded = true; Host.ResetHooks.Add(() => s_Contacts = new HashSet<Pair>()); }

            List<Collider> cols = ActiveColliders();
            var bounds = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++) bounds[i] = cols[i].bounds;

            var now = new HashSet<Pair>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Any Rigidbody counts, kinematic or not, so here a pair of kinematic bodies,
                    // or a kinematic body and a static collider, gets OnCollision messages, which
                    // Unity sends only when one side is a non-kinematic body.
                    if (ra == null && rb == null) continue;
                    if (ra != null && ReferenceEquals(ra, rb)) continue;
                    // Overlapping world bounding boxes stand for contact, so shapes that touch
                    // only within their boxes, such as two sphere corners, still enter and stay.
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    now.Add(new Pair { a = a, b = b, trigger = a.isTrigger || b.isTrigger });
                }

            var previous = s_Contacts;
            s_Contacts = now;
            foreach (Pair p in now)
            {
                bool stay = previous.Contains(p);
                Send(p, p.trigger ? (stay ? "OnTriggerStay" : "OnTriggerEnter") : (stay ? "OnCollisionStay" : "OnCollisionEnter"));
            }
            foreach (Pair p in previous)
            {
                if (now.Contains(p)) continue;
                // Like Unity, a contact whose collider was destroyed or disabled ends silently.
                if (p.a == null || p.b == null || !p.a.enabled || !p.b.enabled) continue;
                if (!p.a.gameObject.activeInHierarchy || !p.b.gameObject.activeInHierarchy) continue;
                Send(p, p.trigger ? "OnTriggerExit" : "OnCollisionExit");
            }
        }

        static void Send(Pair p, string message)
        {
            bool trigger = message.StartsWith("OnTrigger", StringComparison.Ordinal);
            Deliver(p.a, p.b, message, trigger);
            Deliver(p.b, p.a, message, trigger);
        }

        // Sends the message to the receiver collider's object and, if different, its rigidbody's object.
        static void Deliver(Collider self, Collider other, string message, bool trigger)
        {
            if (self == null || other == null) return;
            object arg = trigger ? (object)other : new Collision(other);
            GameObject go = self.gameObject;
            Invoke(go, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go) Invoke(body.gameObject, message, arg);
        }

        static void Invoke(GameObject go, string message, object arg)
        {
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
