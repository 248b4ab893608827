// Stand-in for the Unity engine (UnityEngine.dll): box colliders, ray casts, layers and animators.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box around the object's position, on its object's layer and tag; the rotation is not applied.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        Vector3 Min { get { return transform.position + center - size * 0.5f; } }
        Vector3 Max { get { return transform.position + center + size * 0.5f; } }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        /// <summary>Whether the ray enters the box within maxDistance.</summary>
        internal bool Hit(Ray ray, float maxDistance)
        {
            float near = 0, far = maxDistance;
            Vector3 min = Min, max = Max;
            Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far);
            Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far);
            Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far);
            return near <= far;
        }

        /// <summary>Narrows [near, far] to the distances where the ray is between min and max on one axis.</summary>
        static void Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
            {
                far = origin < min || origin > max ? -1 : far;
                return;
            }
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
        }
    }

    public static class Physics
    {
        /// <summary>Whether the ray hits an active collider on one of the mask's layers within maxDistance.</summary>
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Any(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Hit(ray, maxDistance));
        }
    }

    public static class LayerMask
    {
        /// <summary>The mask of the named layers, from the layer table the host fills.</summary>
        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, name) => mask | 1 << Engine.Layers[name]);
        }
    }

    /// <summary>Records its parameters; no clips play here, so nothing moves.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> parameters;

        public void SetBool(string name, bool value)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, bool>();
            }
            parameters[name] = value;
        }

        /// <summary>A trigger stays set, as nothing here consumes it.</summary>
        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }

        public bool GetBool(string name)
        {
            return parameters != null && parameters.ContainsKey(name) && parameters[name];
        }
    }
}
