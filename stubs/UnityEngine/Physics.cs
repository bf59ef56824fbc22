// Stand-in for Unity's 3D physics queries: rays, sphere and capsule casts against axis-aligned box colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only BoxColliders are tested, as axis-aligned boxes that ignore rotation, unlike Unity's
    /// colliders, which turn with their objects.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>An axis-aligned box: centre offset and size, both times the lossy scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCentre
        {
            get { return transform.position + Vector3.Scale(transform.lossyScale, center); }
        }

        internal Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)) * 0.5f;
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    /// <summary>
    /// Casts test every active, enabled BoxCollider on a layer in the mask. A sphere cast is the
    /// ray against the boxes grown by the radius; a capsule cast is the sphere casts from both of
    /// its ends, merged. A box that already holds the cast's start is not hit, as in Unity. The
    /// *All casts give every hit in creation order.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _Nearest(_Cast(ray, 0f, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _Cast(ray, 0f, maxDistance, layerMask).ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _Nearest(_Cast(ray, radius, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _Cast(ray, radius, maxDistance, layerMask).ToArray();
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _Nearest(_CapsuleCast(point1, point2, radius, direction, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return _CapsuleCast(point1, point2, radius, direction, maxDistance, layerMask).ToArray();
        }

        private static List<RaycastHit> _CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            // Only the two end spheres are cast, not the body between them, so a box thin enough
            // to pass between them is missed, unlike Unity's full capsule sweep.
            List<RaycastHit> hits = _Cast(new Ray(point1, direction), radius, maxDistance, layerMask);
            foreach (RaycastHit hit in _Cast(new Ray(point2, direction), radius, maxDistance, layerMask))
            {
                int index = hits.FindIndex(h => h.collider == hit.collider);
                if (index < 0)
                {
                    hits.Add(hit);
                }
                else if (hit.distance < hits[index].distance)
                {
                    hits[index] = hit;
                }
            }
            hits.Sort((a, b) => World.Objects.IndexOf(a.collider.gameObject).CompareTo(World.Objects.IndexOf(b.collider.gameObject)));
            return hits;
        }

        private static bool _Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (RaycastHit hit in hits)
            {
                if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                }
            }
            return hitInfo.collider != null;
        }

        private static List<RaycastHit> _Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in World.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component component in go.m_components)
                {
                    BoxCollider box = component as BoxCollider;
                    if (box == null || !box.enabled || box.m_destroyed)
                    {
                        continue;
                    }
                    Vector3 centre = box.WorldCentre;
                    Vector3 half = box.HalfSize;
                    // A box grown by the radius has square corners, so a sphere passing near an
                    // edge or corner hits here where Unity's sphere would miss.
                    Vector3 grown = half + Vector3.one * radius;
                    float distance;
                    if (_RayBox(ray, centre - grown, centre + grown, out distance) && distance <= maxDistance)
                    {
                        RaycastHit hit = new RaycastHit();
                        hit.collider = box;
                        hit.distance = distance;
                        // For a sphere cast this clamps the ray's entry into the grown box onto
                        // the real box, which only approximates Unity's contact point.
                        hit.point = _Closest(ray.GetPoint(distance), centre - half, centre + half);
                        hits.Add(hit);
                    }
                }
            }
            return hits;
        }

        /// <summary>Slab test; false when the ray starts inside the box or has no direction.</summary>
        private static bool _RayBox(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            distance = 0;
            for (int axis = 0; axis < 3; ++axis)
            {
                if (d[axis] == 0)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis];
                float t2 = (hi[axis] - o[axis]) / d[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (near > far || near < 0 || float.IsNegativeInfinity(near))
            {
                return false;
            }
            distance = near;
            return true;
        }

        private static Vector3 _Closest(Vector3 point, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }
    }
}
