// Stand-in for Unity's physics queries: rays and sphere casts against enabled colliders' world bounds, filtered by layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Bounds localBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }

        public Bounds bounds { get { return transform.WorldBounds(localBounds); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds localBounds { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds localBounds { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds localBounds
        {
            get
            {
                float d = radius * 2f, h = Mathf.Max(height, d);
                return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
            }
        }
    }

    public class MeshCollider : Collider
    {
        /// <summary>
        /// This is a fixed flat box, 1 by 1 at the origin, whatever the mesh, while Unity tests
        /// against the collider's actual mesh.
        /// </summary>
        internal override Bounds localBounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 0f, 1f)); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        internal static bool Hit(Collider c, Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.bounds;
            if (radius > 0f)
            {
                b.Expand(radius * 2f);
            }
            // A sweep that starts inside the expanded bounds gives no hit here, while Unity's
            // SphereCastAll still reports colliders that overlap the sphere at the start, with a
            // distance of 0.
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float distance) || distance > maxDistance)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(distance), min = b.min, max = b.max;
            float[] gaps = { point.x - min.x, max.x - point.x, point.y - min.y, max.y - point.y, point.z - min.z, max.z - point.z };
            int side = Array.IndexOf(gaps, gaps.OrderBy(g => Math.Abs(g)).First());
            Vector3 n = side < 2 ? Vector3.right : side < 4 ? Vector3.up : Vector3.forward;
            n = side % 2 == 0 ? -n : n;
            hit = new RaycastHit { point = point, normal = n, distance = distance, collider = c };
            return true;
        }

        static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                    && Hit(c, ray, radius, maxDistance, out RaycastHit hit))
                {
                    hits.Add(hit);
                }
            }
            // Hits are sorted nearest first here, while Unity leaves the order of SphereCastAll
            // results undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = Cast(ray, 0f, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return Cast(new Ray(origin, direction), radius, maxDistance, layerMask); }
    }
}
