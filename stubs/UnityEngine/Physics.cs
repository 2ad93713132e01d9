// Stand-in for Unity's engine (colliders, Rigidbody, Physics raycasts): part of the stand-in, not Unity's
// code. No simulation runs; colliders have world bounds (axis-aligned, rotation ignored) that raycasts test.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 s = transform.lossyScale;
                Vector3 size = local.size;
                return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            float distance;
            if (!Intersect(ray, bounds, out distance) || distance > maxDistance) return false;
            hitInfo.m_Collider = this;
            hitInfo.distance = distance;
            hitInfo.point = ray.GetPoint(distance);
            return true;
        }

        static bool Intersect(Ray ray, Bounds b, out float distance)
        {
            distance = 0f;
            float tMin = 0f, tMax = float.MaxValue;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1E-08f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tMin = Mathf.Max(tMin, t1);
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            // A ray whose origin lies inside the box hits at distance 0 here, since tMin starts at
            // 0; Unity's raycasts don't report colliders the ray starts inside.
            distance = tMin;
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The sphere is tested as a cube of side 2 × radius, so a ray can hit its corners; Unity
        /// tests the sphere itself.
        /// </summary>
        internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds()
        {
            Mesh mesh = sharedMesh;
            if (mesh == null)
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null) mesh = filter.sharedMesh;
            }
            // Only this box around the mesh is tested, not the mesh's triangles as in Unity.
            return mesh == null ? new Bounds(Vector3.zero, Vector3.zero) : mesh.bounds;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }

    public class Collision
    {
    }

    public class Physics
    {
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, ~(1 << 2)); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            // Sorted nearest first here; Unity gives RaycastAll results in no set order, so
            // callers of the real method can't count on this.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
