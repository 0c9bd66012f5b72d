// Stand-in for UnityEngine's Collider family and Rigidbody: each collider has world-space bounds
// (an axis-aligned box) that rays and the contact step test against. Rigidbody is plain state.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World-space axis-aligned bounds.
        public virtual Bounds bounds { get { return WorldBox(Vector3.zero, Vector3.one); } }

        // Ray against this collider's bounds; a ray starting inside the collider does not hit it.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            // The ray is tested against the world bounding box rather than the collider's own
            // shape, so a ray that passes a corner of a sphere's or capsule's box counts as a hit
            // here, where Unity would report a miss.
            Bounds b = bounds;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = 0; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = min[i], hi = max[i];
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
                if (t1 > tNear) { tNear = t1; axis = i; sign = s; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (tNear < 0f || tNear > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(tNear), normal = n, distance = tNear };
            return true;
        }

        // World AABB of a local box (center, size) moved by this transform.
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Vector3 first = transform.TransformPoint(center - e);
            Bounds b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                b.Encapsulate(transform.TransformPoint(center + corner));
            }
            return b;
        }

        internal float MaxScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get { float r = radius * MaxScale(); return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r)); }
        }
    }

    // Upright capsule (along local Y).
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public override Bounds bounds
        {
            get
            {
                // Radius and half-height both scale by the largest axis of lossyScale, while Unity
                // scales a Y capsule's radius by the larger of X and Z and its height by Y; a
                // scale of (1, 3, 1) with radius 0.5 gives a box 3 wide here.
                float s = MaxScale(), r = radius * s, h = Math.Max(height * 0.5f, radius) * s;
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * h, 2f * r));
            }
        }
    }

    // Bounds come from a Renderer on the same object, else a unit box around the transform.
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public override Bounds bounds
        {
            get
            {
                Renderer r = GetComponent<Renderer>();
                return r != null ? r.bounds : WorldBox(Vector3.zero, Vector3.one);
            }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
    }
}
