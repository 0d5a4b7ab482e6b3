// Stand-in for Unity's value types, attributes, assets and small engine services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.0}, {y:0.0})";
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        /// <summary>
        /// Components are compared exactly, unlike Unity, which treats vectors that differ only
        /// slightly as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    /// <summary>Rotation kept as Euler angles in degrees; enough for Rotate and LookAt.</summary>
    [Serializable]
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 e) => new Quaternion { eulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)) };
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
        public override string ToString() => this == red ? "red" : this == green ? "green" : this == white ? "white" : this == yellow ? "yellow" : this == gray ? "gray" : $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class GUISkin : Object { }
    /// <summary>
    /// The material is a plain field, unlike Unity, where reading it makes a copy of the shared
    /// material for this renderer.
    /// </summary>
    public class Renderer : Component { public Material material; }
    public class MeshRenderer : Renderer { }
    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>Not a physics engine: each collider is a ball of Radius round its object's position.</summary>
    public static class Physics
    {
        const float Radius = 0.5f;

        /// <summary>
        /// The nearest active collider that the ray passes within Radius of, ahead of origin and no
        /// farther than maxDistance; as in Unity, none whose ball holds the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction * (1f / direction.magnitude);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 to = c.transform.position - origin;
                float along = Vector3.Dot(to, dir);
                if (along <= 0 || along > maxDistance || to.magnitude <= Radius || (to - dir * along).magnitude > Radius) continue;
                if (!hitInfo.collider || along < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = along };
            }
            return hitInfo.collider;
        }
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collider collider => gameObject.GetComponent<Collider>();
        public Transform transform => gameObject.transform;
        public Collision(GameObject other) { gameObject = other; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public bool playOnAwake = true;
        void Awake() { if (playOnAwake && clip) isPlaying = true; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>The clips played one-shot, as the speakers would have sounded them.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();
        public void PlayOneShot(AudioClip c) => OneShots.Add(c);
    }

    public static class AudioListener { public static float volume = 1f; }

    public static class Debug
    {
        /// <summary>Set by the host: where the game's log goes (none by default).</summary>
        public static TextWriter Output;
        public static void Log(object m) => Output?.WriteLine("[log] " + m);
        public static void LogError(object m) => Output?.WriteLine("[error] " + m);
        /// <summary>
        /// Exceptions always go to standard error, while Log and LogError write nothing until the
        /// host sets Output, unlike Unity, which sends all three to the same log.
        /// </summary>
        public static void LogException(Exception e) => Console.Error.WriteLine("[exception] " + e);
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Nothing reads this value; game time runs at full speed whatever it holds.
        /// </summary>
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isQuitting;
        /// <summary>Addresses the game opened (the stand-in for the browser and the store).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
        /// <summary>
        /// The player is not stopped; quitting only broadcasts OnApplicationQuit once and sets
        /// isQuitting, unlike Unity, which ends the player.
        /// </summary>
        public static void Quit()
        {
            if (isQuitting) return;
            Engine.Broadcast("OnApplicationQuit");
            isQuitting = true;
        }
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("OPEN URL " + url);
        }
    }

    /// <summary>PlayerPrefs kept as JSON in the client's data folder (GAME_DATA_DIR).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string folder;
        public static string Folder
        {
            get => folder ??= Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine("data", "client");
            set { folder = value; values = null; }
        }
        static string FilePath => Path.Combine(Folder, "playerprefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        /// <summary>
        /// Every set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int v) => Set(key, v);
        public static void SetFloat(string key, float v) => Set(key, v);
        public static void SetString(string key, string v) => Set(key, v ?? "");
        public static int GetInt(string key, int d = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : d;
        public static float GetFloat(string key, float d = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : d;
        public static string GetString(string key, string d = "") => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties, unlike Unity's JsonUtility, which writes
        /// only serializable fields.
        /// </summary>
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), options);
        public static T FromJson<T>(string json)
        {
            T v = JsonSerializer.Deserialize<T>(json, options);
            Serializer.FillEmpty(v);
            return v;
        }
    }

    /// <summary>Assets under a Resources folder: the host registers them by path.</summary>
    public static class Resources
    {
        public static readonly Dictionary<string, List<Object>> Assets = new Dictionary<string, List<Object>>();
        public static T[] LoadAll<T>(string path) where T : Object =>
            Assets.TryGetValue(path, out List<Object> l) ? l.OfType<T>().ToArray() : new T[0];
    }
}
