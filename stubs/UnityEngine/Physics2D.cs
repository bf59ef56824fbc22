// Stand-in for Unity's 2D physics queries (Physics2D.OverlapPointAll on box colliders) and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    /// <summary>A box centred on the transform's position plus offset, size x lossy scale; rotation is ignored.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset = Vector2.zero;

        internal bool Contains(Vector2 point)
        {
            Vector3 centre = transform.position + (Vector3)offset;
            Vector3 scale = transform.lossyScale;
            return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(size.x * scale.x) * 0.5f
                && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(size.y * scale.y) * 0.5f;
        }
    }

    public static class Physics2D
    {
        /// <summary>The active, enabled box colliders that hold the point, in creation order.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (GameObject go in World.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_components)
                {
                    BoxCollider2D box = component as BoxCollider2D;
                    if (box != null && box.enabled && !box.m_destroyed && box.Contains(point))
                    {
                        found.Add(box);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>Unity's built-in layer names; any other name gives -1.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = System.Array.IndexOf(s_builtInLayers, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : index;
        }
    }
}
