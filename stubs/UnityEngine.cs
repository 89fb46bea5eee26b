// Stand-in for the Unity engine (UnityEngine): a registry of live objects and components, in-memory
// PlayerPrefs, Resources read from files, and GUI and Input state that the host records and sets.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Unlike Unity, which delays destruction until after the current frame's update and then
        /// calls OnDestroy, this stub removes the object at once and only calls OnDisable.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                GameObject.All.Remove(go);
                foreach (Component c in go.Components.ToArray())
                {
                    c.Call("OnDisable");
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
                component.Call("OnDisable");
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go)
            {
                go.KeepOnLoad = true;
            }
            else if (target is Component c)
            {
                c.gameObject.KeepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in GameObject.All)
            {
                foreach (Component c in go.Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public AudioSource audio
        {
            get { return gameObject.GetComponent<AudioSource>(); }
        }

        /// <summary>
        /// Invokes the instance method of that name (any access, on the runtime type or a base) taking
        /// args.Length parameters; null when there is no such method or it returns nothing.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                    {
                        return m.Invoke(this, args);
                    }
                }
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class GameObject : Object
    {
        public static readonly List<GameObject> All = new List<GameObject>();
        public readonly List<Component> Components = new List<Component>();
        public bool KeepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            All.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return AddComponent(new T());
        }

        /// <summary>
        /// Adds a ready-made component (inspector fields already set), then runs its Awake and, when
        /// it is an enabled Behaviour, its OnEnable.
        /// </summary>
        public T AddComponent<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            Components.Add(component);
            component.Call("Awake");
            if (component is Behaviour b && b.enabled)
            {
                component.Call("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        /// <summary>
        /// Unity's Find returns only active objects and accepts hierarchy paths with slashes, while
        /// this stub compares the exact name against every registered object.
        /// </summary>
        public static GameObject Find(string name)
        {
            return All.Find(go => go.name == name);
        }
    }

    /// <summary>
    /// Values are kept as strings in memory; Save also writes them (JSON) to FilePath when it is set,
    /// and they are read back from there on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string FilePath;
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = FilePath != null && File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string s) ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            if (FilePath != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: path.png as a Texture2D (size from the PNG
    /// header), path.wav as an AudioClip (length from the WAV header), path.txt as a TextAsset.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".png"))
            {
                byte[] bytes = File.ReadAllBytes(file + ".png");
                // The texture has no pixel data, unlike a Unity texture loaded from Resources.
                return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))) { name = name };
            }
            if (File.Exists(file + ".wav"))
            {
                byte[] bytes = File.ReadAllBytes(file + ".wav");
                uint byteRate = BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(28));
                // The clip carries only a name and a length, with no samples as a Unity AudioClip
                // has.
                return new AudioClip { name = name, length = (bytes.Length - 44) / (float)byteRate };
            }
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            }
            return null;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            // In Unity, isPlaying is read-only and turns false when a non-looping clip ends, but
            // in this stub it stays true after Play until Pause.
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Records every call in Drawn. Button is true when its text is PressedButton; TextField returns
    /// TypedText when the host set one.
    /// </summary>
    public static class GUI
    {
        public static Matrix4x4 matrix;
        public static Color color;
        public static readonly List<GUICall> Drawn = new List<GUICall>();
        public static string PressedButton;
        public static string TypedText;

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(new GUICall { Kind = "box", Rect = position, Text = text });
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(new GUICall { Kind = "label", Rect = position, Text = text });
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn.Add(new GUICall { Kind = "button", Rect = position, Text = text });
            return text == PressedButton;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            string result = TypedText ?? text;
            Drawn.Add(new GUICall { Kind = "textfield", Rect = position, Text = result });
            return result;
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            Drawn.Add(new GUICall { Kind = "texture", Rect = position, Texture = image });
        }
    }

    public class GUICall
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public Texture Texture;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIContent
    {
        public string text = "";
    }

    /// <summary>
    /// Input state the host sets each frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector2 mousePosition;
        public static readonly bool[] ButtonDown = new bool[3], ButtonHeld = new bool[3], ButtonUp = new bool[3];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return ButtonDown[button];
        }

        public static bool GetMouseButton(int button)
        {
            return ButtonHeld[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return ButtonUp[button];
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public static class Time
    {
        private static readonly DateTime ProcessStart = Process.GetCurrentProcess().StartTime;

        /// <summary>
        /// Fixed at one sixtieth of a second unless the host sets it, whereas Unity measures each
        /// frame's real duration.
        /// </summary>
        public static float deltaTime = 1f / 60;

        public static float realtimeSinceStartup
        {
            get { return (float)(DateTime.Now - ProcessStart).TotalSeconds; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width = 1020, height = 768;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string LevelToLoad;

        /// <summary>
        /// Only records the scene; the host loads it.
        /// </summary>
        public static void LoadLevel(string name)
        {
            LevelToLoad = name;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Keeps only the scale.
    /// </summary>
    public struct Matrix4x4
    {
        public Vector3 scale;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { scale = s };
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }
}
