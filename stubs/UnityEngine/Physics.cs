// Stand-in for the Unity engine: colliders, raycasts along z and the orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Only the x, y extents matter: the world box is position +- size * |lossy scale| / 2.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Vector3 WorldSize { get { return Vector3.zero; } }

        internal bool Overlaps(Vector3 position, Vector3 size)
        {
            Vector3 d = transform.position - position, half = (WorldSize + size) / 2;
            return Math.Abs(d.x) <= half.x && Math.Abs(d.y) <= half.y;
        }

        internal bool Overlaps(Collider other)
        {
            return Overlaps(other.transform.position, other.WorldSize);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 WorldSize
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // Rays go along z: every enabled collider under the ray's x, y, in no set order.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<Collider>();
            foreach (GameObject go in Engine.m_objects.FindAll(go => go.InScene))
            {
                // Colliders behind the ray's origin count too, unlike Unity, whose ray only
                // reaches what lies ahead of its origin.
                hits.AddRange(Array.FindAll(go.GetComponents<Collider>(), c => c.enabled && c.Overlaps(ray.origin, Vector3.zero)));
            }
            return hits.Select(c => new RaycastHit { collider = c }).ToArray();
        }

        // The nearest hit (smallest z).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = RaycastAll(ray).OrderBy(h => h.collider.transform.position.z).FirstOrDefault();
            return !(hitInfo.collider is null);
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Only these two names are known, unlike Unity, which reads the layer names set in the
            // project.
            return layerName == "Default" ? 0 : layerName == "Gui 2D" ? 8 : -1;
        }
    }

    // Orthographic, 1 world unit = 1 pixel, the screen's centre is the camera's x, y; it looks along +z.
    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;

        public static Camera main
        {
            get
            {
                Camera[] cameras = Array.FindAll((Camera[])Object.FindObjectsOfType(typeof(Camera)), c => c.enabled);
                // With no camera tagged MainCamera any enabled camera is given, unlike Unity,
                // which gives null.
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position - new Vector3(Screen.width / 2f, Screen.height / 2f);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = position - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y)), new Vector3(0, 0, 1));
        }
    }
}
