// Stand-in for the Unity engine (UnityEngine.dll): small values, random numbers, input and the camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's small value types, random numbers, keyboard and mouse input and an
    /// orthographic camera. The host feeds input through SetKey and SetMouse and clears the
    /// one-frame down and up flags through EndFrame.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return (float) Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + (target - current) * (maxDistanceDelta / distance);
        }
    }

    /// <summary>Only the identity rotation is used.</summary>
    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float) Math.Round(f); }
        public static float Floor(float f) { return (float) Math.Floor(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>From 0 to 1, both included.</summary>
        public static float value { get { return random.Next(0, 16777217) / 16777216f; } }

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>The maximum is included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Space = 32
    }

    /// <summary>The host presses and releases keys and the mouse; a key or button is down or up only on that frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool mouse, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only the left button (0) is tracked, so other buttons always read false here, unlike in
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed)
            {
                held.Remove(key);
            }
        }

        public static void SetMouse(bool pressed, Vector3 position)
        {
            mouseDown |= pressed && !mouse;
            mouseUp |= !pressed && mouse;
            mouse = pressed;
            mousePosition = position;
        }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    /// <summary>An orthographic camera over a 1080 x 1920 screen.</summary>
    public class Camera : Behaviour
    {
        public const int ScreenWidth = 1080;
        public const int ScreenHeight = 1920;
        const float OrthographicSize = 5;

        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unlike Unity, the screen and orthographic size are fixed and the camera's rotation
            // is ignored. Each pixel spans 10/1920 units, so pixel (540, 960) maps to the camera's
            // own x and y.
            float unitsPerPixel = 2 * OrthographicSize / ScreenHeight;
            return transform.position + new Vector3((position.x - ScreenWidth / 2) * unitsPerPixel, (position.y - ScreenHeight / 2) * unitsPerPixel, position.z);
        }
    }
}
