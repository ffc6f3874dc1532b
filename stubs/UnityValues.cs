// Stands in for the Unity engine's values, components, input, PlayerPrefs and clipboard, so that the
// scripts in src/ compile and run here; it is not Unity. It holds only the members that the scripts
// and host/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// True within 1e-5, as Unity's.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Holds a turn about z alone: the scripts turn markers in the field's plane only.
    /// </summary>
    public struct Quaternion
    {
        internal float z;

        /// <summary>
        /// Euler ignores x and y, and AngleAxis keeps only the angle times axis.z, so any turn out
        /// of the plane is lost, unlike Unity; z holds degrees, not a quaternion part.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
        public static Quaternion AngleAxis(float angle, Vector3 axis) => Euler(0, 0, angle * axis.z);
        public Vector3 eulerAngles => new Vector3(0, 0, (z % 360 + 360) % 360);

        internal Vector3 turn(Vector3 v)
        {
            double r = z * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Round(float f) => (float)Math.Round(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color white => new Color(1, 1, 1, 1);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }
    }

    public class Camera : Component
    {
        public float orthographicSize;
        public int pixelWidth;
        public int pixelHeight;

        /// <summary>
        /// The first active camera of the scene.
        /// </summary>
        public static Camera main => Engine.all().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Handles only an orthographic camera and ignores the camera's rotation, unlike Unity's,
        /// which also handles perspective and turned cameras.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float unit = 2 * orthographicSize / pixelHeight;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Bounds bounds;
    }

    public class CircleCollider2D : Component
    {
        public float radius;
        public Bounds bounds => new Bounds(transform.position, new Vector3(2, 2, 0) * (radius * transform.lossyScale));
    }

    public enum KeyCode
    {
        Space,
        LeftShift,
        Mouse0
    }

    /// <summary>
    /// Set by the host: the pointer's pixel, the keys held, the wheel's turn in this frame.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static float scrollWheel;
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();

        internal static void setKey(KeyCode key, bool pressed)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
            {
                (pressed ? down : up).Add(key);
            }
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 exists here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && GetKey(KeyCode.Mouse0);
        public static bool GetMouseButtonDown(int button) => button == 0 && GetKeyDown(KeyCode.Mouse0);
        public static bool GetMouseButtonUp(int button) => button == 0 && up.Contains(KeyCode.Mouse0);
        /// <summary>
        /// Any axis but the scroll wheel reads 0 here, whereas Unity reads its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;

        internal static void endFrame()
        {
            down.Clear();
            up.Clear();
            scrollWheel = 0;
        }

        internal static void reset()
        {
            held.Clear();
            endFrame();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Kept as JSON in a plain text file, PlayerPrefs.json in the working directory unless path is
    /// set to another.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        static PlayerPrefs()
        {
            path = "PlayerPrefs.json";
        }

        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Writes the file on every set, whereas Unity keeps values in memory until Save or a
            // normal quit.
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// The clipboard: a text that the host prints.
        /// </summary>
        public static string systemCopyBuffer = "";
    }
}
