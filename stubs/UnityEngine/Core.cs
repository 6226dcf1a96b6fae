// Stand-in for the game engine's services: Time, Debug, Application, PlayerPrefs, Resources, assets (TextAsset, Sprite, Texture, AudioClip),
// SpriteRenderer, the scripting attributes, and the empty namespaces the scripts import.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float deltaTime => Engine.FrameDelta * timeScale;
        public static float unscaledDeltaTime => Engine.FrameDelta;
        public static float fixedDeltaTime => Engine.FrameDelta * timeScale;
        public static float fixedUnscaledDeltaTime => Engine.FrameDelta;
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;

        internal static void Advance(float delta)
        {
            time += delta * timeScale;
            unscaledTime += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            time = unscaledTime = fixedTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void Log(object message, Object context) => Log(message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0)
        {
        }
    }

    public static class Application
    {
        /// <summary>The save folder: the GAME_DATA_PATH environment variable, else a folder under the temp path.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath => AppContext.BaseDirectory;

        public static string version = "1.0.0";

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static bool isFocused => true;

        public static int targetFrameRate = 60;

        public static bool Quitting { get; private set; }

        public static void Quit()
        {
            Quitting = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() => values = null;

        private static void Put(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetInt(string key, int value) => Put(key, value);

        public static void SetFloat(string key, float value) => Put(key, value);

        public static void SetString(string key, string value) => Put(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
    }

    public static class Resources
    {
        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        private static Object LoadFile(string file, Type type)
        {
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (type == typeof(Sprite)) return Sprite.Blank(Path.GetFileNameWithoutExtension(file));
            return null;
        }

        private static IEnumerable<string> Files(string folder)
        {
            string dir = Path.Combine(Root, folder);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : LoadFile(file, type);
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object[] LoadAll(string path, Type type) => Files(path).Select(f => LoadFile(f, type)).Where(o => o != null).ToArray();

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }

        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    /// <summary>A blank placeholder: the stand-in engine draws nothing.</summary>
    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    /// <summary>A texture with pixels held in memory.</summary>
    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < pixels.Length && i * 4 + 3 < data.Length; i++)
            {
                pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
            }
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        public Color GetPixel(int x, int y) => pixels[y * width + x];

        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void Apply()
        {
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    /// <summary>A blank placeholder sprite; only its name and texture size are kept.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect => texture == null ? new Rect(0, 0, 1, 1) : new Rect(0, 0, texture.width, texture.height);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };

        /// <summary>Host only: a blank sprite with the given name.</summary>
        public static Sprite Blank(string name) => new Sprite { name = name };
    }

    /// <summary>A blank placeholder: the stand-in engine plays no sound.</summary>
    public class AudioClip : Object
    {
        public float length => 0f;
    }

    /// <summary>The stand-in engine plays no sound; it only notes what would play.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>Host only: every clip played since the engine was reset, with its volume.</summary>
        public static readonly List<(AudioClip clip, float volume)> Played = new List<(AudioClip, float)>();

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) => Played.Add((clip, volume));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    /// <summary>Keeps the sprite and colour the scripts set; draws nothing.</summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute()
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) => ItemName = itemName;

        public string ItemName { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Profiling
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace FM.Waypoints
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace Cinemachine
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace Sirenix.Serialization
{
    /// <summary>Marks the namespace, which the scripts import and do not use.</summary>
    public static class NamespaceMarker
    {
    }
}

