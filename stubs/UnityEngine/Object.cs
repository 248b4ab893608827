// Stand-in for the Unity engine (UnityEngine.dll): objects, components, transforms and behaviours,
// with only the members that the game, the Photon stand-in and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's objects, game objects, components, transforms and behaviours by keeping
    /// each game object's components in a list and leaving scene bookkeeping, destruction and timed
    /// calls to the engine class. Unlike Unity, a copy keeps the original's name without the
    /// "(Clone)" suffix, and Instantiate ignores the rotation it is given.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original);
            copy.transform.position = position;
            Engine.Place(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            var copy = Copy(original);
            copy.transform.SetParent(parent, worldPositionStays);
            Engine.Place(copy);
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here. A component fails the cast with
            // InvalidCastException, whereas Unity destroys just that component.
            Engine.destroyed.Add((GameObject) obj);
        }

        /// <summary>The components of this type on the active objects of the loaded scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Copies the hierarchy with every component and field; references into the hierarchy are
        /// pointed at the copies.
        /// </summary>
        static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var t = component.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object target;
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out target))
                        {
                            field.SetValue(component, target);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.activeSelf = original.activeSelf;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, including private and unserialized ones, and
                // leaves lists and arrays shared between the original and the copy. Unity's
                // Instantiate copies only serialized fields, gives the copy its own collections
                // and repoints references inside them too. The loop in Copy repoints only fields
                // that hold an Object directly.
                var clone = (Component) component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>True while the object is in a loaded scene; prefabs and other assets are not.</summary>
        internal bool live;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (SceneManager.building != null)
            {
                SceneManager.building.Add(this);
            }
        }

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (live && !was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (live && was && !activeInHierarchy)
            {
                Engine.Sleep(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            return own != null ? own : transform.children.Where(c => c.gameObject.activeSelf)
                .Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>The first active object of the loaded scenes with this name.</summary>
        public static GameObject Find(string name)
        {
            // Only a whole name matches here, whereas Unity also accepts a slash-separated path
            // through the hierarchy.
            return Engine.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    /// <summary>Position under the parent; the parents' rotation and scale are not inherited.</summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 euler;

        public Vector3 localPosition { get; set; }
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Each angle in degrees from 0 up to 360; y is the yaw.</summary>
        public Vector3 eulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Degrees(value.x), Degrees(value.y), Degrees(value.z)); }
        }

        public Vector3 forward
        {
            // Only the yaw is used, so forward always stays level, whereas Unity's forward also
            // follows pitch and roll.
            get
            {
                double yaw = euler.y * Math.PI / 180;
                return new Vector3((float) Math.Sin(yaw), 0, (float) Math.Cos(yaw));
            }
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = euler + eulers;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
        }

        static float Degrees(float angle)
        {
            return (angle % 360 + 360) % 360;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.live && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>
    /// The engine calls Awake, OnEnable, Start, Update, OnDisable, OnTriggerEnter and
    /// OnApplicationQuit by name, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0);
        }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds (0: once).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.now + time, repeat = repeatRate });
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double wakeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Engine time here is real time, as the host runs frames in real time.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
