// Plain stand-in for the Unity engine, not the engine: math, time, input, logging, assets and the
// few built-in components the scripts use. Drawing and animation playback are not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // The upper bound is exclusive, as Unity's int Range.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : Generator.Next(minInclusive, maxExclusive);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool MouseDown;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// This gives true for button 0 whenever MouseDown is set, while Unity reports true only in
        /// the frame the button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && MouseDown;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        // Scene view drawing is not rebuilt.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    // Editor drawing is not rebuilt.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This only runs the constructor, while Unity's CreateInstance also calls the asset's
        /// Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    // Keeps the parameters the scripts set; playing the animations is not rebuilt.
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(int id, bool value) => _bools[id] = value;

        public bool GetBool(string name) => _bools.TryGetValue(StringToHash(name), out bool value) && value;
    }

    /// <summary>
    /// Orthographic camera on a 1920 x 1080 screen: the screen's centre is the camera's position,
    /// and its height spans twice orthographicSize world units.
    /// </summary>
    public class Camera : Behaviour
    {
        internal const float ScreenWidth = 1920f;
        internal const float ScreenHeight = 1080f;

        public float orthographicSize = 5f;

        /// <summary>
        /// This returns the first Camera found, whatever its tag, while Unity's Camera.main takes
        /// only an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindFirstObjectByType<Camera>();

        internal float UnitsPerPixel => 2f * orthographicSize / ScreenHeight;

        /// <summary>
        /// The result's z is always 0 here, while in Unity an orthographic camera puts it
        /// position.z in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(
            transform.position.x + (position.x - ScreenWidth / 2) * UnitsPerPixel,
            transform.position.y + (position.y - ScreenHeight / 2) * UnitsPerPixel, 0);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // Rotation and scale are not modelled: the point is taken relative to the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector2 point = cam is null ? screenPoint : (Vector2)cam.ScreenToWorldPoint(screenPoint);
            localPoint = point - (Vector2)rect.position;
            return true;
        }
    }

    /// <summary>
    /// Kept in a small file that Save writes and the next run reads.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string _file = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.txt");
        private static Dictionary<string, string> _values;

        internal static string File
        {
            get => _file;
            set
            {
                _file = value;
                _values = null;
            }
        }

        private static Dictionary<string, string> Values => _values ??= System.IO.File.Exists(_file)
            ? System.IO.File.ReadAllLines(_file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Values reach the file only through this method, while Unity also writes PlayerPrefs to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_file));
            System.IO.File.WriteAllLines(_file, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
